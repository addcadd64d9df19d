using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LoginTests : IDisposable
{
    readonly GameFixture game = new GameFixture();
    public void Dispose() => game.Dispose();

    string[] Logins() => game.ServerLog().Where(l => l.StartsWith("login")).ToArray();

    // The first start logs in through WeChat and stores the server's token; a restart logs in with that token.
    [Fact]
    public void WeChatThenStoredTokenLoginsReachTheHall()
    {
        game.EditData(d => d["players"][0]["lastRoomId"] = 0);
        game.Login();
        Assert.Equal("小雨", game.Text("Canvas/MainUI/Lbl_name"));
        Assert.Null(game.Find("Canvas/UpdateAssetBundleUI"));
        string token = PlayerPrefs.GetString(WeChatPlatform.refreshTokenKey);
        Assert.NotEmpty(token);

        game.Reset();
        game.Start();
        Assert.True(game.RunUntil(() => game.Find("Canvas/MainUI") != null));
        Host.Frame();
        Assert.Equal("小雨", game.Text("Canvas/MainUI/Lbl_name"));
        Assert.Equal(new[] { "login by code", "login by refresh token" }, Logins());
        Assert.NotEqual(token, PlayerPrefs.GetString(WeChatPlatform.refreshTokenKey));
    }

    // A stored token that the server does not know, and no WeChat code, is refused: the player is told, the
    // token is dropped and the next start asks WeChat again.
    [Fact]
    public void UnknownTokenWithoutCodeIsRefused()
    {
        game.EditData(d => d["players"][0]["lastRoomId"] = 0);
        PlayerPrefs.SetString(WeChatPlatform.refreshTokenKey, "stale");
        game.Boot();
        Assert.True(game.RunUntil(() => game.Text("Canvas/MessageBox/Lbl_Content") == "登录失败"));
        Host.Frames(5);
        Assert.Null(game.Find("Canvas/MainUI"));
        Assert.Equal(new[] { "login refused" }, Logins());
        Assert.Equal("", PlayerPrefs.GetString(WeChatPlatform.refreshTokenKey));

        game.Reset();
        game.Start();
        Assert.True(game.RunUntil(() => game.Find("Canvas/MainUI") != null));
        Assert.Equal(new[] { "login refused", "login by code" }, Logins());
    }
}
