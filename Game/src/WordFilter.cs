using System.Collections.Generic;

/// <summary>
/// Sensitive words, one a line in the sensitiveWord text.
/// </summary>
public static class WordFilter {
    private static List<string> words = new List<string>();

    public static void Init(string sensitiveWords) {
        words = new List<string>();
        foreach (string line in (sensitiveWords ?? string.Empty).Split('\n')) {
            string word = line.Trim();
            if (word.Length > 0) {
                words.Add(word);
            }
        }
    }
}
