/// <summary>
/// 商店配置数据模型
/// </summary>
public class StoreConfigData
{
    /// <summary>
    /// Item code that itemInfo passes to the item config lookup.
    /// </summary>
    public string code;
    public string name;
    public int storeType;
    public SimpleJSON.JSONNode buyCon;
    public bool openBuy;
    public int hot;
    public CurrencyType moneyType;
    public System.Collections.Generic.List<DayPrice> dayPriceList;
    public System.Collections.Generic.List<GiveItem> giveItem;
    public int label;
    public string buyItemDes;
    public float recycleMul;
    public string desc;

    /// <summary>
    /// Cache for itemInfo, null until the property is first read.
    /// </summary>
    private ItemInfo _itemInfo;

    /// <summary>关联的物品信息</summary>
    public ItemInfo itemInfo
    {
        get
        {
            // Looks up the item by code on first access; if the lookup returns null, it is
            // repeated on every later read.
            if (_itemInfo == null)
            {
                _itemInfo = GameManager.Instance.ConfigManager.ItemConfig.GetItemInfo(code);
            }
            return _itemInfo;
        }
    }

    /// <summary>是否需要钻石购买</summary>
    public bool IsNeedGem => moneyType == CurrencyType.Gem;

    /// <summary>是否需要金币购买</summary>
    public bool IsNeedGold => moneyType == CurrencyType.Coin;

    /// <summary>赠送物品数据</summary>
    public class GiveItem
    {
        public string code;
        public int count;
    }

    /// <summary>每日价格数据</summary>
    public class DayPrice
    {
        /// <summary>
        /// Pairs a day value with its price.
        /// </summary>
        public int day;
        public int price;
    }
}
