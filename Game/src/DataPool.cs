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
    /// <summary>The player's own value in each server ranking (by its rank type), as the ranking last said.</summary>
    public Dictionary<int, int> selfRankingVal = new Dictionary<int, int>();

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
        foreach (ApplyFriendInfo applicant in info.applyFriends)
        {
            AddApplyFriend(applicant);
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

    /// <summary>The player as a row of the dan ranking: the season score is the value.</summary>
    public RemotePlayerInfo LocalPlayerToRemotePlayerInfoForDanRank()
    {
        return new RemotePlayerInfo { uid = localPlayer.uid, name = localPlayer.name, equips = localPlayer.equips, vipLevel = localPlayer.vipLevel, rankingVal = localPlayer.seasonScore };
    }

    /// <summary>The player as a row of a tournament ranking, with the value that ranking gave (0 before any).</summary>
    public RemotePlayerInfo LocalPlayerToRemotePlayerInfoForTournamentRank(RankinglistUI.RankType rankType)
    {
        RemotePlayerInfo info = LocalPlayerToRemotePlayerInfoForDanRank();
        int value;
        selfRankingVal.TryGetValue((int)rankType, out value);
        info.rankingVal = value;
        return info;
    }

    public void AddApplyFriend(ApplyFriendInfo applicant)
    {
        if (applicant != null && !applyFriends.Exists(f => f.uid == applicant.uid))
        {
            applyFriends.Add(new FriendData { uid = applicant.uid, name = applicant.name, equips = applicant.equips, vipLevel = applicant.vipLevel, seasonScore = applicant.seasonScore });
        }
    }
}
