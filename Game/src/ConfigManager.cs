using UnityEngine;

public partial class ConfigManager : MonoBehaviour {

    /// <summary>
    /// The asset of this name and type from the downloaded config bundle, else Resources "Config/NAME";
    /// null when neither has it.
    /// </summary>
    public T Load<T>(string name) where T : UnityEngine.Object {
        if (Assets != null) {
            foreach (var asset in Assets) {
                T found = asset as T;
                if (found != null && found.name == name) {
                    return found;
                }
            }
        }
        return Resources.Load<T>(CONFIG_URL_ROOT + name);
    }
}
