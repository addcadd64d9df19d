using System;

/// <summary>Text and time helpers; times are ms since 1970 UTC (DataPool.ServerTimeUtc).</summary>
public class GameData
{
    private static GameData instance;
    public static GameData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameData();
            }
            return instance;
        }
    }

    /// <summary>Config texts write a line break as the two characters \n.</summary>
    public string ReplaceChar(string text)
    {
        return text == null ? string.Empty : text.Replace("\\n", "\n");
    }

    /// <summary>Whole seconds from now until then; negative once then has passed.</summary>
    public int GetTimeDifference(long now, long then)
    {
        return (int)((then - now) / 1000);
    }

    /// <summary>The span from now until then; negative once then has passed.</summary>
    public TimeSpan GetDifferenceDateTimeByMilliseconds(long now, long then)
    {
        return TimeSpan.FromMilliseconds(then - now);
    }
}
