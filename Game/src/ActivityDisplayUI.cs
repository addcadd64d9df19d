/*
 * Builds a swipeable carousel with one page per sales campaign in the config, plus one indicator
 * dot per page. The scroll rect's centering callback moves the single highlight dot onto the
 * centered page's dot and records that page's campaign. The enter button reads the recorded
 * campaign, opens the screen its goToUIType points to or shows its tip, and then destroys the
 * panel. The mask and the close button only destroy it. ShowUI is the entry point and refuses to
 * open the panel in some states.
 */
using System.Collections.Generic;
using UnityEngine;
using protocol.v2;
using System;
using UnityEngine.UI;
public class ActivityDisplayUI : UIBase
{
    /// <summary>
    /// Campaign goToUIType values are compared against these numbers, so a value here must match
    /// the config; only 100 shows a message instead of opening a screen.
    /// </summary>
    public enum GoToUITypeEnum
    {

        openShop = 1,//openShop

        openTournament = 2,//openTournament

        openRecharge = 3,//openRecharge

        openFriend = 4,//openFriend

        openPersion = 5,//openPersion

        openActivity = 6,//openActivity 

        openKtplay = 7,// 开启Kt小游戏界面

        openTrumpet = 8, // 开启大喇叭界面

        openQuickJoin = 9,//快速加入房间

        
        usingTips = 100,//usingTips 

    }

    #region 控件
    CustomScrollRect customScrollRect;
    Transform RawImageItem;
    Transform scrollRectGrid;
    Transform Img_dot;
    Transform Img_dotitem;
    Transform Comp_dots;
    Transform Btn_enter;
    Transform mask;
    Transform Btn_close;

    #endregion

    #region 组图
    /// <summary>
    /// Maps a campaign's list index to its cloned dot. CreateChildActivity fills it with keys
    /// 0..Count-1, and OnScrollRectCenter reads it to find where Img_dot goes.
    /// </summary>
    Dictionary<int, Transform> DotObj = new Dictionary<int, Transform>();
    #endregion


    /// <summary>
    /// Set only in OnScrollRectCenter, so it holds the campaign of the most recently centered page,
    /// which the enter button acts on.
    /// </summary>
    public SystemSettingConfig.ActivityConfig.SalesCampaign currentSalesCampaign;

    void Awake()
    {
        customScrollRect = transform.Find("ScrollRect").GetComponent<CustomScrollRect>();
        RawImageItem = transform.Find("ScrollRect/RawImageItem");
        scrollRectGrid = transform.Find("ScrollRect/scrollRectGrid");
        Comp_dots = transform.Find("ScrollRect/Comp_dots");
        Img_dot = transform.Find("ScrollRect/Comp_dots/Img_dot");
        Img_dotitem = transform.Find("ScrollRect/Comp_dots/Img_dotitem");
        Btn_enter = transform.Find("Btn_enter");
        mask = transform.Find("mask");
        Btn_close = transform.Find("Btn_close");
    }

    #region UI 监听



    protected override void InitUI()
    {
        CreateChildActivity();
    }

    protected override void OnAddListener()
    {
        Btn_enter.GetOrAdd<uEventListener>().PointerClicked += OnBtn_enterClick;
        mask.GetOrAdd<uEventListener>().PointerClicked += OnCloseUI;
        Btn_close.GetOrAdd<uEventListener>().PointerClicked += OnCloseUI;
    }

    protected override void OnRemoveListener()
    {
        Btn_enter.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_enterClick;
        mask.GetOrAdd<uEventListener>().PointerClicked -= OnCloseUI;
        Btn_close.GetOrAdd<uEventListener>().PointerClicked -= OnCloseUI;
    }

    #endregion

    #region UI 回调

    /// <summary>
    /// Ignores its argument, which lets OnBtn_enterClick call it with null.
    /// </summary>
    private void OnCloseUI(UnityEngine.EventSystems.PointerEventData obj)
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// A goToUIType that matches no branch opens nothing, but the panel still closes. For example,
    /// 100 shows openTips for 3 seconds and then closes, and 4 opens the friend screen and then
    /// closes.
    /// </summary>
    private void OnBtn_enterClick(UnityEngine.EventSystems.PointerEventData obj)
    {
        if (currentSalesCampaign.goToUIType == (int)GoToUITypeEnum.openActivity) // 6.openActivity 
        {
            GameManager.Instance.GUIManager.OpenActivityUI();
        }
        else if (currentSalesCampaign.goToUIType == (int)GoToUITypeEnum.openFriend)// 4.openFriend
        {
            GameManager.Instance.GUIManager.OpenFriendUI();
        }
        else if (currentSalesCampaign.goToUIType == (int)GoToUITypeEnum.openKtplay)// 7.openKtplay 
        {
            GameManager.Instance.GUIManager.OpenKtplayUI();
        }
        else if (currentSalesCampaign.goToUIType == (int)GoToUITypeEnum.openPersion)// 5.openPersion 
        {
            GameManager.Instance.GUIManager.OpenPersionUI();
        }
        else if (currentSalesCampaign.goToUIType == (int)GoToUITypeEnum.openQuickJoin)// 9.openQuickJoin
        {
            GameManager.Instance.GUIManager.OpenQuickJoinUI();
        }
        else if (currentSalesCampaign.goToUIType == (int)GoToUITypeEnum.openRecharge)// 3.openRecharge 
        {
            GameManager.Instance.GUIManager.OpenRechargeUI();
        }
        else if (currentSalesCampaign.goToUIType == (int)GoToUITypeEnum.openShop)// 1.openShop
        {
            GameManager.Instance.GUIManager.OpenShopUI();
        }
        else if (currentSalesCampaign.goToUIType == (int)GoToUITypeEnum.openTournament)// 2.openTournament
        {
            GameManager.Instance.GUIManager.OpenTournamentUI();
        }
        else if (currentSalesCampaign.goToUIType == (int)GoToUITypeEnum.openTrumpet)// 8.openTrumpet 
        {
            GameManager.Instance.GUIManager.OpenTrumpetUI();
        }
        else if (currentSalesCampaign.goToUIType == (int)GoToUITypeEnum.usingTips)// 100.usingTips 
        {
            MessageBox.Prompt(currentSalesCampaign.openTips, 3.0f);
        }
        OnCloseUI(null);
    }

    #endregion 

    #region UI逻辑

    /// <summary>
    /// Every page and dot is cloned from a template child. Index i is the shared key that links
    /// page i to dot i.
    /// </summary>
    private void CreateChildActivity()
    {
        List<SystemSettingConfig.ActivityConfig.SalesCampaign> list= GameManager.Instance.ConfigManager.SystemSettingConfig.activityConfig.salesCampaignList;
        for (int i = 0; i < list.Count; i++)
        {
            // RawImageItem is only a template; clones go under scrollRectGrid, and the template
            // itself is left untouched.
            Transform go = scrollRectGrid.AddChild(RawImageItem.gameObject);
            go.GetOrAdd<ActivityDisplayItemClick>().SetData(list[i], i);

            // Img_dotitem is cloned under Comp_dots and enabled, so the number of dots always
            // equals the number of campaigns.
            Transform Img_dotitemObj =Instantiate(Img_dotitem, Comp_dots);
            Img_dotitemObj.SetActive(true);
            DotObj.Add(i, Img_dotitemObj);


            go.SetActive(true);
        }
        // Runs after all pages exist. The scroll rect is then told the page count and centered on
        // page 0, and onCenter is assigned last.
        customScrollRect.Start();
        customScrollRect.maxNum = list.Count;
        customScrollRect.CenterChild(0);
        customScrollRect.onCenter = OnScrollRectCenter;

    }

    /// <summary>
    /// Reparents the one shared Img_dot onto the dot of the centered page and zeroes its local
    /// position so it sits on top. For example, centering the page with key 2 moves Img_dot onto
    /// DotObj[2] and makes that page's campaign current.
    /// </summary>
    public void OnScrollRectCenter(Transform data)
    {
        ActivityDisplayItemClick activityDisplayItemClick = data.GetOrAdd<ActivityDisplayItemClick>();
        Transform place = DotObj[activityDisplayItemClick.key];
        Img_dot.SetParent(place);
        Img_dot.GetComponent<RectTransform>().localPosition = Vector3.zero;
        Img_dot.SetActive(true);
        currentSalesCampaign = activityDisplayItemClick.salesCampaign;

    }

    #endregion

    #region UI方法

    /// <summary>
    /// Returns without loading the panel when no campaigns are configured or when the world state
    /// is InTheRoom.
    /// </summary>
    public static void ShowUI()
    {
        if (GameManager.Instance.ConfigManager.SystemSettingConfig.activityConfig.salesCampaignList.Count <= 0)
        {
            return;
        }
        if (GameMode.currentMode.GetWorldMode().gameState == GameState.InTheRoom)
        {
            return;
        }
        GameManager.Instance.GUIManager.LoadChildUI<ActivityDisplayUI>("ActivityDisplayUI");
    }

   

    #endregion
}
