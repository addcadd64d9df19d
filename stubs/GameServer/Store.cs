// The server stand-in's copy of the game's store: storeConfig from the config bundle that Assets/Resources/settings.json names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class StoreEntry
    {
        public const int GoldType = 4, Coin = 1, Gem = 2;

        public string code;
        public int storeType, moneyType;
        public float recycleMul;
        public List<DayPrice> dayPriceList = new List<DayPrice>();
        public List<Gift> giveItem = new List<Gift>();

        public class DayPrice
        {
            public int day, price;
        }

        public class Gift
        {
            public string code;
            public int count;
        }

        /// <summary>The Assets folder is found by walking up from the program, as the engine finds it.</summary>
        public static List<StoreEntry> Load()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string assets = Path.Combine(dir.FullName, "Assets");
                if (!File.Exists(Path.Combine(assets, "Resources", "settings.json")))
                    continue;
                string version = JsonNode.Parse(File.ReadAllText(Path.Combine(assets, "Resources", "settings.json")))["configVersion"].GetValue<string>();
                string bundle = File.ReadAllText(Path.Combine(assets, "WebAssets", "config", version));
                string section = bundle.Substring(bundle.IndexOf("@@text storeConfig\n") + "@@text storeConfig\n".Length);
                int end = section.IndexOf("\n@@");
                return JsonSerializer.Deserialize<List<StoreEntry>>(end < 0 ? section : section.Substring(0, end), new JsonSerializerOptions { IncludeFields = true });
            }
            return new List<StoreEntry>();
        }
    }
}
