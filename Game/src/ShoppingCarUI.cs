/*
 * Lists the cart that ShopUI hands over, adds up what it costs and buys it in one request. InitUI
 * clones the hidden item template once per entry. It sums each entry's first price into money for
 * Gem items or into gold for Gold items. OnBtn_buyClick sends those entries and totals, and
 * GameBackend's buy answer closes the screen.
 */
using System.Collections.Generic;
using protocol.v2;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The shop's cart (ShopUI.RealCartList): each entry with its price, the totals in gold and gold
/// water, and one purchase of them all for the first duration each is sold for. It closes with
/// the purchase's answer.
/// </summary>
public class ShoppingCarUI : UIBase
{
    private Transform Comp_item;
    private Transform grid;
    private Transform Lbl_goldNum;
    private Transform Lbl_diamondNum;
    private Transform Btn_buy;
    private Transform Btn_back;

    private ShopUI shopUI;
    private List<StoreConfigData> cartList;
    /// <summary>
    /// Both totals start at zero and only InitUI fills them; the buy request sends them as they
    /// stand.
    /// </summary>
    private int gold;
    private int money;

    public static void ShowUI(ShopUI shopUI)
    {
        GameManager.Instance.GUIManager.LoadChildUI<ShoppingCarUI>("ShoppingCarUI", (script) => script.shopUI = shopUI);
    }

    void Awake()
    {
        Comp_item = transform.Find("Comp_item");
        grid = transform.Find("listview/grid");
        Lbl_goldNum = transform.Find("Img_gold/Lbl_goldNum");
        Lbl_diamondNum = transform.Find("Img_diamond/Lbl_diamondNum");
        Btn_buy = transform.Find("Btn_buy");
        Btn_back = transform.Find("Btn_back");
    }

    protected override void InitUI()
    {
        cartList = shopUI.RealCartList();
        foreach (StoreConfigData data in cartList)
        {
            // Index 0 is the first duration offered, so every entry needs at least one
            // dayPriceList element. An entry priced 30 in Gem and one priced 500 in Gold give
            // money 30 and gold 500. An entry that needs neither currency is listed but counted in
            // neither total.
            int price = data.dayPriceList[0].price;
            if (data.IsNeedGem)
                money += price;
            else if (data.IsNeedGold)
                gold += price;
            GameObject item = StaticFuntion.CreatePrefab(Comp_item.gameObject, grid);
            item.SetActive(true);
            ItemIconView.GetOrCreateIconView(item.transform.Find("Img_IconBox"), data.itemInfo.icon, ItemIconView.IconSize.ContainerSize);
            item.transform.Find("Lbl_name").SetText(data.name);
            item.transform.Find("Lbl_price").SetText(price.ToString());
            // At most one currency icon shows, matching the total the price was added to; an entry
            // that needs neither shows none.
            item.transform.Find("Img_gold").SetActive(data.IsNeedGold);
            item.transform.Find("Img_diamond").SetActive(data.IsNeedGem);
        }
        Lbl_goldNum.SetText(gold.ToString());
        Lbl_diamondNum.SetText(money.ToString());
    }

    protected override void OnAddListener()
    {
        Btn_buy.GetOrAdd<uEventListener>().PointerClicked += OnBtn_buyClick;
        Btn_back.GetOrAdd<uEventListener>().PointerClicked += OnBtn_backClick;
        GameBackend.playerBuyItemAnswerEvent += OnPlayerBuyItemAnswerEvent;
    }

    protected override void OnRemoveListener()
    {
        Btn_buy.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_buyClick;
        Btn_back.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_backClick;
        GameBackend.playerBuyItemAnswerEvent -= OnPlayerBuyItemAnswerEvent;
    }

    void OnBtn_buyClick(PointerEventData obj)
    {
        List<OriginalItemInfo> items = new List<OriginalItemInfo>();
        foreach (StoreConfigData data in cartList)
        {
            // Every entry is bought once, for the duration whose price was shown and summed, so
            // the totals sent match the items sent.
            items.Add(new OriginalItemInfo { code = data.code, count = 1, day = data.dayPriceList[0].day });
        }
        GameBackend.PlayerBuyItemRequest(items, money, gold);
        // Hiding the button stops the cart from sending a second request while the answer is
        // pending.
        Btn_buy.SetActive(false);
    }

    void OnPlayerBuyItemAnswerEvent(PlayerBuyItemAnswer obj)
    {
        MessageBox.Prompt(obj.isSuccess ? L10N.Localize("购买成功") : L10N.Localize("余额不足，购买失败"));
        // The screen closes on any buy answer, success or not, after the matching prompt.
        Destroy(gameObject);
    }

    void OnBtn_backClick(PointerEventData obj)
    {
        Destroy(gameObject);
    }
}
