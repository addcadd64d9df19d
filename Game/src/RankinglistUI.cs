/*
 * Shows a paged ranking list for dan, friend or activity rankings, with the local player's own row
 * pinned in Comp_myRank. SetData picks the header for the type, then either builds the friend list
 * locally or serves a cached ranking from the static allRankingDic. It requests page 1 when no
 * cache exists or the cache is stale. Page answers arrive through OnGetRankByPageAnswerEvent,
 * which starts or extends the cached RankingData and rebuilds or extends the scroller, and
 * dragging to the end asks for the next page. Rows are filled by RankingItemClick through
 * OnUpdateItem or OnUpdateFriendItem, which read rankType, the cache and atlasCollection from this
 * class.
 */
using System.Collections.Generic;
using protocol.v2;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using static SystemSettingConfig;

public class RankinglistUI : UIBase
{
    /// <summary>
    /// Type currently shown; answers for other types are dropped, and it also selects the cache
    /// entry that OnUpdateItem and OnEndDrag read.
    /// </summary>
    public RankType rankType = RankType.RankDan;
    Transform Btn_back;
    Transform Btn_award;
    Transform Comp_highDistribution;
    Transform Btn_RankDan;
    Transform Btn_RankFriend;
    Transform Comp_friend;
    Transform Comp_fullService;
    Transform Lbl_noFriendTip;
    Transform Comp_tournament;
    Transform Lbl_childTitle;
    Transform Lbl_noPlayerTip;
    Transform Comp_myRank;
    UIMultiScroller listView_ranking;

    /// <summary>
    /// Filled once per screen instance by UpdateFriendRank from friend data plus the local player,
    /// sorted by score.
    /// </summary>
    public List<RemotePlayerInfo> friendRankList = new List<RemotePlayerInfo>();
    public AtlasCollection atlasCollection;
    private SelfRankInfo selfFriendRankInfo;
    /// <summary>
    /// Optional callback from ShowUI, run when the back button closes the screen.
    /// </summary>
    private Action closeGrading;
    private CompetitionConfig.ChildCompetitionData childCompetitionData;

    void Awake()
    {
        Btn_back = transform.Find("Comp_topUI/Btn_back");
        Btn_award = transform.Find("Comp_topUI/Btn_award");
        Comp_highDistribution = transform.Find("Comp_topUI/Comp_highDistribution");
        Btn_RankDan = transform.Find("Comp_topUI/Comp_highDistribution/Comp_scrollButton/Btn_RankDan");
        Btn_RankFriend = transform.Find("Comp_topUI/Comp_highDistribution/Comp_scrollButton/Btn_RankFriend");
        Comp_friend = transform.Find("Comp_topUI/Comp_highDistribution/Comp_friend");
        Comp_fullService = transform.Find("Comp_topUI/Comp_highDistribution/Comp_fullService");
        Lbl_noFriendTip = transform.Find("Comp_topUI/Comp_highDistribution/Comp_friend/Lbl_noFriendTip");

        Comp_tournament = transform.Find("Comp_topUI/Comp_tournament");
        Lbl_childTitle = transform.Find("Comp_topUI/Comp_tournament/Comp_childTitle/Lbl_childTitle");

        listView_ranking = transform.Find("MultiScrollView").GetComponent<UIMultiScroller>();
        atlasCollection = GetComponent<AtlasCollection>();
        Comp_myRank = transform.Find("Comp_myRank");
    }

    protected override void OnAddListener()
    {
        Btn_RankDan.GetOrAdd<uEventListener>().PointerClicked += OnBtn_RankDanClick;
        Btn_RankFriend.GetOrAdd<uEventListener>().PointerClicked += OnBtn_RankFriendClick;
        Btn_back.GetOrAdd<uEventListener>().PointerClicked += OnBtn_backClick;
        Btn_award.GetOrAdd<uEventListener>().PointerClicked += OnBtn_awardClick;


        GameBackend.getRankByPageAnswerEvent += OnGetRankByPageAnswerEvent;
    }

    protected override void OnRemoveListener()
    {
        Btn_RankDan.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_RankDanClick;
        Btn_RankFriend.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_RankFriendClick;
        Btn_back.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_backClick;
        Btn_award.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_awardClick;

        GameBackend.getRankByPageAnswerEvent -= OnGetRankByPageAnswerEvent;
    }

    private void OnBtn_awardClick(PointerEventData obj)
    {
        VipAwardUI.ShowUI(childCompetitionData.awards, childCompetitionData.awardTime);
    }

    private void OnBtn_backClick(PointerEventData obj)
    {
        if (closeGrading != null)
        {
            closeGrading();
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Cached state of one ranking type: the list id sent with later page requests, the last page
    /// merged, the server time of the data, the rows so far, the player's own rank from page 1 and
    /// the total size.
    /// </summary>
    public class RankingData
    {
        public RankType rankType;
        public string id;
        public long serverUpTime;
        public int page;
        public List<RemotePlayerInfo> rankingList = new List<RemotePlayerInfo>();
        public SelfRankInfo selfRankInfo;
        public int maxSize;
    }

    public enum RankType
    {
        RankDan = 1,
        RankFriend = 2,
        LIST_1_ACTIVITY = 5,//活动1排行榜
        LIST_2_ACTIVITY = 6,//活动2排行榜
        LIST_3_ACTIVITY = 7,//活动3排行榜
        LIST_4_ACTIVITY = 8,//活动4排行榜
        LIST_5_ACTIVITY = 9,//活动5排行榜
    }

    /// <summary>
    /// Static, so cached rankings are shared by every instance and kept after the screen is
    /// destroyed.
    /// </summary>
    static Dictionary<RankType, RankingData> allRankingDic = new Dictionary<RankType, RankingData>();

    private void OnBtn_scrollClick(PointerEventData obj)
    {
        if (rankType == RankType.RankFriend)
        {
            rankType = RankType.RankDan;
            Comp_friend.SetActive(false);
            Comp_fullService.SetActive(true);
        }
        else
        {
            rankType = RankType.RankFriend;
            Comp_friend.SetActive(true);
            Comp_fullService.SetActive(false);
        }
        SetData(rankType);
    }

    /// <summary>
    /// Each tab handler acts only when the other tab is shown, so clicking the tab already shown
    /// sends no request.
    /// </summary>
    private void OnBtn_RankDanClick(PointerEventData obj)
    {
        if (rankType == RankType.RankFriend)
        {
            rankType = RankType.RankDan;
            Comp_friend.SetActive(false);
            Comp_fullService.SetActive(true);
            SetData(rankType);
        }
    }

    private void OnBtn_RankFriendClick(PointerEventData obj)
    {
        if (rankType == RankType.RankDan)
        {
            rankType = RankType.RankFriend;
            Comp_friend.SetActive(true);
            Comp_fullService.SetActive(false);
            SetData(rankType);
        }

    }

    private void OnGetRankByPageAnswerEvent(GetRankByPageAnswer obj)
    {
        // An answer for a type no longer shown (the tab was switched while it was out) is dropped.
        if ((RankType)obj.type != rankType)
        {
            return;
        }
        RankingData rankingData = null;
        if (allRankingDic.ContainsKey((RankType)obj.type))
        {
            rankingData = allRankingDic[(RankType)obj.type];
        }

        // A type with no cache yet gets a new RankingData whose page is 0, so only page 1 can fill
        // it; page 2 would fail the next-page check and be dropped.
        if (rankingData == null)
        {
            rankingData = new RankingData();
        }

        if (obj.page == 1)
        {
            rankingData.id = obj.id;
            rankingData.page = obj.page;
            rankingData.rankType = (RankType)obj.type;
            rankingData.serverUpTime = obj.upTime;
            // Page 1 replaces the rows with the answer's own list and records the player's rank
            // and maxSize, which later pages leave as they are.
            rankingData.rankingList = obj.players;
            rankingData.selfRankInfo = obj.self;
            rankingData.maxSize = obj.maxSize;
            SetMyRank(rankingData.selfRankInfo);
        }
        else
        {
            // A page other than the next one (the same page asked for by a second drag) is dropped.
            if (obj.page != rankingData.page + 1)
            {
                return;
            }
            rankingData.id = obj.id;
            rankingData.page = obj.page;
            rankingData.rankType = (RankType)obj.type;
            rankingData.serverUpTime = obj.upTime;
            // For example, with pages 1 and 2 merged, page 3 appends its players here and moves
            // page to 3.
            rankingData.rankingList.AddRange(obj.players);
        }
        allRankingDic[(RankType)obj.type] = rankingData;

        // The answer is for the type shown, so the screen keeps its type.
        rankType = rankingData.rankType;
        // Page 1 resets the scroller to the full row count; later pages add only their new rows to
        // it.
        if (obj.page == 1)
        {
            listView_ranking.InitListView(rankingData.rankingList.Count, OnUpdateItem, OnEndDrag);
        }
        else
        {
            listView_ranking.AddItemList(obj.players.Count);
        }
    }

    private void OnUpdateItem(UIMultiScrollIndex go, int index)
    {
        // index reaches into the cached rows of the shown type, so the scroller count must match
        // rankingList.Count.
        RemotePlayerInfo playerInfo = allRankingDic[rankType].rankingList[index];
        go.transform.GetOrAdd<RankingItemClick>().SetData(playerInfo, this, index);
    }

    private void OnUpdateFriendItem(UIMultiScrollIndex go, int index)
    {
        RemotePlayerInfo playerInfo = friendRankList[index];
        go.transform.GetOrAdd<RankingItemClick>().SetData(playerInfo, this, index);
    }

    private void OnEndDrag()
    {
        RankingData rankingData = allRankingDic[rankType];
        // Pages hold 20 rows: with maxSize 50, page 2 gives 40, so page 3 is requested, while page
        // 3 gives 60 and stops further requests.
        if (rankingData.page * 20 > rankingData.maxSize)
        {//超过
            return;
        }
        // The id stored from the last answer goes with the request; the first request in SetData
        // sends an empty id.
        GameBackend.GetRankByPageRequest(rankingData.id, (int)rankType, rankingData.page + 1);
    }

    public void SetData(RankType _rankType, CompetitionConfig.ChildCompetitionData _childCompetitionData = null)
    {
        rankType = _rankType;
        childCompetitionData = _childCompetitionData;
        // Dan and friend types show the shared header and an award button only when competition
        // data is given; activity types need childCompetitionData, whose awards and name fill
        // their header.
        if (rankType == RankType.RankFriend || rankType == RankType.RankDan)
        {
            Btn_award.SetActive(childCompetitionData != null);
            Comp_highDistribution.SetActive(true);
        }
        else
        {
            Btn_award.SetActive(childCompetitionData.awards.Count != 0);
            Comp_tournament.SetActive(true);
            Lbl_childTitle.SetText(childCompetitionData.name + L10N.Localize("排行榜"));
        }

        if (rankType == RankType.RankFriend)
        {
            UpdateFriendRank();
        }
        else
        {

            if (!allRankingDic.ContainsKey(rankType))
            {//首次请求
                GameBackend.GetRankByPageRequest(string.Empty, (int)rankType, 1);
            }
            else
            {//缓存
                RankingData rankingData = allRankingDic[rankType];
                // The cache is reused while the time difference against serverUpTime plus 7200000
                // is positive; otherwise page 1 is requested again and its answer replaces the
                // cache.
                int timeDifference = GameData.Instance.GetTimeDifference(DataPool.Instance.ServerTimeUtc, rankingData.serverUpTime + 7200000L);
                if (timeDifference > 0)
                {//未超过两小时 使用缓存
                    listView_ranking.InitListView(rankingData.rankingList.Count, OnUpdateItem, OnEndDrag);
                    SetMyRank(rankingData.selfRankInfo);
                }
                else
                {//请求
                    GameBackend.GetRankByPageRequest(string.Empty, (int)rankType, 1);
                }
            }
        }

    }

    private void UpdateFriendRank()
    {
        // With no friends, the tip is shown, the pinned row is hidden and the scroller is emptied.
        if (DataPool.Instance.FriendDataList().Count <= 0)
        {
            Lbl_noFriendTip.SetActive(true);
            Comp_myRank.SetActive(false);
            listView_ranking.InitListView(0, OnUpdateFriendItem, null);
            return;
        }
        Lbl_noFriendTip.SetActive(false);
        // The list is built only while empty, so later switches back to the friend tab reuse it
        // without refreshing from friend data.
        if (friendRankList.Count == 0)
        {
            for (int i = 0; i < DataPool.Instance.FriendDataList().Count; i++)
            {
                RemotePlayerInfo remotePlayerInfo = new RemotePlayerInfo();
                remotePlayerInfo.equips = DataPool.Instance.FriendDataList()[i].equips;
                remotePlayerInfo.name = DataPool.Instance.FriendDataList()[i].name;
                remotePlayerInfo.rankingVal = DataPool.Instance.FriendDataList()[i].seasonScore;
                remotePlayerInfo.uid = DataPool.Instance.FriendDataList()[i].uid;
                remotePlayerInfo.vipLevel = DataPool.Instance.FriendDataList()[i].vipLevel;
                friendRankList.Add(remotePlayerInfo);
            }
            friendRankList.Add(DataPool.Instance.LocalPlayerToRemotePlayerInfoForDanRank());
            friendRankList.Sort((arg1, arg2) =>
            {
                // Sorts by rankingVal descending: with scores 120 and 80, the comparer returns 80
                // - 120 = -40, placing 120 first.
                return arg2.rankingVal - arg1.rankingVal;
            });
            selfFriendRankInfo = new SelfRankInfo();
            int selfIndex = friendRankList.FindIndex((info) =>
            {
                return DataPool.Instance.IsSelf(info.uid);
            });
            // selfRank is one-based; if the local player isn't found, it stays at its default.
            if (selfIndex != -1)
            {
                selfFriendRankInfo.selfRank = selfIndex + 1;
            }
        }
        SetMyRank(selfFriendRankInfo);
        listView_ranking.InitListView(friendRankList.Count, OnUpdateFriendItem, null);
    }

    private void SetMyRank(SelfRankInfo selfRankInfo)
    {
        Comp_myRank.SetActive(true);
        // The pinned row is the Comp_item child, filled from the player's own rank through
        // RankingItemClick's SelfRankInfo overload.
        Comp_myRank.Find("Comp_item").GetOrAdd<RankingItemClick>().SetData(selfRankInfo, this);
    }

    public static void ShowUI(RankType rankType, CompetitionConfig.ChildCompetitionData childCompetitionData = null, Action _closeGrading = null)
    {
        GameManager.Instance.GUIManager.LoadChildUI<RankinglistUI>("RankinglistUI", script =>
        {
            script.SetData(rankType, childCompetitionData);
            script.closeGrading = _closeGrading;
        });
    }
}
