using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RankingTests : IDisposable
{
    readonly GameFixture game = new GameFixture();
    public void Dispose() => game.Dispose();

    const string dan = "Canvas/MainUI/RankinglistUI/";
    const string rows = "MultiScrollView/grid/Comp_item";

    void Login()
    {
        game.EditData(d => { d["players"][0]["lastRoomId"] = 0; d["players"][1]["seasonScore"] = 1350; });
        game.Login();
    }

    int RankRequests() => game.ServerLog().Count(l => l == "< GetRankByPageRequest");

    // The hall's tournaments open a competition's leaderboard, twenty rows, twenty more (here four) after a
    // drag (once for two drags before the answer), asked with page 1's list id, and none past maxSize; the own
    // row without a rank shows "--"; its awards show; a tapped row opens that player's profile with the name
    // from the server.
    [Fact]
    public void TournamentLeaderboardPagesOnDragShowsAwardsAndProfile()
    {
        Login();
        game.Tap("Canvas/MainUI/Btn_tournament");
        game.Click("Canvas/TournamentUI/listview/grid/Comp_competition0");
        const string ui = "Canvas/TournamentUI/RankinglistUI/";
        Assert.True(game.RunUntil(() => game.Find(ui + rows + "19") != null));
        Assert.Equal("周末挑战赛排行榜", game.Text(ui + "Comp_topUI/Comp_tournament/Comp_childTitle/Lbl_childTitle"));
        Assert.Equal("45", game.Text(ui + rows + "0/Comp_winNum/Lbl_winNum"));
        Assert.Equal("--", game.Text(ui + "Comp_myRank/Comp_item/Lbl_num"));
        Assert.Null(game.Find(ui + rows + "20"));

        Host.Drag(ui + rows + "5", 0, 300);
        Host.Drag(ui + rows + "5", 0, 300);
        Assert.True(game.RunUntil(() => game.Find(ui + rows + "23") != null));
        Assert.Contains("rank list 1 page 2", game.ServerLog());
        Host.Wait(0.5f);
        Assert.Null(game.Find(ui + rows + "24"));
        Host.Drag(ui + rows + "5", 0, 300);
        Host.Wait(0.5f);
        Assert.Equal(3, RankRequests());

        game.Tap(ui + "Comp_topUI/Btn_award");
        Assert.Equal("每周一10:00发放奖励", game.Text("Canvas/TournamentUI/VipAwardUI/Lbl_awardTime"));
        game.Click("Canvas/TournamentUI/VipAwardUI/Btn_back");
        game.Click(ui + rows + "1");
        Assert.True(game.RunUntil(() => game.Text("Canvas/TournamentUI/PersionalInfoUI/Lbl_name") == "景行"));
        Assert.Equal("VIP0", game.Text("Canvas/TournamentUI/PersionalInfoUI/Lbl_vipLevel"));
    }

    // A ranking opened again within two hours of its server time comes from the cache; after, it is asked anew.
    [Fact]
    public void CachedRankingServesForTwoHoursThenAsksAgain()
    {
        Login();
        RankinglistUI.ShowUI(RankinglistUI.RankType.RankDan);
        Assert.True(game.RunUntil(() => game.Find(dan + rows + "19") != null));
        game.Click(dan + "Comp_topUI/Btn_back");
        Host.Frame();
        RankinglistUI.ShowUI(RankinglistUI.RankType.RankDan);
        Host.Wait(0.5f);
        Assert.NotNull(game.Find(dan + rows + "19"));
        Assert.Equal(1, RankRequests());

        game.Click(dan + "Comp_topUI/Btn_back");
        FieldInfo serverTime = typeof(DataPool).GetField("serverTime", BindingFlags.NonPublic | BindingFlags.Instance);
        serverTime.SetValue(DataPool.Instance, (long)serverTime.GetValue(DataPool.Instance) + 7201000L);
        RankinglistUI.ShowUI(RankinglistUI.RankType.RankDan);
        Assert.True(game.RunUntil(() => RankRequests() == 2));
    }

    // The friends tab ranks the friends and the player by season score, the player second (980 between
    // 1350 and 760).
    [Fact]
    public void FriendRankingOrdersByScoreWithOwnRank()
    {
        Login();
        RankinglistUI.ShowUI(RankinglistUI.RankType.RankDan);
        Assert.True(game.RunUntil(() => game.Find(dan + rows + "19") != null));
        game.Click(dan + "Comp_topUI/Comp_highDistribution/Comp_scrollButton/Btn_RankFriend");
        Host.Frame();
        Assert.Equal(new[] { "阿杰", "小雨", "婷婷" }, Enumerable.Range(0, 3).Select(i => game.Text(dan + rows + i + "/Lbl_name").Substring(17, 2)));
        Assert.Null(game.Find(dan + rows + "3"));
        Assert.Equal("paiwei2", Sprite(dan + "Comp_myRank/Comp_item/Img_num"));
    }

    // A dan row shows the progress in its tier (1350 in 1200..1500: "150/300"); the first three rows medals,
    // the fourth its number.
    [Fact]
    public void DanRowsShowTierProgressAndMedalsForFirstThree()
    {
        Login();
        RankinglistUI.ShowUI(RankinglistUI.RankType.RankDan);
        Assert.True(game.RunUntil(() => Sprite(dan + rows + "2/Img_num") != null));
        Assert.Equal(new[] { "paiwei1", "paiwei2", "paiwei3" }, Enumerable.Range(0, 3).Select(i => Sprite(dan + rows + i + "/Img_num")));
        Assert.Equal("4", game.Text(dan + rows + "3/Lbl_num"));
        Assert.Null(game.Find(dan + rows + "3/Img_num"));
        Assert.Equal("黄金", game.Text(dan + rows + "4/Comp_dan/Lbl_dan"));
        Assert.Equal("150/300", game.Text(dan + rows + "4/Comp_dan/Lbl_credits"));
    }

    string Sprite(string path) => game.Find(path)?.GetComponent<Image>().sprite?.name;
}
