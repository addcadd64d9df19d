using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ActivityTests : IDisposable
{
    readonly GameFixture game = new GameFixture();
    public void Dispose() => game.Dispose();

    const string carousel = "Canvas/MainUI/ActivityDisplayUI/";

    void Hall()
    {
        game.EditData(d => d["players"][0]["lastRoomId"] = 0);
        game.Login();
    }

    void Frames(string click = null)
    {
        if (click != null) Assert.True(game.Click(click));
        Host.Frames(20);
    }

    // The carousel shows the dot of the banner in the centre.
    int Dot()
    {
        Transform[] dots = game.Find(carousel + "ScrollRect/Comp_dots").GetComponentsInChildren<Transform>().Where(t => t.name == "Img_dotitem(Clone)").ToArray();
        return Array.FindIndex(dots, d => d.Find("Img_dot") != null);
    }

    // Back to the bare hall: full screens popped, the hall's popups closed.
    void BackToHall()
    {
        GUIManager gui = GameManager.Instance.GUIManager;
        while (gui.GetTopUIObj().name != "MainUI") gui.PopUI();
        foreach (UIBase popup in game.Find("Canvas/MainUI").GetComponentsInChildren<UIBase>().Where(u => u.name != "MainUI"))
            UnityEngine.Object.Destroy(popup.gameObject);
        Host.Frames(2);
    }

    // A banner and a dot per campaign, the dot following the banner that a drag settles on; "enter" follows
    // the centred campaign's goToUIType to its screen, or shows its tip, and closes the carousel.
    [Fact]
    public void EnterFollowsEachCampaignAndTheDotFollowsTheCentredBanner()
    {
        Hall();
        Frames("Canvas/MainUI/Btn_activity");
        Assert.Equal(10, game.Find(carousel + "ScrollRect/scrollRectGrid").transform.childCount);
        Assert.Equal(0, Dot());
        Assert.True(Host.Drag(carousel + "ScrollRect", -700, 0));
        Frames();
        Assert.Equal(1, Dot());
        Host.Drag(carousel + "ScrollRect", 200, 0);
        Frames();
        Assert.Equal(1, Dot());

        string[] opened = { "Canvas/ShopUI", "Canvas/TournamentUI", "Canvas/VipUI", "Canvas/FriendUI", "Canvas/MainUI/PersionalInfoUI",
            carousel, null, "Canvas/MainUI/TrumpetUI", "Canvas/MainUI/QuickJoinUI", "Canvas/Prompt" };
        for (int i = 0; i < opened.Length; i++)
        {
            BackToHall();
            Frames("Canvas/MainUI/Btn_activity");
            Host.Drag(carousel + "ScrollRect", -600 * i, 0);
            Frames();
            Assert.Equal(i, Dot());
            GameObject shown = game.Find("Canvas/MainUI/ActivityDisplayUI");
            Frames(carousel + "Btn_enter");
            Assert.False(shown);
            if (opened[i] == null) Assert.True(KTPlay.IsShowing);
            else Assert.NotNull(game.Find(opened[i]));
        }
        Assert.Equal("首次充值即送豪华礼包", game.Text("Canvas/Prompt/Lbl_Content"));
    }

    // The carousel opens neither without campaigns nor in a room.
    [Fact]
    public void CarouselOpensNeitherWithoutCampaignsNorInARoom()
    {
        game.Boot();
        Assert.True(game.RunUntil(() => game.Find("Canvas/RoomUI") != null));
        Frames();
        ActivityDisplayUI.ShowUI();
        Frames();
        Assert.Empty(game.Find("Canvas").GetComponentsInChildren<ActivityDisplayUI>(true));
        Frames("Canvas/RoomUI/Btn_exit");
        GameManager.Instance.ConfigManager.SystemSettingConfig.activityConfig.salesCampaignList.Clear();
        Frames("Canvas/MainUI/Btn_activity");
        Assert.Empty(game.Find("Canvas").GetComponentsInChildren<ActivityDisplayUI>(true));
    }

    // The hall's routes: the friends and their applicants, the player's own profile, and a message through the
    // world trumpet, which takes a horn and arrives on the world trumpet channel.
    [Fact]
    public void FriendsProfileAndTrumpetFromTheHall()
    {
        Hall();
        Frames("Canvas/MainUI/Btn_friend");
        Assert.Equal("阿杰 婷婷", string.Join(" ", game.Find("Canvas/FriendUI/listview/grid").GetComponentsInChildren<UnityEngine.UI.Text>()
            .Where(t => t.name == "Lbl_name").Select(t => t.text)));
        Frames("Canvas/FriendUI/Btn_apply");
        Assert.Equal("1", game.Text("Canvas/FriendUI/Btn_apply/Img_redPoint/Text"));
        Assert.Equal("浩然", game.Text("Canvas/FriendUI/listview/grid/Comp_friendItem0/Lbl_name"));
        Frames("Canvas/FriendUI/Btn_back");

        Frames("Canvas/MainUI/Btn_persion");
        Assert.Equal(("小雨", "VIP1"), (game.Text("Canvas/MainUI/PersionalInfoUI/Lbl_name"), game.Text("Canvas/MainUI/PersionalInfoUI/Lbl_vipLevel")));
        BackToHall();

        Frames("Canvas/MainUI/Btn_trumpet");
        Assert.True(Host.Type("Canvas/MainUI/TrumpetUI/Input_msg", "周末一起玩"));
        Frames("Canvas/MainUI/TrumpetUI/Btn_send");
        Assert.True(game.RunUntil(() => game.Text("Canvas/MainUI/TrumpetUI/listview/grid/Comp_msgItem0/Lbl_msg") == "小雨: 周末一起玩"));
        Assert.Equal(ChatChannel.WorldTrumpet, ChatMode.WorldTrumpetChatInfoList.Single().chatExpand.chatChannel);
        Assert.True(game.RunUntil(() => DataPool.Instance.myItems.Single(i => i.Info.code == "horn").Count == 1));
    }

    // The item card stands above the spot and is pushed back inside a 30-unit margin from the left, the
    // bottom, the right and the top (offsetMin.x -360 moves 15 right, as the comment says); a release closes it.
    [Fact]
    public void ItemCardIsPushedInsideTheScreenAndAReleaseClosesIt()
    {
        Hall();
        // Spots (in screen units) that put the 300 x 200 card 15 and 13 units past each margin.
        var cases = new (Vector3 spot, Func<RectTransform, float> edge, float inside)[]
        {
            (new Vector3(165, 657), r => r.offsetMin.x, -345),
            (new Vector3(375, 107), r => r.offsetMin.y, -637),
            (new Vector3(585, 657), r => r.offsetMax.x, 345),
            (new Vector3(375, 1207), r => r.offsetMax.y, 637),
        };
        foreach (var (spot, edge, inside) in cases)
        {
            MiniItemShowUI.ShowUI("horn", spot);
            Host.Frames(2);
            RectTransform card = game.Find("Canvas/MainUI/MiniItemShowUI/Comp_item").GetComponent<RectTransform>();
            Assert.Equal(inside, edge(card), 3);
            Assert.Equal("喇叭", game.Text("Canvas/MainUI/MiniItemShowUI/Comp_item/Lbl_name"));
            game.Tap("Canvas/MainUI/Lbl_name");
            Assert.Null(game.Find("Canvas/MainUI/MiniItemShowUI"));
        }
    }
}
