/// <summary>
/// One entry of itemConfig. For a dress item childID is the CharacterElement id it puts on.
/// needSex: 0 female, 1 male, -1 either.
/// </summary>
public class ItemInfo {
    public enum ItemType {
        None = 0,
        ItemEquips = 1,
        ItemProps = 2,
        ItemCurrency = 3,
    }

    public string code;
    public string name;
    public string icon;
    public ItemType type;
    public int childID;
    public int needSex = -1;
    public string miniItemDes;

    public bool IsDress { get { return type == ItemType.ItemEquips; } }
    public bool IsProps { get { return type == ItemType.ItemProps; } }
}
