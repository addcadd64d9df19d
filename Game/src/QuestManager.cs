using System;
using System.Collections.Generic;
using protocol.v2;

/// <summary>
/// The player's quests: the server reports a state per quest id, set on QuestConfig's quests; tipsDic
/// counts per type the quests that can be finished (the task badges).
/// </summary>
public class QuestManager
{
    public static event Action updateCanFinishNumEvent;

    public Dictionary<Quest.Type, int> tipsDic = new Dictionary<Quest.Type, int>();
    /// <summary>The configured quests that the server reported, in report order.</summary>
    public List<Quest> CanShowQuests = new List<Quest>();

    /// <summary>states: quest id to Quest.State; ids missing from the config are skipped.</summary>
    public void SetStates(List<IntIntME> states, QuestConfig config)
    {
        CanShowQuests.Clear();
        tipsDic.Clear();
        if (config != null)
        {
            foreach (IntIntME state in states)
            {
                Quest quest = config.GetQuestById(state.key);
                if (quest == null)
                {
                    continue;
                }
                quest.state = (Quest.State)state.value;
                CanShowQuests.Add(quest);
                if (quest.CanFinish)
                {
                    int n;
                    tipsDic.TryGetValue(quest.type, out n);
                    tipsDic[quest.type] = n + 1;
                }
            }
        }
        if (updateCanFinishNumEvent != null)
        {
            updateCanFinishNumEvent();
        }
    }
}
