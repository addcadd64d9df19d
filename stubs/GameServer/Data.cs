// The server stand-in's state, as read from data.json: the player, the others (friends, rankings) and the rooms.
using System.Collections.Generic;

namespace GameServer
{
    public class Data
    {
        public long player;
        public List<PlayerData> players = new List<PlayerData>();
        public List<RoomData> rooms = new List<RoomData>();
    }

    public class PlayerData
    {
        public long uid;
        public string name;
        public int sex, money, gold, wallet, vipLevel, rechargeNum, seasonScore, lastRoomId;
        public Dictionary<int, string> equips = new Dictionary<int, string>();
        public List<ItemData> items = new List<ItemData>();
        public List<long> friends = new List<long>();
        public List<long> applyFriends = new List<long>();
        public string clientSetting = "{}";
        public Dictionary<string, int> msgCounts = new Dictionary<string, int>();
        public List<QuestData> quests = new List<QuestData>();
        /// <summary>The player's value in each tournament ranking, by rank type (wins); none: not in it.</summary>
        public Dictionary<int, int> ranks = new Dictionary<int, int>();
    }

    public class ItemData
    {
        public string id, code;
        public int count;
        public long validityTime;
    }

    public class QuestData
    {
        public int id, state;
    }

    public class RoomData
    {
        public int roomId, moldType, capacity, process;
        public string password;
        public List<SeatData> seats = new List<SeatData>();
    }

    public class SeatData
    {
        public long uid;
        public int state;
    }
}
