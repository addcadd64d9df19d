/*
 * Reads the name pools for random names into three lists of strings. Each list keeps the JSON
 * order, and each key is read independently of the others.
 */
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// randomNameConfig: {"surname": [...], "femaleName": [...], "maleName": [...]}.
/// </summary>
public class RandomNameConfig {
    public List<string> surname = new List<string>();
    public List<string> femaleName = new List<string>();
    public List<string> maleName = new List<string>();

    public RandomNameConfig(string json) {
        JSONNode node = JSON.Parse(json);
        foreach (JSONNode n in node["surname"]) surname.Add(n.Value);
        foreach (JSONNode n in node["femaleName"]) femaleName.Add(n.Value);
        foreach (JSONNode n in node["maleName"]) maleName.Add(n.Value);
    }
}
