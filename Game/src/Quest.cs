using System.Collections.Generic;

/// <summary>
/// A quest from taskConfig; state is the player's progress on it, set as the server reports it.
/// </summary>
public class Quest {
    /// <summary>None stands for "every type" where a type is asked for.</summary>
    public enum Type {
        None = 0,
        Daily = 1,
        Achievement = 2,
        Exchange = 3,
    }

    /// <summary>Ordered so that a quest that can be finished sorts before a finished one.</summary>
    public enum State {
        Doing = 0,
        CanFinish = 1,
        Finished = 2,
    }

    public int id;
    public Type type;
    public string name;
    public string desc;
    public List<ConfigItem> awards = new List<ConfigItem>();
    public State state;

    public bool IsFinished { get { return state == State.Finished; } }
    public bool CanFinish { get { return state == State.CanFinish; } }
}
