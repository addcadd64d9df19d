/*
 * Parses the system settings JSON into one typed object per section. The constructor hands each
 * section's node to its nested class, whose constructor reads the fields. Those classes share the
 * static helpers here: every item list goes through ParseConfigItem and every optional condition
 * through NodeOrNull. Lists keep the JSON order, except the rank tiers, which are sorted by score
 * so the two tier lookups can scan them in order. TemplateRoleConfig.GetInitEquip reads the local
 * player and the element and item configs when called, so those must be loaded by then.
 */
using System.Collections.Generic;
using SimpleJSON;
using protocol.v2;

/// <summary>
/// systemSetting: one JSON object, a key per part below (its nested classes say what they read).
/// Items are given as {"code", "count", "timeLimit" (days, 0 forever), "des"}; conditions
/// (deblockingCon, withdrawCon) are handed to ConditionManager as they are, null when absent.
/// </summary>
public class SystemSettingConfig {
    public FirstRechargeConfig firstRechargeConfig;
    public RoomConfig roomConfig;
    public ActivityConfig activityConfig;
    public VipConfig vipConfig;
    public RankSeasonConfig rankSeasonConfig;
    public EnterRoomConfig enterRoomConfig;
    public WalletBase walletBase;
    public string getPrompt;
    public RandomClothesConfig randomClothesConfig;
    public TemplateRoleConfig templateRoleConfig;
    public List<string> downloadTip;
    public CompetitionConfig competitionConfig;

    public SystemSettingConfig(string json) {
        JSONNode node = JSON.Parse(json);
        firstRechargeConfig = new FirstRechargeConfig(node["firstRechargeConfig"]);
        roomConfig = new RoomConfig(node["roomConfig"]);
        activityConfig = new ActivityConfig(node["activityConfig"]);
        vipConfig = new VipConfig(node["vipConfig"]);
        rankSeasonConfig = new RankSeasonConfig(node["rankSeasonConfig"]);
        enterRoomConfig = new EnterRoomConfig(node["enterRoomConfig"]);
        walletBase = new WalletBase(node["walletBase"]);
        getPrompt = node["getPrompt"].Value;
        randomClothesConfig = new RandomClothesConfig(node["randomClothesConfig"]);
        templateRoleConfig = new TemplateRoleConfig(node["templateRoleConfig"]);
        downloadTip = Strings(node["downloadTip"]);
        competitionConfig = new CompetitionConfig(node["competitionConfig"]);
    }

    internal static ConfigItem ParseConfigItem(JSONNode n) {
        ConfigItem item = new ConfigItem();
        item.code = n["code"].Value;
        // count falls back to 1 when the key is absent, so {"code": "x"} means one of x. timeLimit
        // has no such fallback.
        item.count = n["count"] == null ? 1 : n["count"].AsInt;
        item.timeLimit = n["timeLimit"].AsInt;
        item.des = n["des"].Value;
        return item;
    }

    internal static List<ConfigItem> ParseConfigItems(JSONNode array) {
        List<ConfigItem> list = new List<ConfigItem>();
        // The list follows the array's order; an array with no elements gives an empty list.
        foreach (JSONNode n in array) {
            list.Add(ParseConfigItem(n));
        }
        return list;
    }

    static List<string> Strings(JSONNode array) {
        List<string> list = new List<string>();
        foreach (JSONNode n in array) {
            list.Add(n.Value);
        }
        return list;
    }

    internal static JSONNode NodeOrNull(JSONNode n) {
        // The test uses JSONNode's own == operator, under which a missing key's node compares
        // equal to null. Returning a real null lets callers check the field with a plain null
        // test; StoreConfig reuses this for buyCon.
        return n == null ? null : n;
    }

    /// <summary>A list of items with a title, e.g. one VIP level's or one competition place's awards.</summary>
    public class AwardsData {
        public string des;
        public List<ConfigItem> awardItemList = new List<ConfigItem>();
    }

    /// <summary>{"firstRechargeItem": [item]}, keyed by item code.</summary>
    public class FirstRechargeConfig {
        public Dictionary<string, ConfigItem> firstRechargeItem = new Dictionary<string, ConfigItem>();

        public FirstRechargeConfig(JSONNode node) {
            foreach (ConfigItem item in ParseConfigItems(node["firstRechargeItem"])) {
                // Keyed by code, so a second item with the same code replaces the first.
                firstRechargeItem[item.code] = item;
            }
        }
    }

    /// <summary>{"roomData": {"matchMaxTime", "matchTimeInterval", "createRoomTime"}}, in seconds.</summary>
    public class RoomConfig {
        public RoomData roomData = new RoomData();

        public class RoomData {
            public int matchMaxTime;
            public int matchTimeInterval;
            public int createRoomTime;
        }

        public RoomConfig(JSONNode node) {
            JSONNode n = node["roomData"];
            roomData.matchMaxTime = n["matchMaxTime"].AsInt;
            roomData.matchTimeInterval = n["matchTimeInterval"].AsInt;
            roomData.createRoomTime = n["createRoomTime"].AsInt;
        }
    }

    /// <summary>{"salesCampaignList": [{"imageName", "goToUIType", "openTips"}]}.</summary>
    public class ActivityConfig {
        public List<SalesCampaign> salesCampaignList = new List<SalesCampaign>();

        public class SalesCampaign {
            public string imageName;
            public int goToUIType;
            public string openTips;
        }

        public ActivityConfig(JSONNode node) {
            foreach (JSONNode n in node["salesCampaignList"]) {
                SalesCampaign s = new SalesCampaign();
                s.imageName = n["imageName"].Value;
                s.goToUIType = n["goToUIType"].AsInt;
                s.openTips = n["openTips"].Value;
                salesCampaignList.Add(s);
            }
        }
    }

    /// <summary>{"vipList": [{"level", "num" (recharge needed), "vipAwardList": [item]}]}, keyed by level.</summary>
    public class VipConfig {
        public Dictionary<int, VipData> vipDic = new Dictionary<int, VipData>();

        public class VipData {
            public int level;
            public int num;
            public List<ConfigItem> vipAwardList;
        }

        public VipConfig(JSONNode node) {
            foreach (JSONNode n in node["vipList"]) {
                VipData v = new VipData();
                v.level = n["level"].AsInt;
                v.num = n["num"].AsInt;
                v.vipAwardList = ParseConfigItems(n["vipAwardList"]);
                // Keyed by level, so a repeated level replaces the earlier entry.
                vipDic[v.level] = v;
            }
        }
    }

    /// <summary>
    /// {"nowSeasonKey", "rankDanList": [{"key", "name", "rankScore" (the tier's lowest score), "iconMin" ("bundle@view")}]}.
    /// </summary>
    public class RankSeasonConfig {
        public string nowSeasonKey;
        public List<RankDanInfo> rankDanList = new List<RankDanInfo>();

        public class RankDanInfo {
            public int key;
            public string name;
            public int rankScore;
            public string iconMin;
        }

        public RankSeasonConfig(JSONNode node) {
            nowSeasonKey = node["nowSeasonKey"].Value;
            foreach (JSONNode n in node["rankDanList"]) {
                RankDanInfo dan = new RankDanInfo();
                dan.key = n["key"].AsInt;
                dan.name = n["name"].Value;
                dan.rankScore = n["rankScore"].AsInt;
                dan.iconMin = n["iconMin"].Value;
                rankDanList.Add(dan);
            }
            // Both lookups below depend on this lowest-to-highest order, because they scan the
            // list from the start.
            rankDanList.Sort((a, b) => a.rankScore.CompareTo(b.rankScore));
        }

        /// <summary>The highest tier whose floor the score reaches; the lowest tier for a score below all.</summary>
        public RankDanInfo GetCurrentRankDanInfo(int score) {
            // Starting from the lowest tier means a score below every floor still gets a tier; the
            // loop then keeps the last tier whose floor is reached. With floors 0, 100 and 300, a
            // score of 150 ends on the 100 tier. An empty list gives null.
            RankDanInfo current = rankDanList.Count > 0 ? rankDanList[0] : null;
            foreach (RankDanInfo dan in rankDanList) {
                if (dan.rankScore <= score) {
                    current = dan;
                }
            }
            return current;
        }

        /// <summary>The next tier above the score, null at the top tier.</summary>
        public RankDanInfo GetNextRankDanInfo(int score) {
            // The first floor strictly above the score is the next tier. With floors 0, 100 and
            // 300, a score of 150 gives the 300 tier and a score of 300 gives null.
            foreach (RankDanInfo dan in rankDanList) {
                if (dan.rankScore > score) {
                    return dan;
                }
            }
            return null;
        }
    }

    /// <summary>{"enterRoomList": [{"moldType" (MoldType as int), "deblockingCon", "deblockingDes"}]}.</summary>
    public class EnterRoomConfig {
        public List<EnterRoomData> enterRoomList = new List<EnterRoomData>();

        public class EnterRoomData {
            public MoldType moldType;
            public JSONNode deblockingCon;
            public string deblockingDes;
        }

        public EnterRoomConfig(JSONNode node) {
            foreach (JSONNode n in node["enterRoomList"]) {
                EnterRoomData e = new EnterRoomData();
                // The cast keeps the JSON integer as it is, so a lookup finds this entry only when
                // the number equals the MoldType being asked for.
                e.moldType = (MoldType)n["moldType"].AsInt;
                e.deblockingCon = NodeOrNull(n["deblockingCon"]);
                e.deblockingDes = n["deblockingDes"].Value;
                enterRoomList.Add(e);
            }
        }

        /// <summary>Null when the mode has no entry rule.</summary>
        public EnterRoomData GetEnterRoomDataByMoldType(MoldType moldType) {
            // Find returns the first matching entry, so if a mode appears twice only its first
            // rule counts.
            return enterRoomList.Find(e => e.moldType == moldType);
        }
    }

    /// <summary>{"walletDate": {"withdrawMin" (cents), "prompt", "timeLimitPrompt", "withdrawCon"}}.</summary>
    public class WalletBase {
        public WalletDate walletDate = new WalletDate();

        public class WalletDate {
            public int withdrawMin;
            public string prompt;
            public string timeLimitPrompt;
            public JSONNode withdrawCon;
        }

        public WalletBase(JSONNode node) {
            JSONNode n = node["walletDate"];
            walletDate.withdrawMin = n["withdrawMin"].AsInt;
            walletDate.prompt = n["prompt"].Value;
            walletDate.timeLimitPrompt = n["timeLimitPrompt"].Value;
            walletDate.withdrawCon = NodeOrNull(n["withdrawCon"]);
        }
    }

    /// <summary>{"randomFemaleDress": [[item code, ...], ...], "randomMaleDress": [...]}: whole outfits.</summary>
    public class RandomClothesConfig {
        public List<SingleRandomDress> randomFemaleDress;
        public List<SingleRandomDress> randomMaleDress;

        public class SingleRandomDress {
            public List<string> singleRandomDressList;
        }

        public RandomClothesConfig(JSONNode node) {
            randomFemaleDress = Outfits(node["randomFemaleDress"]);
            randomMaleDress = Outfits(node["randomMaleDress"]);
        }

        static List<SingleRandomDress> Outfits(JSONNode array) {
            List<SingleRandomDress> list = new List<SingleRandomDress>();
            foreach (JSONNode n in array) {
                // Each inner array is one whole outfit of item codes, read with the same Strings
                // helper as downloadTip.
                list.Add(new SingleRandomDress { singleRandomDressList = Strings(n) });
            }
            return list;
        }
    }

    /// <summary>
    /// {"femaleDress": [item code, ...], "maleDress": [...]}: the outfit a new role starts with
    /// (the same shape DefaultDressConfig reads).
    /// </summary>
    public class TemplateRoleConfig {
        public List<string> femaleDress;
        public List<string> maleDress;

        public TemplateRoleConfig(JSONNode node) {
            femaleDress = Strings(node["femaleDress"]);
            maleDress = Strings(node["maleDress"]);
        }

        /// <summary>
        /// The starting outfit for the player's sex as an equip map (category -> item code). The
        /// client knows the sex only of the local player, whose uid callers pass.
        /// </summary>
        public EquipInfo GetInitEquip(long uid) {
            ConfigManager config = GameManager.Instance.ConfigManager;
            // Sex 0 takes the female list and any other value takes the male list.
            List<string> codes = DataPool.Instance.localPlayer.sex == 0 ? femaleDress : maleDress;
            EquipInfo equip = new EquipInfo();
            foreach (string code in codes) {
                // The item code is mapped to its dress id, then to the character element, whose
                // category becomes the map key. A code with no element is left out of the equip.
                CharacterElement element = config.ElementsDB.GetCharacterElementById(config.ItemConfig.GetDressIDByItemID(code));
                if (element != null) {
                    // Entries are appended in list order, so two codes of the same category both
                    // end up in equipMap.
                    equip.equipMap.Add(new IntStrME { key = (int)element.category, value = code });
                }
            }
            return equip;
        }
    }

    /// <summary>{"childCompetitionList": [{"name", "awardTime", "awards": [{"des", "awardItemList": [item]}]}]}.</summary>
    public class CompetitionConfig {
        public List<ChildCompetitionData> childCompetitionList = new List<ChildCompetitionData>();

        public class ChildCompetitionData {
            public string name;
            public string awardTime;
            public List<AwardsData> awards = new List<AwardsData>();
        }

        public CompetitionConfig(JSONNode node) {
            foreach (JSONNode n in node["childCompetitionList"]) {
                ChildCompetitionData c = new ChildCompetitionData();
                c.name = n["name"].Value;
                c.awardTime = n["awardTime"].Value;
                foreach (JSONNode a in n["awards"]) {
                    // Each award group is one place's title with its items, parsed like every
                    // other item list through ParseConfigItems.
                    c.awards.Add(new AwardsData { des = a["des"].Value, awardItemList = ParseConfigItems(a["awardItemList"]) });
                }
                childCompetitionList.Add(c);
            }
        }
    }
}
