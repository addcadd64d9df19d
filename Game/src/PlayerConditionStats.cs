/// <summary>
/// The player's stats that conditions name (ConditionManager): each field's ConditionStats key.
/// </summary>
public class PlayerConditionStats
{
    [ConditionStats("vipLevel")]
    public int vipLevel;

    public static PlayerConditionStats OfLocalPlayer()
    {
        PlayerConditionStats stats = new PlayerConditionStats();
        stats.vipLevel = DataPool.Instance.localPlayer.vipLevel;
        return stats;
    }
}
