using System.Reflection;
using SimpleJSON;

/// <summary>
/// Tests config conditions such as {"vipLevel": 1}: each key names a stat (a field marked with
/// ConditionStats) that must be at least the value. An empty or missing condition passes; a key
/// that no stat has fails.
/// </summary>
public class ConditionManager
{
    private static ConditionManager instance;

    public static ConditionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ConditionManager();
            }
            return instance;
        }
    }

    /// <summary>stats: an object with ConditionStats fields; null for the local player's.</summary>
    public bool TestCondition(JSONNode cond, object stats = null)
    {
        if (cond == null || cond.Count == 0)
        {
            return true;
        }
        if (stats == null)
        {
            stats = PlayerConditionStats.OfLocalPlayer();
        }
        int known = 0;
        foreach (FieldInfo field in stats.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            ConditionStatsAttribute attr = field.GetCustomAttribute<ConditionStatsAttribute>();
            if (attr == null || cond[attr.Cond] == null)
            {
                continue;
            }
            known++;
            if (System.Convert.ToDouble(field.GetValue(stats)) < cond[attr.Cond].AsDouble)
            {
                return false;
            }
        }
        return known == cond.Count;
    }
}
