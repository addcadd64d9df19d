/*
 * Turns the store JSON into lookup tables for the shop screens. The constructor parses every entry
 * and indexes it by code. Entries open to buy are then sorted by storeType into the currency-pack
 * and props lists. Dress entries go through AddDress into per-sex lists, chosen by the category of
 * the element the item wears. That step reads the elements database through GameManager, so the
 * database must be available when this config is constructed.
 */
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// storeConfig: a JSON array of store entries, each named by the code of the item it sells:
/// {"code", "name", "storeType", "openBuy", "hot", "moneyType" (CurrencyType), "label", "recycleMul",
///  "desc", "buyItemDes", "buyCon" (condition, optional), "dayPriceList": [{"day", "price"}],
///  "giveItem": [{"code", "count"}] (optional)}.
/// storeType: 1 dress, 2 props, 3 premium-currency pack bought with real money, 4 gold pack bought with Gem.
/// Only entries with openBuy go into the lists; GetStoreConfigDataByCode finds every entry.
/// The dress lists are indexed by sex (0 female, 1 male); an item for either sex is in both.
/// </summary>
public class StoreConfig {
    /// <summary>
    /// storeType is compared against these values; an entry of any other type is indexed by code
    /// but put into no list.
    /// </summary>
    public const int DressType = 1, PropsType = 2, DiamondType = 3, GoldType = 4;

    private Dictionary<string, StoreConfigData> dataByCode = new Dictionary<string, StoreConfigData>();
    public List<StoreConfigData> diamondList = new List<StoreConfigData>();
    public List<StoreConfigData> goldList = new List<StoreConfigData>();
    public List<StoreConfigData> propsList = new List<StoreConfigData>();
    /// <summary>
    /// Each array holds two lists, so allSellDressList[1] is the male list; BySex gives every field
    /// its own separate pair.
    /// </summary>
    public List<StoreConfigData>[] allSellDressList = BySex();
    public List<StoreConfigData>[] hairList = BySex();
    public List<StoreConfigData>[] faceList = BySex();
    public List<StoreConfigData>[] earList = BySex();
    public List<StoreConfigData>[] eyeList = BySex();
    public List<StoreConfigData>[] faceBelowList = BySex();
    public List<StoreConfigData>[] faceMiddleList = BySex();
    public List<StoreConfigData>[] faceUpList = BySex();
    public List<StoreConfigData>[] hairOrnamentList = BySex();

    static List<StoreConfigData>[] BySex() {
        return new List<StoreConfigData>[] { new List<StoreConfigData>(), new List<StoreConfigData>() };
    }

    public StoreConfig(string json) {
        JSONNode node = JSON.Parse(json);
        for (int i = 0; i < node.Count; i++) {
            StoreConfigData data = Parse(node[i]);
            // A later entry with the same code replaces the earlier one in this index, while the
            // lists can still hold both.
            dataByCode[data.code] = data;
            if (!data.openBuy) {
                continue;
            }
            if (data.storeType == DiamondType) {
                diamondList.Add(data);
            } else if (data.storeType == GoldType) {
                goldList.Add(data);
            } else if (data.storeType == PropsType) {
                propsList.Add(data);
            } else if (data.storeType == DressType) {
                AddDress(data);
            }
        }
    }

    static StoreConfigData Parse(JSONNode n) {
        StoreConfigData data = new StoreConfigData();
        data.code = n["code"].Value;
        data.name = n["name"].Value;
        data.storeType = n["storeType"].AsInt;
        // Kept as the raw node, or null when the entry has no buyCon.
        data.buyCon = SystemSettingConfig.NodeOrNull(n["buyCon"]);
        data.openBuy = n["openBuy"].AsBool;
        data.hot = n["hot"].AsInt;
        data.moneyType = (CurrencyType)n["moneyType"].AsInt;
        data.label = n["label"].AsInt;
        data.buyItemDes = n["buyItemDes"].Value;
        data.recycleMul = n["recycleMul"].AsFloat;
        data.desc = n["desc"].Value;
        data.dayPriceList = new List<StoreConfigData.DayPrice>();
        // Prices keep their JSON order; ShoppingCarUI uses the first one as the offer it shows and
        // buys.
        foreach (JSONNode p in n["dayPriceList"]) {
            data.dayPriceList.Add(new StoreConfigData.DayPrice { day = p["day"].AsInt, price = p["price"].AsInt });
        }
        if (n["giveItem"] != null) {
            data.giveItem = new List<StoreConfigData.GiveItem>();
            foreach (JSONNode g in n["giveItem"]) {
                data.giveItem.Add(new StoreConfigData.GiveItem { code = g["code"].Value, count = g["count"].AsInt });
            }
        }
        return data;
    }

    void AddDress(StoreConfigData data) {
        ItemInfo info = data.itemInfo;
        if (info == null) {
            return;
        }
        // A dress item's childID names its character element. An unknown element gives
        // CategoryLabel.None, which puts the item only in allSellDressList.
        CharacterElement element = GameManager.Instance.ConfigManager.ElementsDB.GetCharacterElementById(info.childID);
        CategoryLabel label = element == null ? CategoryLabel.None : element.categoryLabel;
        for (int sex = 0; sex < 2; sex++) {
            // A negative needSex means either sex. With needSex -1 the item goes into index 0 and
            // index 1; with needSex 1 it goes only into index 1.
            if (info.needSex >= 0 && info.needSex != sex) {
                continue;
            }
            allSellDressList[sex].Add(data);
            List<StoreConfigData>[] lists = ListsOf(label);
            if (lists != null) {
                lists[sex].Add(data);
            }
        }
    }

    /// <summary>
    /// Labels with no list here, such as all, rahmen or None, return null. AddDress then adds the
    /// item to allSellDressList alone.
    /// </summary>
    List<StoreConfigData>[] ListsOf(CategoryLabel label) {
        switch (label) {
            case CategoryLabel.hair: return hairList;
            case CategoryLabel.face: return faceList;
            case CategoryLabel.ear: return earList;
            case CategoryLabel.eye: return eyeList;
            case CategoryLabel.faceBelow: return faceBelowList;
            case CategoryLabel.faceMiddle: return faceMiddleList;
            case CategoryLabel.faceUp: return faceUpList;
            case CategoryLabel.hairOrnament: return hairOrnamentList;
        }
        return null;
    }

    /// <summary>Null for an unknown code.</summary>
    public StoreConfigData GetStoreConfigDataByCode(string code) {
        StoreConfigData data = null;
        // A null code returns null without touching the dictionary, since Dictionary does not
        // accept null keys.
        if (code != null) {
            dataByCode.TryGetValue(code, out data);
        }
        return data;
    }
}
