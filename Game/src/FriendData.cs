using protocol.v2;

/// <summary>A friend, or a player asking to be one, as the friend and ranking screens show them.</summary>
public class FriendData
{
    public long uid;
    public string name;
    public EquipInfo equips;
    public int vipLevel;
    public int seasonScore;
}
