// Stands in for the game's server: answers the client's requests from the state in data.json, sends its notices.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using ProtoBuf;
using protocol.v2;

namespace GameServer
{
    public class Server
    {
        // EnterRoomAnswer.state
        public const int EnterOk = 0;
        public const int EnterNotFound = 1;
        public const int EnterFull = 2;
        public const int EnterWrongCode = 3;
        public const int EnterMatching = 6;

        /// <summary>data.json beside the program (copied to every output that references it).</summary>
        public static string DefaultDataFile { get { return Path.Combine(AppContext.BaseDirectory, "data.json"); } }

        /// <summary>One line per event (the console prints them); null for silence.</summary>
        public Action<string> Log;
        public int Port { get; private set; }

        private class Session
        {
            public TcpClient client;
            public Stream stream;
            public bool loggedIn;
        }

        private static readonly ProtocolV2Serializer serializer = new ProtocolV2Serializer();
        private readonly object gate = new object();
        private readonly Data data;
        private readonly PlayerData player;
        private readonly HashSet<string> refreshTokens = new HashSet<string>();
        /// <summary>The tokens issued so far, one a line beside the data file, so they outlive a restart.</summary>
        private readonly string tokensFile;
        private readonly List<Session> sessions = new List<Session>();
        /// <summary>The game's store (storeConfig of the config bundle that the settings name), by code.</summary>
        private readonly Dictionary<string, StoreEntry> store = new Dictionary<string, StoreEntry>();
        private int nextItemId;
        /// <summary>The rankings handed out, by list id: the players in order as they stood at upTime.</summary>
        private readonly Dictionary<string, (long upTime, List<PlayerData> players)> rankLists = new Dictionary<string, (long, List<PlayerData>)>();
        const int RankPageSize = 20;
        const int RankDan = 1;
        private TcpListener listener;

        public Server(string dataFile)
        {
            data = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile), new JsonSerializerOptions { IncludeFields = true });
            player = Other(data.player);
            foreach (StoreEntry entry in StoreEntry.Load())
                store[entry.code] = entry;
            tokensFile = dataFile + ".tokens";
            if (File.Exists(tokensFile))
                refreshTokens.UnionWith(File.ReadAllLines(tokensFile));
        }

        /// <summary>Listens on 127.0.0.1:port (0 = a free port, see Port).</summary>
        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            lock (gate)
            {
                foreach (Session s in sessions)
                    s.client.Close();
                sessions.Clear();
            }
        }

        // Console notices: each goes to every logged-in client.

        public void Invite(long fromUid, int roomId, string code)
        {
            Notify(new InviteFriendToRoomNotify { fromUid = fromUid, roomId = roomId, inviteCode = code });
        }

        public void SetDanScore(int score)
        {
            lock (gate) player.seasonScore = score;
            Notify(new PlayerModifyAttribAnswer { type = AttribType.seasonScore, value = score });
        }

        public void UpdateConfig(string version)
        {
            Notify(new UpdateConfigNotify { version = version });
        }

        public void SetMsgCount(MsgType type, int count)
        {
            lock (gate) player.msgCounts[type.ToString()] = count;
            Notify(new NewMsgTypeCountNotify { type = type, count = count });
        }

        /// <summary>Another player (by uid from the data) asks to be the player's friend.</summary>
        public bool ApplyFriend(long uid)
        {
            PlayerData other;
            lock (gate)
            {
                other = Other(uid);
                if (other == null || other == player || player.applyFriends.Contains(uid) || player.friends.Contains(uid))
                    return false;
                player.applyFriends.Add(uid);
            }
            Notify(new NewApplyFreindInfoNotify { info = ApplyInfo(other) });
            return true;
        }

        /// <summary>Another player (by uid from the data) says text in the room.</summary>
        public bool RoomMessage(long uid, string text)
        {
            PlayerData other;
            lock (gate) other = Other(uid);
            if (other == null)
                return false;
            Notify(new PlayerSendMessageNotify { uid = uid, name = other.name, msg = text });
            return true;
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var s = new Session { client = listener.AcceptTcpClient() };
                    s.client.NoDelay = true;
                    s.stream = s.client.GetStream();
                    lock (gate) sessions.Add(s);
                    new Thread(() => Serve(s)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        private void Serve(Session s)
        {
            try
            {
                object msg;
                while ((msg = serializer.DeserializeWithLengthPrefix(s.stream, null, null, PrefixStyle.Base128, 0, ProtocolV2Serializer.TypeOf)) != null)
                {
                    object answer;
                    lock (gate) answer = Handle(s, msg);
                    if (answer != null)
                    {
                        Write("> " + answer.GetType().Name);
                        Send(s, answer);
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (ArgumentException) { } // the stream was closed
            lock (gate) sessions.Remove(s);
            s.client.Close();
            Write("client left");
        }

        private object Handle(Session s, object msg)
        {
            Write("< " + msg.GetType().Name);
            if (msg is LoginRequest login)
                return Login(s, login);
            if (!s.loggedIn)
                return null;
            switch (msg)
            {
                case WorldLogoutRequest _:
                    s.loggedIn = false;
                    return new WorldLogoutNotify();
                case ClientSettingSaveRequest save:
                    player.clientSetting = save.setting;
                    return new ClientSettingSaveAnswer();
                case GetLastRoomRequest _:
                    RoomData last = data.rooms.Find(r => r.roomId == player.lastRoomId);
                    return new GetLastRoomAnswer { room = last == null ? null : RoomProto(last).baseInfo };
                case EnterRoomRequest enter:
                    return Entered(s, EnterRoom(enter));
                case PlayerBuyItemRequest buy:
                    return Buy(s, buy);
                case PlayerChangeEquipRequest change:
                    player.equips.Clear();
                    foreach (IntStrME e in change.equip.equipMap)
                        player.equips[e.key] = e.value;
                    Notify(new PlayerChangeEquipNotify { equip = Equips(player) });
                    return new PlayerChangeEquipAnswer { isSuccess = true, equip = Equips(player) };
                case PlayerRecycleSingleItemRequest single:
                    ItemData one = player.items.Find(i => i.id == single.id);
                    if (one != null && Recycle(one))
                        SendBalances(s);
                    return new PlayerRecycleSingleItemAnswer();
                case PlayerRecycleItemRequest _:
                    bool paid = false;
                    foreach (ItemData item in player.items)
                        paid |= Recycle(item);
                    if (paid)
                        SendBalances(s);
                    return new PlayerRecycleItemAnswer { state = paid ? RecycleType.ok : RecycleType.None };
                case RoomRecommendRequest _:
                    RoomData most = null;
                    foreach (RoomData r in data.rooms)
                        if (Open(r) && (most == null || r.seats.Count > most.seats.Count))
                            most = r;
                    return new RoomRecommendAnswer { moldType = most == null ? 0 : most.moldType };
                case QuikEnterRoomRequest quick:
                    return Entered(s, QuickEnter(quick));
                case GetRankByPageRequest rank:
                    return RankPage(rank);
                case PlayerWithdrawDepositRequst withdraw:
                    // Refused (the wallet stays) past the wallet's balance.
                    if (withdraw.money > 0 && withdraw.money <= player.wallet)
                    {
                        player.wallet -= withdraw.money;
                        Notify(new PlayerModifyAttribAnswer { type = AttribType.wallet, value = player.wallet });
                    }
                    return new PlayerWithdrawDepositAnswer();
                case PlayerGetCompetitionAwardRequst claim:
                    // Only a quest that can be finished is claimed (becomes finished).
                    QuestData quest = player.quests.Find(q => q.id == claim.taskId);
                    if (quest != null && quest.state == 1)
                    {
                        quest.state = 2;
                        Write("prize of quest " + quest.id + " to " + claim.name + " " + claim.phone + " " + claim.address);
                    }
                    return new PlayerGetCompetitionAwardAnswer { taskId = claim.taskId, state = quest == null ? 0 : quest.state };
                case PlayerPersonalDetailsRequst details:
                    return new PlayerPersonalDetailsAnswer { uid = details.uid, name = Other(details.uid)?.name };
                case PlayerSendAllServerMsgRequest trumpet:
                    // Each message to the whole server uses up one horn.
                    ItemData horn = player.items.Find(i => i.code == "horn" && i.count > 0);
                    if (horn == null || string.IsNullOrEmpty(trumpet.msg))
                        return new PlayerSendAllServerMsgAnswer { isSuccess = false };
                    if (--horn.count == 0)
                        player.items.Remove(horn);
                    SendBalances(s);
                    Notify(new PlayerSendAllServerMsgNotify { uid = player.uid, name = player.name, msg = trumpet.msg });
                    return new PlayerSendAllServerMsgAnswer { isSuccess = true };
            }
            return null;
        }

        /// <summary>
        /// Takes the prices that the request names off the balances (refused when either is short),
        /// then adds the items: a gold pack's gift to the balances; else a day count from now (0:
        /// permanent), a limited item already owned being renewed from its end, a permanent one
        /// counted again.
        /// </summary>
        private PlayerBuyItemAnswer Buy(Session s, PlayerBuyItemRequest request)
        {
            if (request.money < 0 || request.gold < 0 || player.money < request.money || player.gold < request.gold)
                return new PlayerBuyItemAnswer { isSuccess = false };
            player.money -= request.money;
            player.gold -= request.gold;
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            foreach (OriginalItemInfo bought in request.items)
            {
                StoreEntry entry;
                if (store.TryGetValue(bought.code, out entry) && entry.storeType == StoreEntry.GoldType)
                {
                    foreach (StoreEntry.Gift gift in entry.giveItem)
                        player.gold += gift.code == "gold" ? gift.count * bought.count : 0;
                    continue;
                }
                long days = bought.day * 86400000L;
                ItemData item = player.items.Find(i => i.code == bought.code);
                if (item == null)
                    player.items.Add(new ItemData { id = "b" + ++nextItemId, code = bought.code, count = bought.count, validityTime = days == 0 ? 0 : now + days });
                else if (item.validityTime == 0)
                    item.count += bought.count;
                else
                    item.validityTime = days == 0 ? 0 : Math.Max(now, item.validityTime) + days;
            }
            SendBalances(s);
            return new PlayerBuyItemAnswer { isSuccess = true };
        }

        /// <summary>Pays recycleMul of the item's last price for each copy beyond the first, in its currency.</summary>
        private bool Recycle(ItemData item)
        {
            StoreEntry entry;
            if (item.count <= 1 || !store.TryGetValue(item.code, out entry) || entry.dayPriceList.Count == 0)
                return false;
            int pay = (int)(entry.dayPriceList[entry.dayPriceList.Count - 1].price * entry.recycleMul) * (item.count - 1);
            if (entry.moneyType == StoreEntry.Gem)
                player.money += pay;
            else if (entry.moneyType == StoreEntry.Coin)
                player.gold += pay;
            else
                return false;
            item.count = 1;
            return true;
        }

        /// <summary>The money, gold and item notices, sent before the answer that caused them.</summary>
        private void SendBalances(Session s)
        {
            Send(s, new PlayerModifyAttribAnswer { type = AttribType.money, value = player.money });
            Send(s, new PlayerModifyAttribAnswer { type = AttribType.gold, value = player.gold });
            Send(s, new UpdateRepositoryNotify { items = Items(player) });
        }

        /// <summary>para is "code=WECHATCODE&amp;refreshToken=TOKEN": a code, or a token that this server issued.</summary>
        private LoginAnswer Login(Session s, LoginRequest request)
        {
            string code = "", token = "";
            foreach (string pair in (request.para ?? "").Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq < 0) continue;
                string key = pair.Substring(0, eq), value = pair.Substring(eq + 1);
                if (key == "code") code = value;
                else if (key == "refreshToken") token = value;
            }
            if (code == "" && !refreshTokens.Contains(token))
            {
                s.loggedIn = false;
                Write("login refused");
                return new LoginAnswer { isSuccess = false };
            }
            s.loggedIn = true;
            string newToken = Guid.NewGuid().ToString("N");
            refreshTokens.Add(newToken);
            File.AppendAllText(tokensFile, newToken + "\n");
            Write("login by " + (code != "" ? "code" : "refresh token"));
            return new LoginAnswer { isSuccess = true, refreshToken = newToken, worldInfo = WorldInfo() };
        }

        private EnterRoomAnswer EnterRoom(EnterRoomRequest request)
        {
            RoomData room = data.rooms.Find(r => r.roomId == request.roomId);
            if (room == null)
                return new EnterRoomAnswer { state = EnterNotFound };
            if (!string.IsNullOrEmpty(room.password) && room.password != request.inviteCode)
                return new EnterRoomAnswer { state = EnterWrongCode };
            if (!room.seats.Exists(seat => seat.uid == player.uid))
            {
                if (room.seats.Count >= room.capacity)
                    return new EnterRoomAnswer { state = EnterFull };
                foreach (RoomData r in data.rooms)
                    r.seats.RemoveAll(seat => seat.uid == player.uid);
                room.seats.Add(new SeatData { uid = player.uid });
            }
            player.lastRoomId = room.roomId;
            return new EnterRoomAnswer { state = EnterOk, room = RoomProto(room) };
        }

        /// <summary>Recommended and matched: not started, no password, a seat free.</summary>
        private static bool Open(RoomData room)
        {
            return room.process == 0 && string.IsNullOrEmpty(room.password) && room.seats.Count < room.capacity;
        }

        /// <summary>
        /// Matching joins an open room of the kind, or keeps the player waiting (state 6) while none is;
        /// not matching makes a new room of the kind.
        /// </summary>
        private EnterRoomAnswer QuickEnter(QuikEnterRoomRequest request)
        {
            RoomData room = data.rooms.Find(r => r.moldType == (int)request.moldType && Open(r));
            if (!request.isMatch)
            {
                int[] capacity = { 0, 6, 9, 12, 12 };
                room = new RoomData { roomId = data.rooms.Max(r => r.roomId) + 1, moldType = (int)request.moldType, capacity = capacity[(int)request.moldType] };
                data.rooms.Add(room);
            }
            else if (room == null)
                return new EnterRoomAnswer { state = EnterMatching };
            return EnterRoom(new EnterRoomRequest { roomId = room.roomId });
        }

        /// <summary>The room's system message greets the player after an entry.</summary>
        private object Entered(Session s, EnterRoomAnswer answer)
        {
            if (answer.state != EnterOk)
                return answer;
            foreach (object msg in new object[] { answer, new SystemMsgNotify { msg = "欢迎" + player.name + "进入房间" + answer.room.baseInfo.roomId } })
            {
                Write("> " + msg.GetType().Name);
                Send(s, msg);
            }
            return null;
        }

        /// <summary>
        /// A page of twenty of a ranking: the dan ranking orders every player by season score, a tournament's
        /// (its rank type) the players in it by their value there. Page 1 without a known id ranks anew under
        /// a new list id; later pages come from the list that the id names.
        /// </summary>
        private GetRankByPageAnswer RankPage(GetRankByPageRequest request)
        {
            Func<PlayerData, int> value = p => request.type == RankDan ? p.seasonScore : p.ranks.GetValueOrDefault(request.type);
            string id = request.id ?? "";
            if (!rankLists.ContainsKey(id))
            {
                id = (rankLists.Count + 1).ToString();
                List<PlayerData> ranked = data.players.FindAll(p => request.type == RankDan || p.ranks.ContainsKey(request.type));
                ranked.Sort((a, b) => value(b).CompareTo(value(a)));
                rankLists[id] = (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ranked);
            }
            var list = rankLists[id];
            Write("rank list " + id + " page " + request.page);
            var answer = new GetRankByPageAnswer
            {
                id = id, type = request.type, page = request.page, upTime = list.upTime, maxSize = list.players.Count,
                self = new SelfRankInfo { selfRank = list.players.IndexOf(player) + 1, rankingVal = value(player) },
            };
            foreach (PlayerData p in list.players.Skip((request.page - 1) * RankPageSize).Take(RankPageSize))
                answer.players.Add(new RemotePlayerInfo { uid = p.uid, name = p.name, equips = Equips(p), vipLevel = p.vipLevel, rankingVal = value(p) });
            return answer;
        }

        private WorldInfoProto WorldInfo()
        {
            var info = new WorldInfoProto
            {
                player = new LocalPlayerInfo
                {
                    uid = player.uid, name = player.name, sex = player.sex, equips = Equips(player),
                    money = player.money, gold = player.gold, wallet = player.wallet, vipLevel = player.vipLevel,
                    rechargeNum = player.rechargeNum, seasonScore = player.seasonScore, lastRoomId = player.lastRoomId,
                },
                clientSetting = player.clientSetting,
                serverTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            };
            info.items = Items(player);
            foreach (long uid in player.friends)
            {
                PlayerData f = Other(uid);
                info.friends.Add(new FriendInfo { uid = f.uid, name = f.name, equips = Equips(f), vipLevel = f.vipLevel, seasonScore = f.seasonScore });
            }
            foreach (long uid in player.applyFriends)
                info.applyFriends.Add(ApplyInfo(Other(uid)));
            foreach (var pair in player.msgCounts)
                info.msgCounts.Add(new NewMsgTypeCountNotify { type = Enum.Parse<MsgType>(pair.Key), count = pair.Value });
            foreach (QuestData q in player.quests)
                info.quests.Add(new IntIntME { key = q.id, value = q.state });
            return info;
        }

        private static List<RealItemInfo> Items(PlayerData p)
        {
            return p.items.ConvertAll(item => new RealItemInfo { id = item.id, code = item.code, count = item.count, validityTime = item.validityTime });
        }

        private PlayerData Other(long uid)
        {
            return data.players.Find(p => p.uid == uid);
        }

        private static ApplyFriendInfo ApplyInfo(PlayerData p)
        {
            return new ApplyFriendInfo { uid = p.uid, name = p.name, equips = Equips(p), vipLevel = p.vipLevel, seasonScore = p.seasonScore };
        }

        private static EquipInfo Equips(PlayerData p)
        {
            var equips = new EquipInfo();
            foreach (var pair in p.equips)
                equips.equipMap.Add(new IntStrME { key = pair.Key, value = pair.Value });
            return equips;
        }

        /// <summary>Seats are uid/state pairs (state 1: dead in the running match).</summary>
        private static RoomInfo RoomProto(RoomData room)
        {
            var info = new BaseRoomInfo { roomId = room.roomId, process = room.process };
            foreach (SeatData seat in room.seats)
                info.sit.Add(new IntIntME { key = (int)seat.uid, value = seat.state });
            return new RoomInfo { baseInfo = info };
        }

        private void Notify(object msg)
        {
            List<Session> targets;
            lock (gate) targets = sessions.FindAll(s => s.loggedIn);
            Write("> " + msg.GetType().Name + " to " + targets.Count + " logged-in client(s)");
            foreach (Session s in targets)
                Send(s, msg);
        }

        private void Send(Session s, object msg)
        {
            try
            {
                lock (s)
                    serializer.SerializeWithLengthPrefix(s.stream, msg, msg.GetType(), PrefixStyle.Base128, ProtocolV2Serializer.KeyOf(msg.GetType()));
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (ArgumentException) { } // the stream was closed (Stop)
        }

        private void Write(string line)
        {
            Action<string> log = Log;
            if (log != null) log(line);
        }
    }
}
