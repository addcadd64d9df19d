using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One entry of the shop's list: a store entry (icon, name, price in gold or gold water) or an
/// owned item (icon, name, count, time left). A click selects it in the shop; the first entry of
/// a props list is selected as it is shown, so the detail panel is never empty.
/// </summary>
public class ShopItemClick : MonoBehaviour
{
    private Transform Img_IconBox;
    private Transform Lbl_name;
    private Transform Lbl_price;
    private Transform Img_gold;
    private Transform Img_diamond;
    private Transform Lbl_time;
    private Transform Lbl_num;

    private ShopUI shopUI;
    private StoreConfigData storeConfigData;
    private Item item;

    void Awake()
    {
        Img_IconBox = transform.Find("Img_IconBox");
        Lbl_name = transform.Find("Lbl_name");
        Lbl_price = transform.Find("Lbl_price");
        Img_gold = transform.Find("Img_gold");
        Img_diamond = transform.Find("Img_diamond");
        Lbl_time = transform.Find("Lbl_time");
        Lbl_num = transform.Find("Lbl_num");
        // Subscribed once: the entry's data changes, the handler does not.
        transform.GetOrAdd<uEventListener>().PointerClicked += OnItemClick;
    }

    /// <summary>isFirst: nothing is selected yet.</summary>
    public void SetData(StoreConfigData storeConfigData, ShopUI shopUI, bool isFirst)
    {
        this.shopUI = shopUI;
        this.storeConfigData = storeConfigData;
        item = null;
        ItemIconView.GetOrCreateIconView(Img_IconBox, storeConfigData.itemInfo.icon, ItemIconView.IconSize.ContainerSize);
        Lbl_name.SetText(storeConfigData.name);
        Lbl_price.SetActive(true).SetText(storeConfigData.dayPriceList[0].price.ToString());
        Img_gold.SetActive(storeConfigData.IsNeedGold);
        Img_diamond.SetActive(storeConfigData.IsNeedGem);
        Lbl_time.SetActive(false);
        Lbl_num.SetActive(false);
        if (isFirst && storeConfigData.itemInfo.IsProps)
        {
            shopUI.OnPropsItemClick(storeConfigData);
        }
    }

    /// <summary>isFirst: nothing is selected yet.</summary>
    public void SetData(Item item, ShopUI shopUI, bool isFirst)
    {
        this.shopUI = shopUI;
        this.item = item;
        storeConfigData = GameManager.Instance.ConfigManager.StoreConfig.GetStoreConfigDataByCode(item.Info.code);
        ItemIconView.GetOrCreateIconView(Img_IconBox, item.Info.icon, ItemIconView.IconSize.ContainerSize);
        Lbl_name.SetText(item.Info.name);
        Lbl_price.SetActive(false);
        Img_gold.SetActive(false);
        Img_diamond.SetActive(false);
        Lbl_time.SetActive(true).SetText(TimeLeft(item.validityTime));
        Lbl_num.SetActive(item.Count > 1).SetText("x" + item.Count);
        if (isFirst && item.Info.IsProps)
        {
            shopUI.OnPropsItemClick(storeConfigData);
        }
    }

    /// <summary>Permanent (0), expired, or the days left to the nearest day, at least one.</summary>
    static string TimeLeft(long validityTime)
    {
        if (validityTime == 0)
        {
            return L10N.Localize("永久");
        }
        double hours = GameData.Instance.GetDifferenceDateTimeByMilliseconds(DataPool.Instance.ServerTimeUtc, validityTime).TotalHours;
        if (hours < 0)
        {
            return L10N.Localize("已过期");
        }
        return string.Format(L10N.Localize("{0}天"), System.Math.Max(1, (int)System.Math.Round(hours / 24)));
    }

    void OnItemClick(PointerEventData obj)
    {
        if (item == null)
        {
            if (storeConfigData.itemInfo.IsProps)
                shopUI.OnPropsItemClick(storeConfigData);
            else
                shopUI.OnShopDressChange(storeConfigData);
        }
        else
        {
            if (item.Info.IsProps)
                shopUI.OnPropsItemClick(storeConfigData);
            else
                shopUI.OnBackpackDressChange(item, storeConfigData);
        }
    }
}
