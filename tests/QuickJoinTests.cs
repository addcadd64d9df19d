/*
 * Walks the quick-join flow and the room chat through the game's UI against the fixture's server.
 * It clicks named UI paths, steps frames and time with Host, and checks the server's request log,
 * on-screen text and the static ChatMode lists. Private state is reached by reflection: the static
 * enterRoomAnswerEvent shows whether QuickJoinUI left a handler behind, and ChatUIBase's private
 * methods are invoked directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class QuickJoinTests : IDisposable
{
    readonly GameFixture game = new GameFixture();
    public void Dispose() => game.Dispose();

    const string Join = "Canvas/MainUI/QuickJoinUI/Comp_beijing/";
    const string Chat = "Canvas/RoomUI/Comp_chat/";

    /// <summary>
    /// Counts the quick-enter requests in the fixture's server log.
    /// </summary>
    int Requests() => game.ServerLog().Count(l => l == "< QuikEnterRoomRequest");
    /// <summary>
    /// Reads the private static event by reflection; a null field means no subscribers and counts
    /// as 0, and only handlers whose target is a QuickJoinUI count.
    /// </summary>
    int QuickJoinHandlers() => ((Delegate)typeof(GameBackend).GetField("enterRoomAnswerEvent", BindingFlags.NonPublic | BindingFlags.Static)
        .GetValue(null))?.GetInvocationList().Count(d => d.Target is QuickJoinUI) ?? 0;
    NumberSprite Count() => game.Find("Canvas/MainUI/MatchRoomUI/Comp_countDown/Img_num").GetComponent<NumberSprite>();
    Transform Grid() => game.Find(Chat + "scrollRect/grid").transform;
    /// <summary>
    /// Joins the texts under chatItemText with "|", skipping the container itself, which
    /// GetComponentsInChildren returns first; a child without a Text gives its name, so image 12
    /// reads as 12.
    /// </summary>
    string Item(int i) => string.Join("|", Grid().GetChild(i).Find("chatItemText").GetComponentsInChildren<Transform>()
        .Skip(1).Select(t => t.GetComponent<Text>()?.text ?? t.name));

    void LoginAndOpenQuickJoin(int vipLevel = 1)
    {
        // Edits player 0's saved data before login: lastRoomId goes to 0, and vipLevel to the
        // level given, which decides the superior-room lock below.
        game.EditData(d => { d["players"][0]["lastRoomId"] = 0; d["players"][0]["vipLevel"] = vipLevel; });
        game.Login();
        Assert.True(game.Click("Canvas/MainUI/Btn_quickJoin"));
        Host.Frame();
    }

    // Enters room 2002 through the room search and opens its chat.
    ChatMsgUI OpenRoomChat()
    {
        LoginAndOpenQuickJoin();
        game.Click(Join + "Btn_SearchRoom");
        Host.Frame();
        Assert.True(Host.Type("Canvas/MainUI/SearchRoomUI/Input_roomId", "2002"));
        game.Click("Canvas/MainUI/SearchRoomUI/Btn_enter");
        // Waits for both the room UI and the system greeting in roomChatInfoList, so later counts
        // start from one message.
        Assert.True(game.RunUntil(() => game.Find("Canvas/RoomUI") != null && ChatMode.roomChatInfoList.Count == 1));
        Host.Frame();
        game.Click("Canvas/RoomUI/Btn_chat");
        Host.Frame();
        return game.Find("Canvas/RoomUI/Comp_chat").GetComponent<ChatMsgUI>();
    }

    void Say(string text, ChatChannel channel = ChatChannel.Room, ChatMessageType type = ChatMessageType.Text)
    {
        // voiceDuration 2 is what a voice item later shows as 2''.
        ChatMode.AddChatInfo(new ChatInformation { messageBody = text, messageType = type, voiceDuration = 2, chatExpand = { chatChannel = channel, Name = "阿杰" } });
        Host.Frame();
    }

    /// <summary>
    /// Invokes a non-public instance method declared on ChatUIBase, passing the arguments as they
    /// are.
    /// </summary>
    object Call(ChatMsgUI ui, string method, params object[] args) =>
        typeof(ChatUIBase).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ui, args);

    // The recommended kind gets its badge; a locked kind prompts and asks nothing; state 6 opens the
    // matching screen, state 0 (an open room of the kind) does not; the answer's handler goes either way.
    [Fact]
    public void QuickJoinBadgesRecommendedAndOpensMatchingOnlyWhileMatching()
    {
        LoginAndOpenQuickJoin(0);
        // With vipLevel 0 the badge shows on Btn_twelveStandard and not on Btn_sixNovice.
        Assert.True(game.RunUntil(() => game.Find(Join + "Btn_twelveStandard/Img_recommend") != null));
        Assert.Null(game.Find(Join + "Btn_sixNovice/Img_recommend"));

        game.Click(Join + "Btn_twelveSuperior");
        Host.Frame();
        Assert.Equal("VIP1及以上才能进入高级场", game.Text("Canvas/Prompt/Lbl_Content"));
        // The locked room shows the VIP prompt and leaves no answer handler registered.
        Assert.Equal(0, QuickJoinHandlers());

        game.Click(Join + "Btn_sixNovice");
        Assert.True(game.RunUntil(() => game.Find("Canvas/MainUI/MatchRoomUI") != null));
        // Matching opens MatchRoomUI, and the handler is already gone by then.
        Assert.Equal(0, QuickJoinHandlers());
        Host.Frame();
        game.Click("Canvas/MainUI/MatchRoomUI/Btn_back");
        Host.Frame();

        game.Click(Join + "Btn_twelveStandard");
        Assert.True(game.RunUntil(() => game.Find("Canvas/RoomUI") != null));
        Host.Frame();
        Assert.Equal("房间号：2002", game.Text("Canvas/RoomUI/Lbl_roomId"));
        // Joining the open room 2002 goes straight to RoomUI without ever creating a MatchRoomUI.
        Assert.Empty(game.Find("Canvas").GetComponentsInChildren<MatchRoomUI>(true));
        Assert.Equal(0, QuickJoinHandlers());
        // The novice and standard clicks each sent at least one request, so two in all means the
        // locked click sent none.
        Assert.Equal(2, Requests());
    }

    // The count goes up each second; every interval (3 s) asks to match again; the last
    // seconds count down to creating, whose request makes a new room that opens.
    [Fact]
    public void MatchingCountsUpAsksAgainThenCreatesRoom()
    {
        LoginAndOpenQuickJoin();
        game.Click(Join + "Btn_sixNovice");
        Assert.True(game.RunUntil(() => game.Find("Canvas/MainUI/MatchRoomUI") != null));
        // The count starts at 1 and goes up by one a second; margins of about 0.1 s cover the
        // frame steps.
        Assert.Equal(1, Count().Number);
        Assert.True(game.RunUntil(() => Count().Number == 2, 1.1f));
        Host.Wait(0.5f);
        // Half a second after the count reaches 2, only the first request has been sent.
        Assert.Equal(1, Requests());
        Assert.True(game.RunUntil(() => Count().Number == 3, 1.1f));
        Assert.True(game.RunUntil(() => Requests() == 2, 0.5f));
        Assert.True(game.RunUntil(() => Count().Number == 5, 2.1f));
        Host.Wait(0.5f);
        // No new request up to half a second past count 5, so asks are spaced by the interval.
        Assert.Equal(2, Requests());
        Assert.True(game.RunUntil(() => Count().Number == 10, 5.1f));
        // By count 10 two more asks have gone out, making four.
        Assert.True(game.RunUntil(() => Requests() == 4, 0.5f));
        Assert.Equal("正在匹配...", game.Text("Canvas/MainUI/MatchRoomUI/Lbl_title"));

        Assert.True(game.RunUntil(() => Count().Number == 5, 1.1f));
        // The count drops straight from 10 to 5 as the title switches to creating a room.
        Assert.Equal("正在创建房间...", game.Text("Canvas/MainUI/MatchRoomUI/Lbl_title"));
        Assert.True(game.RunUntil(() => Count().Number == 2, 3.1f));
        Host.Wait(0.5f);
        // Counting down to 2 sends no new request.
        Assert.Equal(4, Requests());
        Assert.True(game.RunUntil(() => game.Find("Canvas/RoomUI") != null, 1.1f));
        Host.Frame();
        Assert.Equal("房间号：2005", game.Text("Canvas/RoomUI/Lbl_roomId"));
        // The create request is the fifth and opens the new room 2005.
        Assert.Equal(5, Requests());
        game.Click("Canvas/RoomUI/Btn_exit");
        Host.Frame();
        Assert.Null(game.Find("Canvas/MainUI/MatchRoomUI"));
        Assert.Null(game.Find("Canvas/MainUI/QuickJoinUI"));
    }

    // The room's chat shows the system's greeting and what a player says at the server's console,
    // images included; back hides it and reopening shows what came meanwhile, once (a voice message before).
    [Fact]
    public void RoomChatShowsSystemAndConsoleMessagesAndCatchesUpWhenReopened()
    {
        OpenRoomChat();
        Say("voice-1", ChatChannel.Room, ChatMessageType.Voice);
        Assert.Equal("<color=#000000>系统</color>", game.Text(Chat + "scrollRect/grid/chatItem(Clone)/Lbl_name"));
        // The voice message just said makes no item, so the greeting is still item 0 and the only
        // one.
        Assert.Equal("欢迎小雨进入房间2002", Item(0));

        // Player 10002's "::12" token becomes image 12, so the item reads 你好|12.
        Assert.True(game.Server.RoomMessage(10002, "你好::12"));
        Assert.True(game.RunUntil(() => Grid().childCount == 2));
        Host.Frame();
        Assert.Equal("阿杰", Grid().GetChild(1).Find("Lbl_name").GetText());
        Assert.Equal("你好|12", Item(1));

        game.Click(Chat + "Btn_back");
        // Back hides the chat, so the next message only reaches roomChatInfoList.
        Assert.Null(game.Find(Chat));
        game.Server.RoomMessage(10003, "在吗");
        Assert.True(game.RunUntil(() => ChatMode.roomChatInfoList.Count == 4));
        game.Click("Canvas/RoomUI/Btn_chat");
        Host.Frame();
        // Reopening replays the four stored messages once: three items, as the voice message still
        // makes none.
        Assert.Equal(3, Grid().childCount);
        Assert.Equal("在吗", Item(2));
    }

    // Only the room's and the system's text shows; CleanMsg starts the replay over; past thirty items the
    // oldest goes; a "::NN" token with an image is that image, which raises ImageButtonEvent when tapped.
    [Fact]
    public void ChatMsgUIShowsRoomTextStartsOverDropsOldestAndShowsImages()
    {
        ChatMsgUI ui = OpenRoomChat();
        Say("喇叭", ChatChannel.WorldTrumpet);
        Say("舞团", ChatChannel.Regiment);
        Say("语音", ChatChannel.Room, ChatMessageType.Voice);
        // Trumpet, regiment and voice messages add no item to the room chat.
        Assert.Equal(1, Grid().childCount);
        ui.CleanMsg();
        ui.gameObject.SetActive(false);
        ui.gameObject.SetActive(true);
        Host.Frame();
        // After CleanMsg, re-enabling the chat replays from the start instead of appending, so the
        // greeting shows once, not twice.
        Assert.Equal(1, Grid().childCount);
        Assert.Equal("欢迎小雨进入房间2002", Item(0));

        for (int i = 1; i <= 30; i++)
            Say("消息" + i);
        Assert.Equal(30, Grid().childCount);
        // The greeting plus thirty messages is thirty-one, so the greeting went first and the
        // limit is thirty.
        Assert.Equal("消息1", Item(0));

        var info = new ChatInformation { messageBody = "a::12b::99c::40", chatExpand = { chatChannel = ChatChannel.System } };
        info.chatExpand.chatImageClickInfo = new ChatImageClickInfo { parament = 10002L };
        ChatMode.AddChatInfo(info);
        Host.Frame();
        Assert.Equal("消息2", Item(0));
        // One more item pushes 消息1 out; tokens 12 and 40 become images while ::99 stays text, so
        // the item reads a|12|b::99c|40.
        Assert.Equal("a|12|b::99c|40", Item(29));
        ChatImageClickInfo tapped = null;
        // ImageButtonEvent is static, so it is reset right after the tap to keep it out of other
        // tests.
        ChatUIBase.ImageButtonEvent = i => tapped = i;
        game.Click(Chat + "scrollRect/grid/chatItem(Clone)/chatItemText/40");
        ChatUIBase.ImageButtonEvent = null;
        // Tapping image 40 hands back the very click info object the message carried.
        Assert.Same(info.chatExpand.chatImageClickInfo, tapped);
    }

    // Each channel's prefix and game tag; ShowChatHistory fills the items that are there (a voice one turned
    // back to text) and hides the rest.
    [Fact]
    public void ChatUIBasePrefixesPerChannelAndShowChatHistoryReusesItems()
    {
        ChatMsgUI ui = OpenRoomChat();
        string Prefix(ChatChannel channel, ChatGameTag tag = ChatGameTag.normal) => (string)Call(ui, "ChatTextPrefix",
            new ChatInformation { chatExpand = { chatChannel = channel, chatGameTag = tag, Name = "阿杰" } });
        Assert.Equal("阿杰<color=#00deff>", Prefix(ChatChannel.Room));
        // A turntable tag on the trumpet channel wraps the name in images 40 and 42 and uses
        // orange.
        Assert.Equal("::40阿杰::42<color=#ffae00>", Prefix(ChatChannel.WorldTrumpet, ChatGameTag.turntable));
        Assert.Equal("阿杰<color=#ff0000>", Prefix(ChatChannel.System));
        Assert.Equal("      <color=#ffae00>(喇叭)</color>阿杰：", ui.ChatVoicePrefix(new ChatInformation { chatExpand = { chatChannel = ChatChannel.WorldTrumpet, Name = "阿杰" } }));

        Transform item = game.Find(Chat).transform.Find("chatItem");
        var list = new List<ChatInformation>(ChatMode.roomChatInfoList);
        // The list is the greeting with a trumpet voice message in front and two room messages
        // after, four in all.
        list.Insert(0, new ChatInformation { messageType = ChatMessageType.Voice, chatExpand = { chatChannel = ChatChannel.WorldTrumpet } });
        list.Add(new ChatInformation { messageBody = "二", chatExpand = { chatChannel = ChatChannel.Room, Name = "阿杰" } });
        list.Add(new ChatInformation { messageBody = "三", chatExpand = { chatChannel = ChatChannel.Room, Name = "阿杰" } });
        Call(ui, "ShowChatHistory", list, Grid(), item);
        Transform first = Grid().GetChild(0);
        Assert.Equal(4, Grid().childCount);
        // Only "三" remains, so the second call must reuse item 0 and hide the other three rather
        // than destroy them.
        list.RemoveRange(0, 3);
        Call(ui, "ShowChatHistory", list, Grid(), item);
        Host.Frame();
        Assert.Same(first, Grid().GetChild(0));
        Assert.Equal("三", Item(0));
        // The reused item held the voice message and is now switched back to text, with the voice
        // parts and Img_laba hidden.
        Assert.Equal(new[] { true, false, false }, new[] { "chatItemText", "chatItemVoice", "Img_laba" }.Select(n => first.Find(n).gameObject.activeSelf));
        Assert.Equal(new[] { true, false, false, false }, Enumerable.Range(0, 4).Select(i => Grid().GetChild(i).gameObject.activeSelf));
    }

    // Playing a voice message marks it read in its channel's list and in the list of all, mutes the game
    // while it plays and turns the sound back on after.
    [Fact]
    public void VoiceItemMarksReadMutesWhilePlayingAndRestoresVolume()
    {
        ChatMsgUI ui = OpenRoomChat();
        Say("voice-1", ChatChannel.Room, ChatMessageType.Voice);
        ChatInformation voice = ChatMode.roomChatInfoList[1];
        // ShowChatHistory draws the voice message into an item, since the room chat itself shows
        // no voice items.
        Call(ui, "ShowChatHistory", new List<ChatInformation> { voice }, Grid(), game.Find(Chat).transform.Find("chatItem"));
        Host.Frame();
        string button = Chat + "scrollRect/grid/chatItem(Clone)/chatItemVoice/Lbl_prefix/VoiceButton";
        Assert.Equal("<color=#5fff57>(房间)</color>阿杰：", game.Text(Chat + "scrollRect/grid/chatItem(Clone)/chatItemVoice/Lbl_prefix"));
        Assert.Equal("2''", game.Text(button + "/Text"));
        // hongdian marks the message as unread.
        Assert.NotNull(game.Find(button + "/hongdian"));

        game.Click(button);
        // Clicking mutes the AudioListener at once and marks the message read both here and in
        // allChatInfoList.
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(ChatMode.allChatInfoList.Single(i => i.msgID == voice.msgID).isRead && voice.isRead);
        Assert.Null(game.Find(button + "/hongdian"));
        Assert.NotNull(game.Find(button + "/AnimatorYuyin"));
        Host.Wait(1.5f);
        Assert.Equal(0f, AudioListener.volume);
        // Still muted at 1.5 s, the volume returns to 1 within the next second, in line with the 2
        // s duration.
        Assert.True(game.RunUntil(() => AudioListener.volume == 1f, 1f));
        Host.Frame();
        Assert.NotNull(game.Find(button + "/StaticYuyin"));
        Assert.Null(game.Find(button + "/AnimatorYuyin"));
    }
}
