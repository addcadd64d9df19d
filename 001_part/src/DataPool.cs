using System;
using System.Collections.Generic;
using System.Diagnostics;
using SimpleJSON;
using protocol.v2;

/// <summary>
/// The logged-in player's state, filled from the login answer and kept current by GameBackend's
/// notices before their events fire.
/// </summary>
public class DataPool
{
    private static DataPool instance;
    public static DataPool Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DataPool();
            }
            return instance;
        }
    }

    public LocalPlayerInfo localPlayer = new LocalPlayerInfo { equips = new EquipInfo() };
    /// <summary>The settings JSON object that the client saves on the server (RequestSaveClientSettings).</summary>
    public JSONNode clientSetting = new JSONClass();
    public Dictionary<MsgType, NewMsgTypeCountNotify> newMsgTypeCountNotifyDic = new Dictionary<MsgType, NewMsgTypeCountNotify>();
    public List<Item> myItems = new List<Item>();
    public QuestManager QuestMgr = new QuestManager();

    private List<FriendData> friends = new List<FriendData>();
    private List<FriendData> applyFriends = new List<FriendData>();
    private long serverTime;
    private Stopwatch sinceServerTime = Stopwatch.StartNew();

    public long LocalUID
    {
        get { return localPlayer.uid; }
    }

    /// <summary>The server's clock now, in ms since 1970 UTC.</summary>
    public long ServerTimeUtc
    {
        get { return serverTime + sinceServerTime.ElapsedMilliseconds; }
    }

    public bool IsSelf(long uid)
    {
        return uid == LocalUID;
    }

    public List<FriendData> FriendDataList()
    {
        return friends;
    }

    /// <summary>Players who asked to be the player's friend.</summary>
    public List<FriendData> ApplyFriendDataList()
    {
        return applyFriends;
    }

    public void SetWorldInfo(WorldInfoProto info)
    {
        localPlayer = info.player ?? new LocalPlayerInfo();
        if (localPlayer.equips == null)
        {
            localPlayer.equips = new EquipInfo();
        }
        serverTime = info.serverTime;
        sinceServerTime.Restart();
        clientSetting = (string.IsNullOrEmpty(info.clientSetting) ? null : JSON.Parse(info.clientSetting) as JSONClass) ?? new JSONClass();

        newMsgTypeCountNotifyDic.Clear();
        foreach (NewMsgTypeCountNotify count in info.msgCounts)
        {
            newMsgTypeCountNotifyDic[count.type] = count;
        }

        ConfigManager configs = GameManager.Instance != null ? GameManager.Instance.ConfigManager : null;
        SetItems(info.items);

        friends.Clear();
        foreach (FriendInfo f in info.friends)
        {
            friends.Add(new FriendData { uid = f.uid, name = f.name, equips = f.equips, vipLevel = f.vipLevel, seasonScore = f.seasonScore });
        }
        applyFriends.Clear();
        foreach (ApplyFriendInfo a in info.applyFriends)
        {
            AddApplyFriend(a);
        }

        QuestMgr.SetStates(info.quests, configs != null ? configs.QuestConfig : null);
    }

    public void SetItems(List<RealItemInfo> items)
    {
        ConfigManager configs = GameManager.Instance != null ? GameManager.Instance.ConfigManager : null;
        myItems.Clear();
        foreach (RealItemInfo item in items)
        {
            myItems.Add(new Item
            {
                ID = item.id,
                Info = configs != null ? configs.ItemConfig.GetItemInfo(item.code) : null,
                Count = item.count,
                validityTime = item.validityTime,
            });
        }
    }

    public void AddApplyFriend(ApplyFriendInfo a)
    {
        if (a != null && !applyFriends.Exists(f => f.uid == a.uid))
        {
            applyFriends.Add(new FriendData { uid = a.uid, name = a.name, equips = a.equips, vipLevel = a.vipLevel, seasonScore = a.seasonScore });
        }
    }
}
