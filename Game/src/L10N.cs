using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// Player-facing texts are written as Chinese keys; the locale text ({"key": "translation"}) maps
/// them, and a key without a translation shows as itself. Both L10N.Localize("x") and "x".Localize() work.
/// </summary>
public static class L10N {
    private static Dictionary<string, string> texts = new Dictionary<string, string>();

    public static void Init(string localeText) {
        texts = string.IsNullOrWhiteSpace(localeText)
            ? new Dictionary<string, string>()
            : JsonSerializer.Deserialize<Dictionary<string, string>>(localeText);
    }

    public static string Localize(this string key) {
        string text;
        if (key != null && texts.TryGetValue(key, out text)) {
            return text;
        }
        return key;
    }
}
