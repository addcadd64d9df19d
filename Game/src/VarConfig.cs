using SimpleJSON;

/// <summary>
/// varConfig: one JSON object of named game variables.
/// </summary>
public class VarConfig {
    private JSONNode vars;

    public VarConfig(string json) {
        vars = JSON.Parse(json);
    }
}
