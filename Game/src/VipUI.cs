/*
 * Drives the shop and VIP screen, which lists recharge packages (money, shown as diamonds), gold
 * packages bought with money, and one row per VIP level. ShowUI loads the screen and calls
 * SetData, which fills the labels and creates the package items. Each item carries its
 * StoreConfigData in its uEventListener.parameter, and the click handlers read it back from the
 * pressed object. A diamond click pays through the current platform directly, or on the normal
 * platform stores the package in storeConfigData and opens a WeChat or Alipay chooser whose
 * buttons read that field. Backend events refresh the money labels, the recharge line and, after a
 * purchase answer, the whole package list.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;
using protocol.v2;
using DG.Tweening.Plugins;
using Ionic.Zlib;


public class VipUI : UIBase
{


    private Transform Btn_back;
    private Transform Lbl_diamondNum;
    private Transform Btn_AddDiamond;
    private Transform Lbl_goldNum;
    private Transform Btn_AddGold;
    private RectTransform grid;
    private Transform Comp_goldItem;
    private Transform Comp_goldGrid;
    private Transform Comp_diamondItem;
    private Transform Comp_diamondGrid;
    private Transform Comp_vipItem;
    private Transform Comp_vipGrid;
    private Transform Btn_seeVIP;
    private Transform Comp_payMeans;
    private Transform mask;
    private Transform Btn_weChat;
    private Transform Btn_alipay;
    /// <summary>
    /// The diamond package last clicked. The WeChat and Alipay buttons pay for whatever this holds.
    /// </summary>
    StoreConfigData storeConfigData = new StoreConfigData();



    private void Awake()
    {
        Btn_back = this.transform.Find("Comp_topUI/Btn_back");
        Lbl_diamondNum = transform.Find("Comp_topUI/Img_diamond/Lbl_diamondNum");
        Btn_AddDiamond = transform.Find("Comp_topUI/Img_diamond/Btn_AddDiamond");
        Lbl_goldNum = transform.Find("Comp_topUI/Img_gold/Lbl_goldNum");
        Btn_AddGold = transform.Find("Comp_topUI/Img_gold/Btn_AddGold");
        grid = transform.Find("Comp_scroll/grid").GetComponent<RectTransform>();
        Comp_goldItem = transform.Find("Comp_scroll/grid/Comp_goldPanel/Comp_goldItem");
        Comp_goldGrid = transform.Find("Comp_scroll/grid/Comp_goldPanel/Comp_goldGrid");
        Comp_diamondItem = transform.Find("Comp_scroll/grid/Comp_diamondPanel/Comp_diamondItem");
        Comp_diamondGrid = transform.Find("Comp_scroll/grid/Comp_diamondPanel/Comp_diamondGrid");
        Comp_vipItem = transform.Find("Comp_scroll/grid/Comp_vipPanel/Comp_vipItem");
        Comp_vipGrid = transform.Find("Comp_scroll/grid/Comp_vipPanel/Comp_vipGrid");
        Btn_seeVIP = transform.Find("Comp_scroll/grid/Comp_vipPanel/Comp_selfData/Btn_seeVIP");
        Comp_payMeans = transform.Find("Comp_payMeans");
        mask = transform.Find("Comp_payMeans/mask");
        Btn_weChat = transform.Find("Comp_payMeans/Btn_weChat");
        Btn_alipay = transform.Find("Comp_payMeans/Btn_alipay");

        // These two listeners are added once here. The pay-panel and backend listeners are added
        // and removed in OnAddListener and OnRemoveListener.
        Btn_seeVIP.GetOrAdd<uEventListener>().PointerClicked += OnBtn_seeVIPClick;
        Btn_back.GetOrAdd<uEventListener>().PointerClicked += OnBtn_backClick;
    }
    
    /// <summary>
    /// Clicking the mask closes the payment-method panel without paying.
    /// </summary>
    void OnMaskClick(PointerEventData obj)
    {
        Comp_payMeans.SetActive(false);
    }
    void OnBtn_alipayClick(PointerEventData obj)
    {
        PayMeans(storeConfigData, PayPlatformName.AliPay_Platfrom);
    }
    void OnBtn_weChatClick(PointerEventData obj)
    {
        // WeChat payment starts only when the WeChat app is installed; otherwise a localized
        // prompt is shown.
        if (WeChat.GetWeChatInstance().IsWeixinInstalled())
        {
            PayMeans(storeConfigData, PayPlatformName.WeChat_PLATFORM);
        }

        else
        {
            MessageBox.Prompt(L10N.Localize("没有安装微信"),3);

        }

    }

    /// <summary>
    /// Turns every VIP level except level 0 into an awards entry labelled "VIP" plus the level,
    /// e.g. level 2 gives "VIP2".
    /// </summary>
    void OnBtn_seeVIPClick(PointerEventData obj)
    {
        Dictionary<int, SystemSettingConfig.VipConfig.VipData> vipDic = GameManager.Instance.ConfigManager.SystemSettingConfig.vipConfig.vipDic;
        List<SystemSettingConfig.AwardsData> vipList = new List<SystemSettingConfig.AwardsData>();
        foreach (var v in vipDic)
        {
            if (v.Value.level == 0)
                continue;
            SystemSettingConfig.AwardsData awardsData = new SystemSettingConfig.AwardsData();
            awardsData.des = "VIP" + v.Value.level;
            awardsData.awardItemList = v.Value.vipAwardList;
            vipList.Add(awardsData);

        }
        VipAwardUI.ShowUI(vipList);
    }
    void OnBtn_backClick(PointerEventData obj)
    {
        GameManager.Instance.GUIManager.PopUI();
    }

    public void SetData(bool isVIP)
    {
        UpdateMoneyUI();
        transform.Find("Comp_scroll/grid/Comp_vipPanel/Comp_selfData/Lbl_name").SetText(DataPool.Instance.localPlayer.name);
        OnUpdateRechargeEvent();

        foreach (var v in GameManager.Instance.ConfigManager.SystemSettingConfig.vipConfig.vipDic)
        {
            // Here the dictionary key 0 is skipped, whereas the see-VIP handler skips by the level
            // field.
            if (v.Key == 0)
                continue;
            GameObject item = StaticFuntion.CreatePrefab(Comp_vipItem.gameObject, Comp_vipGrid);
            // The threshold shown is num times 10, so num 30 is displayed as 300.
            item.transform.Find("Lbl_des").SetText(string.Format(L10N.Localize("充值金水满<color=#b565ff> {0} </color><color=#ffba01> VIP{1}</color>"),v.Value.num*10,v.Value.level));

            item.SetActive(true);
        }
        if (isVIP)
        {
            // For a VIP opening, the scroll content starts at a preset offset.
            grid.anchoredPosition = new Vector2(0, 1118);
        }

        UpdateGoldAndDiamondItem();
    }

    void UpdateGoldAndDiamondItem()
    {
        for (int i = 0; i < GameManager.Instance.ConfigManager.StoreConfig.diamondList.Count; i++)
        {
            // Diamond packages whose buy condition fails are not created at all.
            if (! ConditionManager.Instance.TestCondition(GameManager.Instance.ConfigManager.StoreConfig.diamondList[i].buyCon, null))
                continue;

            GameObject item = StaticFuntion.CreatePrefab(Comp_diamondItem.gameObject, Comp_diamondGrid);
            ItemIconView.GetOrCreateIconView(item.transform.Find("Img_IconBox"), GameManager.Instance.ConfigManager.StoreConfig.diamondList[i].itemInfo.icon, ItemIconView.IconSize.Native);              
            // Groups digits by inserting commas from the right every three places; working right
            // to left keeps earlier positions valid. Example: "1234567" gets a comma at 4, then at
            // 1, giving "1,234,567". Only the first dayPriceList price is used.
            string str = GameManager.Instance.ConfigManager.StoreConfig.diamondList[i].dayPriceList[0].price.ToString();
            for (int j = str.Length - 3; j > 0; j=j-3)
            {
                str = str.Insert(j, ",");
            }
            item.transform.Find("Lbl_diamondNum").SetText(string.Format("¥ {0}", str));
            // The sprite number shows the price times 10.
            item.transform.Find("Lbl_diamondSpriteNum").GetComponent<NumberSprite>().Number = GameManager.Instance.ConfigManager.StoreConfig.diamondList[i].dayPriceList[0].price*10;
            // A label of 1 shows the double badge and at most one gift: the first giveItem whose
            // item needs the player's sex or has needSex -1.
            if (GameManager.Instance.ConfigManager.StoreConfig.diamondList[i].label == 1)
            {
                item.transform.Find("Img_double").SetActive(true);

                if (GameManager.Instance.ConfigManager.StoreConfig.diamondList[i].giveItem != null)
                {
                    for (int j = 0; j < GameManager.Instance.ConfigManager.StoreConfig.diamondList[i].giveItem.Count; j++)
                    {
                        var giveItemInfo = GameManager.Instance.ConfigManager.ItemConfig.GetItemInfo(GameManager.Instance.ConfigManager.StoreConfig.diamondList[i].giveItem[j].code);
                        if(giveItemInfo.needSex == DataPool.Instance.localPlayer.sex|| giveItemInfo.needSex==-1)
                        {
                            item.transform.Find("Comp_giveAway/Lbl_num").SetText(GameManager.Instance.ConfigManager.StoreConfig.diamondList[i].giveItem[j].count.ToString());
                            ItemIconView.GetOrCreateIconView(item.transform.Find("Comp_giveAway/Img_IconBox"), giveItemInfo.icon, ItemIconView.IconSize.ContainerSize);
                            item.transform.Find("Comp_giveAway").SetActive(true);
                            break;
                        }
                    }
                }
            }
            else
            {
                item.transform.Find("Img_double").SetActive(false);

            }   
            // The package rides on the listener so that OnDiamondClick can recover it from
            // pointerPress.
            uEventListener listener = item.GetOrAdd<uEventListener>();
            listener.parameter = GameManager.Instance.ConfigManager.StoreConfig.diamondList[i];
            listener.PointerClicked += OnDiamondClick;
            item.SetActive(true);


          }
        // Gold packages have no buy-condition filter. The big number is the gold given,
        // giveItem[0].count.
        for (int i = 0; i < GameManager.Instance.ConfigManager.StoreConfig.goldList.Count; i++)
        {
            GameObject item = StaticFuntion.CreatePrefab(Comp_goldItem.gameObject, Comp_goldGrid);
            ItemIconView.GetOrCreateIconView(item.transform.Find("Img_IconBox"), GameManager.Instance.ConfigManager.StoreConfig.goldList[i].itemInfo.icon, ItemIconView.IconSize.Native);

            string str = GameManager.Instance.ConfigManager.StoreConfig.goldList[i].dayPriceList[0].price.ToString();
            for (int j = str.Length - 3; j > 0; j=j-3)
            {
                str = str.Insert(j, ",");
            }
            item.transform.Find("Lbl_goldNum").SetText(string.Format("{0}", str));
            item.transform.Find("Lbl_goldSpriteNum").GetComponent<NumberSprite>().Number = GameManager.Instance.ConfigManager.StoreConfig.goldList[i].giveItem[0].count;
            uEventListener listener = item.GetOrAdd<uEventListener>();
            listener.parameter = GameManager.Instance.ConfigManager.StoreConfig.goldList[i];
            listener.PointerClicked += Prompt;
            item.SetActive(true);
        }
    }



    /// <summary>
    /// Asks for confirmation showing the money price and the gold amount; only a yes goes on to
    /// buy.
    /// </summary>
    void Prompt(PointerEventData obj)
    {
        StoreConfigData storeConfigData = (StoreConfigData)obj.pointerPress.GetComponent<uEventListener>().parameter;
        MessageBox.MsgBox(string.Format(L10N.Localize("确认使用{0}金水换取{1}金币?"), storeConfigData.dayPriceList[0].price, storeConfigData.giveItem[0].count), onClick: (bool sure) =>
        {
            if (sure)
            {
                OnGoldClick(storeConfigData);
            }
        });
    }
    /// <summary>
    /// Requests one unit with day 0. The money balance is checked locally first, so the request is
    /// not sent when money is below the price.
    /// </summary>
    void OnGoldClick(StoreConfigData storeConfigData)
    {
        List<OriginalItemInfo> itemList = new List<OriginalItemInfo>();
        OriginalItemInfo item = new OriginalItemInfo();
        item.code = storeConfigData.code;
        item.count = 1;
        item.day = 0;
        itemList.Add(item);
        if (DataPool.Instance.localPlayer.money < storeConfigData.dayPriceList[0].price)
        {
            MessageBox.Prompt(L10N.Localize("钻石不足"), 3);
            return;
        }
        GameBackend.PlayerBuyItemRequest(itemList, storeConfigData.dayPriceList[0].price, 0);

    }
    /// <summary>
    /// Shows a loading indicator and starts a platform payment. The item code goes as JSON in the
    /// extra data, and the recharge address comes from the login server info. The chooser panel
    /// closes whether or not payment succeeds.
    /// </summary>
    void PayMeans(StoreConfigData storeConfigData, PayPlatformName payPlatformName)
    {
        LoadingIndicator.Show(0, 0);
        var obj = new SimpleJSON.JSONClass();
        obj["item"] = storeConfigData.code ;
        PlatformManager.Current.Pay(storeConfigData.dayPriceList[0].price, storeConfigData.desc, obj.ToString(), GameConfig.loginServerInfo.outNetRecharge, payPlatformName);
        Comp_payMeans.SetActive(false);
    }


    /// <summary>
    /// On the normal platform the chooser panel opens and payment waits for a WeChat or Alipay
    /// click. Known other platforms pay at once with their own channel, and any other platform uses
    /// the test channel.
    /// </summary>
    void OnDiamondClick(PointerEventData obj)
    {
        storeConfigData = (StoreConfigData)obj.pointerPress.GetComponent<uEventListener>().parameter;

        if (PlatformManager.PlatformName == PlatformNameEnum.Normal_Platfrom)
        {
            Comp_payMeans.SetActive(true);
        }
        else if (PlatformManager.PlatformName == PlatformNameEnum.JinLi_Platfrom)
        {
            PayMeans(storeConfigData, PayPlatformName.JinLi_Platfrom);
        }
        else if (PlatformManager.PlatformName == PlatformNameEnum.XiaoMi_Platfrom)
        {
            PayMeans(storeConfigData, PayPlatformName.XiaoMi_Platfrom);
        }
        else if (PlatformManager.PlatformName == PlatformNameEnum.WeiSai_Platform)
        {
            PayMeans(storeConfigData, PayPlatformName.WeiSai_Platfrom);
        }
        else
        {
            PayMeans(storeConfigData, PayPlatformName.Test_Platfrom);


        }

    }

    protected override void OnAddListener()
    {
        mask.GetOrAdd<uEventListener>().PointerClicked += OnMaskClick;
        Btn_weChat.GetOrAdd<uEventListener>().PointerClicked += OnBtn_weChatClick;
        Btn_alipay.GetOrAdd<uEventListener>().PointerClicked += OnBtn_alipayClick;
        GameBackend.updateMoneyEvent += OnUpdateMoneyEvent;
        GameBackend.playerBuyItemAnswerEvent += OnPlayerBuyItemAnswerEvent;
        GameBackend.updateRechargeEvent += OnUpdateRechargeEvent;
    }

    /// <summary>
    /// Mirrors OnAddListener one for one, so repeated show and hide cycles do not stack handlers.
    /// </summary>
    protected override void OnRemoveListener()
    {
        mask.GetOrAdd<uEventListener>().PointerClicked -= OnMaskClick;
        Btn_weChat.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_weChatClick;
        Btn_alipay.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_alipayClick;
        GameBackend.updateMoneyEvent -= OnUpdateMoneyEvent;
        GameBackend.playerBuyItemAnswerEvent -= OnPlayerBuyItemAnswerEvent;
        GameBackend.updateRechargeEvent -= OnUpdateRechargeEvent;


    }

    void OnUpdateRechargeEvent()
    {
        transform.Find("Comp_scroll/grid/Comp_vipPanel/Comp_selfData/Lbl_selfDes").SetText(string.Format(L10N.Localize("充值 :<color=#b565ff> {0} </color><color=#ffba01>      VIP{1}</color>"),DataPool.Instance.localPlayer.rechargeNum,DataPool.Instance.localPlayer.vipLevel));
        
    }

    /// <summary>
    /// Rebuilds both package grids after a purchase answer, so buy conditions are checked again.
    /// </summary>
    void OnPlayerBuyItemAnswerEvent(PlayerBuyItemAnswer obj)
    {
        Comp_goldGrid.DestroyChildren();
        Comp_diamondGrid.DestroyChildren();
        UpdateGoldAndDiamondItem();
    }




    void OnUpdateMoneyEvent()
    {
        UpdateMoneyUI();
    }
    /// <summary>
    /// Money fills the diamond label and gold fills the gold label.
    /// </summary>
    void UpdateMoneyUI()
    {
        Lbl_diamondNum.SetText(DataPool.Instance.localPlayer.money.ToString());
        Lbl_goldNum.SetText(DataPool.Instance.localPlayer.gold.ToString());
    }

    public static void ShowUI(bool isVIP =false)
    {
        GameManager.Instance.GUIManager.LoadUI<VipUI>("VipUI", (VipUI script) =>
        {
            script.SetData(isVIP);
        });
    }

}
