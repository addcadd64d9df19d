/*
 * Keeps one TCP connection to the game server and turns its traffic into events on the main
 * thread. Requests go through Send, which connects on demand and writes the message
 * length-prefixed. A background reader decodes replies into a locked queue shared with the main
 * thread. Update drains that queue, and Dispatch updates DataPool before raising the matching
 * event. A lost connection, whether the reader noticed it or a send failed, is queued as a Lost
 * marker, so Close and the alert also happen on the main thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using ProtoBuf;
using protocol.v2;
using UnityEngine;

/// <summary>
/// The one connection to the game server (GameConfig.ServerHost/ServerPort). Each message travels in
/// protobuf-net's Base128 length-prefixed form with its serializer key as the field number. A reading
/// thread queues what arrives; Update (called by GameManager each frame) updates DataPool, then fires
/// the message's event, on the main thread.
/// </summary>
public static class GameBackend
{
    /// <summary>
    /// Raised with true and the world info on a successful login. It is raised with false and null
    /// when the answer fails, or when the connection drops while a login is pending.
    /// </summary>
    public static event Action<bool, WorldInfoProto> loginEvent;
    public static event Action logoutWorldEvent;
    public static event Action<InviteFriendToRoomNotify> inviteFriendToRoomNotifyEvent;
    /// <summary>The season score before the change, -1 when the player had none (0).</summary>
    public static event Action<int> updateDanScoreEvent;
    public static event Action<GetLastRoomAnswer> getLastRoomAnswerEvent;
    public static event Action updateConfigNotifyEvent;
    public static event Action<NewMsgTypeCountNotify> newMsgTypeCountNotifyEvent;
    public static event Action updateApplyFriendList;
    public static event Action<EnterRoomAnswer> enterRoomAnswerEvent;
    public static event Action<PlayerBuyItemAnswer> playerBuyItemAnswerEvent;
    public static event Action<PlayerChangeEquipNotify> playerChangeEquipNotifyEvent;
    public static event Action<PlayerChangeEquipAnswer> playerChangeEquipAnswerEvent;
    public static event Action updateMoneyEvent;
    public static event Action updateRechargeEvent;
    public static event Action<List<Item>> itemListUpdateEvent;
    public static event Action<PlayerRecycleItemAnswer> playerRecycleItemAnswerEvent;
    public static event Action<PlayerRecycleSingleItemAnswer> playerRecycleSingleItemAnswerEvent;
    public static event Action<RoomRecommendAnswer> roomRecommendAnswerEvent;
    public static event Action<GetRankByPageAnswer> getRankByPageAnswerEvent;
    public static event Action<PlayerWithdrawDepositAnswer> playerWithdrawDepositAnswerEvent;
    public static event Action<PlayerGetCompetitionAwardAnswer> playerGetCompetitionAwardAnswerEvent;
    public static event Action<PlayerPersonalDetailsAnswer> playerPersonalDetailsAnswerEvent;
    public static event Action<PlayerSendAllServerMsgAnswer> playerSendAllServerMsgAnswerEvent;

    /// <summary>Queued by the reader when its connection ends.</summary>
    private class Lost
    {
        /// <summary>
        /// Holds the stream of the reader that ended, or the current stream when a send fails;
        /// Dispatch compares it with the live stream.
        /// </summary>
        public Stream stream;
    }

    /// <summary>
    /// Its TypeOf turns a field number into a message type when reading, and KeyOf does the reverse
    /// when writing; reader and sender share this one instance.
    /// </summary>
    private static readonly ProtocolV2Serializer serializer = new ProtocolV2Serializer();
    /// <summary>
    /// Filled by the reader thread and by Send, emptied by Update and Close; every access takes its
    /// lock.
    /// </summary>
    private static readonly Queue<object> received = new Queue<object>();
    private static TcpClient client;
    private static Stream stream;
    /// <summary>
    /// Set by RequestLogin and cleared by a login answer or by Close, so a drop in mid-login can
    /// still report failure to loginEvent.
    /// </summary>
    private static bool loginPending;

    /// <summary>
    /// A dropped socket still counts as connected until Dispatch handles its Lost marker and calls
    /// Close.
    /// </summary>
    public static bool IsConnected { get { return client != null; } }

    public static void Connect()
    {
        // A new connection is made only after Close has cleared client, so every Send after the
        // first reuses the socket.
        if (client != null)
        {
            return;
        }
        TcpClient c = new TcpClient();
        // NoDelay turns off Nagle batching, so small requests go out at once.
        c.NoDelay = true;
        // Connect blocks the calling thread; if it throws, client stays null and the next Send
        // tries again.
        c.Connect(GameConfig.ServerHost, GameConfig.ServerPort);
        client = c;
        stream = c.GetStream();
        // The reader keeps its own reference to the stream. After Close or a reconnect it still
        // reports the stream it was reading, which lets Dispatch tell a stale end from a live one.
        Stream s = stream;
        // A background thread does not keep the process alive on exit.
        new Thread(() => Read(s)) { IsBackground = true }.Start();
    }

    /// <summary>Drops the connection and whatever it had queued; the next request connects anew.</summary>
    public static void Close()
    {
        // The fields are cleared before the socket closes. The old reader's Lost marker then no
        // longer matches stream and is ignored.
        TcpClient c = client;
        client = null;
        stream = null;
        loginPending = false;
        lock (received)
        {
            // Messages from the dropped connection are discarded, so no stale answer is dispatched
            // after it.
            received.Clear();
        }
        if (c != null)
        {
            c.Close();
        }
    }

    private static void Read(Stream s)
    {
        try
        {
            object msg;
            // protobuf-net returns null once the stream ends cleanly between messages, which ends
            // the loop; TypeOf picks each message's type from its field number.
            while ((msg = serializer.DeserializeWithLengthPrefix(s, null, null, PrefixStyle.Base128, 0, ProtocolV2Serializer.TypeOf)) != null)
            {
                lock (received)
                {
                    received.Enqueue(msg);
                }
            }
        }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
        catch (ArgumentException) { } // the stream was closed
        // Leaving through a clean end of stream or one of the three caught exceptions queues one
        // Lost marker.
        lock (received)
        {
            received.Enqueue(new Lost { stream = s });
        }
    }

    private static void Send(object msg)
    {
        try
        {
            Connect();
            // Each message is written as a Base128 length prefix and its body, tagged with the
            // type's key from KeyOf, which is the form Read decodes.
            serializer.SerializeWithLengthPrefix(stream, msg, msg.GetType(), PrefixStyle.Base128, ProtocolV2Serializer.KeyOf(msg.GetType()));
        }
        catch (Exception e)
        {
            // Only network failures become a Lost marker; any other exception, such as a
            // serialization error, reaches the caller.
            if (!(e is SocketException || e is IOException || e is ObjectDisposedException))
            {
                throw;
            }
            lock (received)
            {
                // When Connect itself threw, stream is still null, so the marker carries null.
                received.Enqueue(new Lost { stream = stream });
            }
        }
    }

    #region requests

    public static void RequestLogin(string para, string ext, string channel)
    {
        // Set before sending, so a failure inside Send, which only queues a Lost marker, still
        // ends the login with loginEvent(false, null).
        loginPending = true;
        Send(new LoginRequest { para = para, ext = ext, channel = channel });
    }

    public static void RequestLogoutWorld()
    {
        Send(new WorldLogoutRequest());
    }

    public static void RequestSaveClientSettings(string settingJson)
    {
        Send(new ClientSettingSaveRequest { setting = settingJson });
    }

    /// <summary>
    /// inviteCode stays null for rooms entered without one; the answer arrives through
    /// enterRoomAnswerEvent.
    /// </summary>
    public static void EnterRoomRequest(int roomId, string inviteCode = null)
    {
        Send(new EnterRoomRequest { roomId = roomId, inviteCode = inviteCode });
    }

    public static void GetLastRoomRequest()
    {
        Send(new GetLastRoomRequest());
    }

    /// <summary>money and gold: what the items cost in each, taken off the player's balances.</summary>
    public static void PlayerBuyItemRequest(List<OriginalItemInfo> items, int money, int gold)
    {
        Send(new PlayerBuyItemRequest { items = items, money = money, gold = gold });
    }

    public static void PlayerChangeEquipRequest(EquipInfo equip)
    {
        Send(new PlayerChangeEquipRequest { equip = equip });
    }

    public static void PlayerRecycleItemRequest()
    {
        Send(new PlayerRecycleItemRequest());
    }

    public static void PlayerRecycleSingleItemRequest(string id)
    {
        Send(new PlayerRecycleSingleItemRequest { id = id });
    }

    public static void RoomRecommendRequest()
    {
        Send(new RoomRecommendRequest());
    }

    /// <summary>isMatch: wait for a room of that kind to match (state 6 meanwhile); false: create one.</summary>
    public static void QuikEnterRoomRequest(MoldType moldType, bool isMatch)
    {
        Send(new QuikEnterRoomRequest { moldType = moldType, isMatch = isMatch });
    }

    /// <summary>id: empty for a fresh list, else the id that its first page came with.</summary>
    public static void GetRankByPageRequest(string id, int type, int page)
    {
        Send(new GetRankByPageRequest { id = id, type = type, page = page });
    }

    /// <summary>money in cents, to the Alipay account of that real name.</summary>
    public static void PlayerWithdrawDepositRequst(int money, string name, string account)
    {
        Send(new PlayerWithdrawDepositRequst { money = money, name = name, account = account });
    }

    /// <summary>Claims the prize of an exchange quest, sent to that receiver.</summary>
    public static void PlayerGetCompetitionAwardRequst(int taskId, int type, string name, string phone, string address)
    {
        Send(new PlayerGetCompetitionAwardRequst { taskId = taskId, type = type, name = name, phone = phone, address = address });
    }

    public static void PlayerPersonalDetailsRequst(long uid)
    {
        Send(new PlayerPersonalDetailsRequst { uid = uid });
    }

    /// <summary>A message to the whole server; it costs a horn.</summary>
    public static void PlayerSendAllServerMsgRequest(string msg)
    {
        Send(new PlayerSendAllServerMsgRequest { msg = msg });
    }

    #endregion

    /// <summary>Dispatches everything received so far.</summary>
    public static void Update()
    {
        // Each pass takes one message under the lock and dispatches it outside the lock. Handlers
        // can therefore send or close, and a Lost queued during a handler is handled in this same
        // call.
        while (true)
        {
            object msg;
            lock (received)
            {
                if (received.Count == 0)
                {
                    // Returns once the queue is empty, including right after a Close inside
                    // Dispatch has cleared it.
                    return;
                }
                msg = received.Dequeue();
            }
            Dispatch(msg);
        }
    }

    private static void Dispatch(object msg)
    {
        // Each branch writes DataPool before raising its event, so handlers read the updated
        // state; a message type with no branch here is dropped.
        DataPool pool = DataPool.Instance;
        if (msg is Lost)
        {
            // A failed connect (no stream) or the current connection's end counts; one closed on
            // purpose is forgotten.
            Stream lost = ((Lost)msg).stream;
            // Example: after Close and a reconnect, the old reader's marker carries the old
            // stream, which differs from the new one, so it is skipped.
            if (lost != null && lost != stream)
            {
                return;
            }
            // Read before Close, because Close clears loginPending.
            bool wasLoggingIn = loginPending;
            Close();
            MessageBox.Alert(L10N.Localize("网络连接断开"));
            if (wasLoggingIn && loginEvent != null)
            {
                loginEvent(false, null);
            }
        }
        else if (msg is LoginAnswer)
        {
            LoginAnswer answer = (LoginAnswer)msg;
            loginPending = false;
            // A successful answer that lacks world info takes the failure path and clears the
            // stored token as well.
            if (answer.isSuccess && answer.worldInfo != null)
            {
                // A null refresh token is stored as an empty string.
                PlayerPrefs.SetString(WeChatPlatform.refreshTokenKey, answer.refreshToken ?? string.Empty);
                pool.SetWorldInfo(answer.worldInfo);
                if (loginEvent != null) loginEvent(true, answer.worldInfo);
            }
            else
            {
                // The stored token was refused: the next login asks WeChat again.
                PlayerPrefs.SetString(WeChatPlatform.refreshTokenKey, string.Empty);
                MessageBox.Alert(L10N.Localize("登录失败"));
                if (loginEvent != null) loginEvent(false, null);
            }
        }
        else if (msg is WorldLogoutNotify)
        {
            // This only raises the event; the connection stays open, since Close is not called
            // here.
            if (logoutWorldEvent != null) logoutWorldEvent();
        }
        else if (msg is InviteFriendToRoomNotify)
        {
            if (inviteFriendToRoomNotifyEvent != null) inviteFriendToRoomNotifyEvent((InviteFriendToRoomNotify)msg);
        }
        else if (msg is PlayerModifyAttribAnswer)
        {
            PlayerModifyAttribAnswer attrib = (PlayerModifyAttribAnswer)msg;
            if (attrib.type == AttribType.seasonScore)
            {
                // Example: a score going from 0 to 120 raises the event with -1, and from 120 to
                // 150 with 120.
                int last = pool.localPlayer.seasonScore == 0 ? -1 : pool.localPlayer.seasonScore;
                pool.localPlayer.seasonScore = attrib.value;
                if (updateDanScoreEvent != null) updateDanScoreEvent(last);
            }
            else if (attrib.type == AttribType.money || attrib.type == AttribType.gold)
            {
                // Money and gold share updateMoneyEvent, which carries no value, so listeners read
                // the new balance from DataPool.
                if (attrib.type == AttribType.money) pool.localPlayer.money = attrib.value;
                else pool.localPlayer.gold = attrib.value;
                if (updateMoneyEvent != null) updateMoneyEvent();
            }
            else if (attrib.type == AttribType.rechargeNum || attrib.type == AttribType.vipLevel)
            {
                // Recharge total and VIP level likewise share updateRechargeEvent.
                if (attrib.type == AttribType.rechargeNum) pool.localPlayer.rechargeNum = attrib.value;
                else pool.localPlayer.vipLevel = attrib.value;
                if (updateRechargeEvent != null) updateRechargeEvent();
            }
            else if (attrib.type == AttribType.wallet)
            {
                // The wallet changes in DataPool without raising any event.
                pool.localPlayer.wallet = attrib.value;
            }
        }
        else if (msg is GetLastRoomAnswer)
        {
            if (getLastRoomAnswerEvent != null) getLastRoomAnswerEvent((GetLastRoomAnswer)msg);
        }
        else if (msg is UpdateConfigNotify)
        {
            // The flag is set even when nothing is subscribed to the event.
            GameManager.Instance.StaticVarManager.isNeedUpdateConfig = true;
            if (updateConfigNotifyEvent != null) updateConfigNotifyEvent();
        }
        else if (msg is NewMsgTypeCountNotify)
        {
            NewMsgTypeCountNotify notify = (NewMsgTypeCountNotify)msg;
            // The dictionary is keyed by type, so a newer count replaces the older one of the same
            // type.
            pool.newMsgTypeCountNotifyDic[notify.type] = notify;
            if (newMsgTypeCountNotifyEvent != null) newMsgTypeCountNotifyEvent(notify);
        }
        else if (msg is NewApplyFreindInfoNotify)
        {
            pool.AddApplyFriend(((NewApplyFreindInfoNotify)msg).info);
            if (updateApplyFriendList != null) updateApplyFriendList();
        }
        else if (msg is EnterRoomAnswer)
        {
            EnterRoomAnswer answer = (EnterRoomAnswer)msg;
            if (answer.room != null && answer.room.baseInfo != null)
            {
                pool.localPlayer.lastRoomId = answer.room.baseInfo.roomId;
                // A room's chat starts with the room.
                ChatMode.roomChatInfoList.Clear();
            }
            // Raised for every answer, including failures without a room, so listeners decide by
            // its state.
            if (enterRoomAnswerEvent != null) enterRoomAnswerEvent(answer);
        }
        else if (msg is UpdateRepositoryNotify)
        {
            pool.SetItems(((UpdateRepositoryNotify)msg).items);
            // Listeners get the pool's list after SetItems, not the message's own items.
            if (itemListUpdateEvent != null) itemListUpdateEvent(pool.myItems);
        }
        else if (msg is PlayerBuyItemAnswer)
        {
            if (playerBuyItemAnswerEvent != null) playerBuyItemAnswerEvent((PlayerBuyItemAnswer)msg);
        }
        else if (msg is PlayerChangeEquipNotify)
        {
            pool.localPlayer.equips = ((PlayerChangeEquipNotify)msg).equip;
            if (playerChangeEquipNotifyEvent != null) playerChangeEquipNotifyEvent((PlayerChangeEquipNotify)msg);
        }
        else if (msg is PlayerChangeEquipAnswer)
        {
            if (playerChangeEquipAnswerEvent != null) playerChangeEquipAnswerEvent((PlayerChangeEquipAnswer)msg);
        }
        else if (msg is PlayerRecycleItemAnswer)
        {
            if (playerRecycleItemAnswerEvent != null) playerRecycleItemAnswerEvent((PlayerRecycleItemAnswer)msg);
        }
        else if (msg is PlayerRecycleSingleItemAnswer)
        {
            if (playerRecycleSingleItemAnswerEvent != null) playerRecycleSingleItemAnswerEvent((PlayerRecycleSingleItemAnswer)msg);
        }
        else if (msg is RoomRecommendAnswer)
        {
            if (roomRecommendAnswerEvent != null) roomRecommendAnswerEvent((RoomRecommendAnswer)msg);
        }
        else if (msg is PlayerSendMessageNotify)
        {
            PlayerSendMessageNotify chat = (PlayerSendMessageNotify)msg;
            // chatExpand = { ... } sets members on the instance that ChatInformation already holds
            // instead of creating a new one. isSelf comes from the sender's uid.
            ChatMode.AddChatInfo(new ChatInformation { messageBody = chat.msg, isSelf = pool.IsSelf(chat.uid), chatExpand = { chatChannel = ChatChannel.Room, Name = chat.name } });
        }
        else if (msg is SystemMsgNotify)
        {
            // System messages carry no sender name and leave isSelf at its default.
            ChatMode.AddChatInfo(new ChatInformation { messageBody = ((SystemMsgNotify)msg).msg, chatExpand = { chatChannel = ChatChannel.System } });
        }
        else if (msg is GetRankByPageAnswer)
        {
            GetRankByPageAnswer answer = (GetRankByPageAnswer)msg;
            if (answer.self != null)
            {
                // Stored per rank type, and only when the answer includes the player's own entry;
                // otherwise the previous value stays.
                pool.selfRankingVal[answer.type] = answer.self.rankingVal;
            }
            if (getRankByPageAnswerEvent != null) getRankByPageAnswerEvent(answer);
        }
        else if (msg is PlayerWithdrawDepositAnswer)
        {
            if (playerWithdrawDepositAnswerEvent != null) playerWithdrawDepositAnswerEvent((PlayerWithdrawDepositAnswer)msg);
        }
        else if (msg is PlayerGetCompetitionAwardAnswer)
        {
            PlayerGetCompetitionAwardAnswer answer = (PlayerGetCompetitionAwardAnswer)msg;
            // Only a quest among CanShowQuests is updated, and the state number is cast straight
            // into Quest.State. The event fires whether or not a quest matched.
            Quest quest = pool.QuestMgr.CanShowQuests.Find(q => q.id == answer.taskId);
            if (quest != null)
            {
                quest.state = (Quest.State)answer.state;
            }
            if (playerGetCompetitionAwardAnswerEvent != null) playerGetCompetitionAwardAnswerEvent(answer);
        }
        else if (msg is PlayerPersonalDetailsAnswer)
        {
            if (playerPersonalDetailsAnswerEvent != null) playerPersonalDetailsAnswerEvent((PlayerPersonalDetailsAnswer)msg);
        }
        else if (msg is PlayerSendAllServerMsgNotify)
        {
            PlayerSendAllServerMsgNotify trumpet = (PlayerSendAllServerMsgNotify)msg;
            // World horn messages go to the trumpet channel and are marked as the player's own by
            // uid, as room chat is.
            ChatMode.AddChatInfo(new ChatInformation { messageBody = trumpet.msg, isSelf = pool.IsSelf(trumpet.uid), chatExpand = { chatChannel = ChatChannel.WorldTrumpet, Name = trumpet.name } });
        }
        else if (msg is PlayerSendAllServerMsgAnswer)
        {
            if (playerSendAllServerMsgAnswerEvent != null) playerSendAllServerMsgAnswerEvent((PlayerSendAllServerMsgAnswer)msg);
        }
    }
}
