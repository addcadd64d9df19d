using System;
using System.Linq;
using protocol.v2;
using Xunit;

public class BadgeTests : IDisposable
{
    readonly GameFixture game = new GameFixture();
    public void Dispose() => game.Dispose();

    // The number on a hall button's red dot; null when the dot is hidden.
    string Badge(string button) =>
        game.Find($"Canvas/MainUI/{button}/Img_redPoint") == null ? null : game.Text($"Canvas/MainUI/{button}/Img_redPoint/Text");

    // The hall's badges show the login's counts and follow the server's notices: over 99 reads "99+", 0
    // hides the dot; the friend badge counts applications and the task badge quests, not message counts.
    [Fact]
    public void HallBadgesFollowCounts()
    {
        game.EditData(d => d["players"][0]["lastRoomId"] = 0);
        game.Login();
        string[] buttons = { "Btn_activity", "Btn_mail", "Btn_task", "Btn_friend" };
        Assert.Equal(new[] { "2", "2", "2", "1" }, buttons.Select(Badge));

        game.Server.SetMsgCount(MsgType.ACTIVITY, 100);
        Assert.True(game.RunUntil(() => Badge("Btn_activity") != "2"));
        Assert.Equal(new[] { "99+", "99+", "2", "1" }, buttons.Select(Badge));
        game.Server.SetMsgCount(MsgType.ACTIVITY, 99);
        Assert.True(game.RunUntil(() => Badge("Btn_activity") != "99+"));
        Assert.Equal("99", Badge("Btn_mail"));
        game.Server.SetMsgCount(MsgType.ACTIVITY, 0);
        Assert.True(game.RunUntil(() => Badge("Btn_activity") != "99"));
        Assert.Equal(new[] { null, null, "2", "1" }, buttons.Select(Badge));

        Assert.True(game.Server.ApplyFriend(10005));
        Assert.True(game.RunUntil(() => Badge("Btn_friend") == "2"));
    }

    // The task badge sums the quests that can be finished over all types, or counts one type (hidden at 0).
    [Fact]
    public void TaskBadgeSumsTypesOrReadsOne()
    {
        game.EditData(d => { d["players"][0]["lastRoomId"] = 0; d["players"][0]["quests"][1]["state"] = 1; });
        game.Login();
        Assert.Equal("3", Badge("Btn_task"));
        TaskTips tips = game.Find("Canvas/MainUI/Btn_task").GetComponent<TaskTips>();
        tips.SetData(Quest.Type.Daily);
        Assert.Equal("2", Badge("Btn_task"));
        tips.SetData(Quest.Type.Exchange);
        Assert.Equal("1", Badge("Btn_task"));
        tips.SetData(Quest.Type.Achievement);
        Assert.Null(Badge("Btn_task"));
    }
}
