using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// taskConfig: a JSON array of quests {"id", "type" (Quest.Type as int), "name", "desc", "awards": [item]}.
/// </summary>
public class QuestConfig {
    public List<Quest> questList = new List<Quest>();
    private Dictionary<int, Quest> questById = new Dictionary<int, Quest>();

    public QuestConfig(string json) {
        JSONNode node = JSON.Parse(json);
        for (int i = 0; i < node.Count; i++) {
            JSONNode n = node[i];
            Quest q = new Quest();
            q.id = n["id"].AsInt;
            q.type = (Quest.Type)n["type"].AsInt;
            q.name = n["name"].Value;
            q.desc = n["desc"].Value;
            q.awards = SystemSettingConfig.ParseConfigItems(n["awards"]);
            questList.Add(q);
            questById[q.id] = q;
        }
    }

    /// <summary>Null for an unknown id.</summary>
    public Quest GetQuestById(int id) {
        Quest q;
        questById.TryGetValue(id, out q);
        return q;
    }
}
