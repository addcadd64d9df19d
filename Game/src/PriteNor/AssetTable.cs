using System;
using System.Collections.Generic;

namespace PriteNor
{
    /// <summary>
    /// The asset server's list of files: one line each, "relativePath bytes md5".
    /// </summary>
    public class AssetTable
    {
        public class Entry
        {
            public string relativePath;
            public int bytes;
            public string hash;
        }

        public readonly List<Entry> entries = new List<Entry>();

        public AssetTable(string text)
        {
            foreach (string line in text.Split('\n'))
            {
                string[] parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 3 && !parts[0].StartsWith("#"))
                {
                    entries.Add(new Entry { relativePath = parts[0], bytes = int.Parse(parts[1]), hash = parts[2] });
                }
            }
        }

        public Entry Get(string relativePath)
        {
            return entries.Find(e => e.relativePath == relativePath);
        }

        /// <summary>
        /// The file named path, or every file in the folder path.
        /// </summary>
        public List<Entry> GetAtPath(string path)
        {
            return entries.FindAll(e => e.relativePath == path || e.relativePath.StartsWith(path + "/"));
        }
    }
}
