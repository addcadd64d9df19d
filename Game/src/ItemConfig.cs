using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// itemConfig: a JSON array of items
/// {"code", "name", "icon", "type" (ItemInfo.ItemType), "childID", "needSex", "miniItemDes"}.
/// </summary>
public class ItemConfig {
    private Dictionary<string, ItemInfo> itemByCode = new Dictionary<string, ItemInfo>();
    public List<ItemInfo> DressList = new List<ItemInfo>();

    public ItemConfig(string json) {
        JSONNode node = JSON.Parse(json);
        for (int i = 0; i < node.Count; i++) {
            JSONNode n = node[i];
            ItemInfo info = new ItemInfo();
            info.code = n["code"].Value;
            info.name = n["name"].Value;
            info.icon = n["icon"].Value;
            info.type = (ItemInfo.ItemType)n["type"].AsInt;
            info.childID = n["childID"].AsInt;
            if (n["needSex"] != null) {
                info.needSex = n["needSex"].AsInt;
            }
            info.miniItemDes = n["miniItemDes"].Value;
            itemByCode[info.code] = info;
            if (info.IsDress) {
                DressList.Add(info);
            }
        }
    }

    /// <summary>Null for an unknown code.</summary>
    public ItemInfo GetItemInfo(string code) {
        ItemInfo info = null;
        if (code != null) {
            itemByCode.TryGetValue(code, out info);
        }
        return info;
    }

    /// <summary>The element id a dress item puts on; 0 (no element) for an unknown code.</summary>
    public int GetDressIDByItemID(string code) {
        ItemInfo info = GetItemInfo(code);
        return info == null ? 0 : info.childID;
    }
}
