using System;
using System.Linq;
using protocol.v2;
using UnityEngine;
using Xunit;

public class HallTests : IDisposable
{
    readonly GameFixture game = new GameFixture();
    public void Dispose() => game.Dispose();

    int Boxes() => game.Find("Canvas").GetComponentsInChildren<MessageBox>().Length;
    bool MusicOn => GameMode.currentBackgroundMusic && GameMode.currentBackgroundMusic.isPlaying;

    // In the hall, an invite from a friend asks and enters the room (one from a stranger is ignored); the
    // room stops the music, its exit returns to the hall.
    [Fact]
    public void FriendsInviteAsksEntersRoomAndExitReturnsToHall()
    {
        game.EditData(d => d["players"][0]["lastRoomId"] = 0);
        game.Login();
        Assert.True(MusicOn);
        game.Server.Invite(10004, 2002, null);
        game.Server.Invite(10002, 2004, "8848");
        Assert.True(game.RunUntil(() => game.Find("Canvas/MessageBox") != null));
        Assert.Equal("你的好友阿杰邀请你进入房间", game.Text("Canvas/MessageBox/Lbl_Content"));
        Assert.Equal(1, Boxes());

        game.Click("Canvas/MessageBox/Btn_OK");
        Assert.True(game.RunUntil(() => game.Find("Canvas/RoomUI") != null));
        Host.Frame();
        Assert.Equal("房间号：2004", game.Text("Canvas/RoomUI/Lbl_roomId"));
        Assert.Equal("人数：2", game.Text("Canvas/RoomUI/Lbl_players"));
        Assert.Null(game.Find("Canvas/MainUI"));
        Assert.False(MusicOn);

        game.Click("Canvas/RoomUI/Btn_exit");
        Host.Frame();
        Assert.Null(game.Find("Canvas/RoomUI"));
        Assert.Equal("小雨", game.Text("Canvas/MainUI/Lbl_name"));
        Assert.True(MusicOn);
    }

    // A live seat in a running match enters it at once; there a friend's invite is ignored and a config
    // update waits until the hall, where it asks (no cancel) and boots the game again.
    [Fact]
    public void LiveSeatRejoinsAtOnceAndRunningMatchHoldsBackInviteAndConfigUpdate()
    {
        bool asked = false;
        game.Boot();
        Assert.True(game.RunUntil(() => (asked |= game.Find("Canvas/MessageBox") != null) | game.Find("Canvas/RoomUI") != null));
        Assert.False(asked);
        Host.Frame();
        Assert.Equal("房间号：2001", game.Text("Canvas/RoomUI/Lbl_roomId"));

        game.Server.Invite(10002, 2002, null);
        game.Server.UpdateConfig("2");
        game.Server.SetMsgCount(MsgType.ACTIVITY, 7);
        Assert.True(game.RunUntil(() => DataPool.Instance.newMsgTypeCountNotifyDic[MsgType.ACTIVITY].count == 7));
        Host.Frame();
        Assert.Equal(0, Boxes());

        game.Click("Canvas/RoomUI/Btn_exit");
        Host.Frame();
        Assert.Equal(1, Boxes());
        Assert.Equal("有新配置需要更新,点击更新吧！", game.Text("Canvas/MessageBox/Lbl_Content"));
        Assert.Null(game.Find("Canvas/MessageBox/Btn_Cancel"));
        GameManager old = GameManager.Instance;
        game.Click("Canvas/MessageBox/Btn_OK");
        Assert.True(game.RunUntil(() => GameManager.Instance != old && GameFixture.ConfigsLoaded && game.Find("Canvas/RoomUI") != null));
        Assert.False(old);
    }

    // A dead seat in a running match asks before entering it.
    [Fact]
    public void DeadSeatAsksBeforeRejoining()
    {
        game.EditData(d => d["rooms"][0]["seats"][0]["state"] = 1);
        game.Login();
        Assert.True(game.RunUntil(() => game.Text("Canvas/MessageBox/Lbl_Content") == "你本次对局已死亡，是否进入"));
        Assert.Null(game.Find("Canvas/RoomUI"));
        game.Click("Canvas/MessageBox/Btn_OK");
        Assert.True(game.RunUntil(() => game.Find("Canvas/RoomUI") != null));
        Host.Frame();
        Assert.Equal("房间号：2001", game.Text("Canvas/RoomUI/Lbl_roomId"));
    }

    // The first score of the first season seen only records the season; later a crossed dan boundary shows
    // the popup up or down, a change within a dan none.
    [Fact]
    public void DanPopupOnCrossingBoundaryAndFirstSeasonRecorded()
    {
        game.EditData(d => { d["players"][0]["lastRoomId"] = 0; d["players"][0]["seasonScore"] = 0; });
        game.Login();
        Assert.Null(Dan(1250));
        Assert.Equal("S1", DataPool.Instance.clientSetting["currentSeason"].Value);
        Assert.True(game.RunUntil(() => game.ServerLog().Contains("< ClientSettingSaveRequest")));
        Assert.Equal("段位下降 黄金 白银", Dan(1100));
        Assert.Null(Dan(1150));
        Assert.Equal("段位提升 白银 钻石", Dan(1500));
    }

    // The popup's title, dan before and dan now after the score changes to score (closed), or null.
    string Dan(int score)
    {
        game.Server.SetDanScore(score);
        Assert.True(game.RunUntil(() => DataPool.Instance.localPlayer.seasonScore == score));
        Host.Frame();
        const string ui = "Canvas/MainUI/DanUpgradeUI/";
        if (game.Find(ui + "Btn_close") == null) return null;
        string shown = string.Join(" ", new[] { "Lbl_title", "Lbl_lastDan", "Lbl_currentDan" }.Select(n => game.Text(ui + n)));
        game.Click(ui + "Btn_close");
        Host.Frame();
        return shown;
    }

    // A mode locked by its condition prompts its unlock text and refuses; an open or unlocked one passes.
    [Fact]
    public void EnterOrCreateRoomWithLockedModePromptsAndReturnsFalse()
    {
        game.EditData(d => { d["players"][0]["lastRoomId"] = 0; d["players"][0]["vipLevel"] = 0; });
        game.Login();
        WorldMode world = GameMode.currentMode.GetWorldMode();
        Assert.False(world.EnterOrCreateRoom(MoldType.Twelve_Superior));
        Assert.Equal("VIP1及以上才能进入高级场", game.Text("Canvas/Prompt/Lbl_Content"));
        Host.Wait(2.1f);
        Assert.Null(game.Find("Canvas/Prompt"));
        Assert.True(world.EnterOrCreateRoom(MoldType.Six_Novice));
        DataPool.Instance.localPlayer.vipLevel = 1;
        Assert.True(world.EnterOrCreateRoom(MoldType.Twelve_Superior));
        Assert.Null(game.Find("Canvas/Prompt"));
    }
}
