using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RechargeTests : IDisposable
{
    readonly GameFixture game = new GameFixture();
    public void Dispose() => game.Dispose();

    const string vip = "Canvas/VipUI/";
    const string grid = vip + "Comp_scroll/grid/";

    // The recharge screen from the hall, after change (run once the configs are loaded).
    void OpenRecharge(int money, Action change = null)
    {
        game.EditData(d => { d["players"][0]["lastRoomId"] = 0; d["players"][0]["money"] = money; });
        game.Login();
        change?.Invoke();
        game.Tap("Canvas/MainUI/Btn_recharge");
    }

    string[] Texts(string path, string label)
    {
        Transform t = game.Find(path).transform;
        return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i)).Where(c => c.gameObject.activeSelf)
            .Select(c => c.Find(label).GetText()).ToArray();
    }

    // A gold pack is exchanged for gold water after a confirmation; the digits show the gold it gives.
    // A diamond pack's price reads "¥ 1,234" beside ten times it in digits, and paying for it through WeChat
    // ends unpaid. The VIP awards list each level above 0: equipment for ever or for days, the rest by count,
    // the other sex's items left out.
    [Fact]
    public void GoldPackExchangedDiamondPackEndsUnpaidAndVipAwardsListed()
    {
        OpenRecharge(300, () => GameManager.Instance.ConfigManager.StoreConfig.diamondList[0].dayPriceList[0].price = 1234);
        Assert.Equal("¥ 1,234", game.Text(grid + "Comp_diamondPanel/Comp_diamondGrid/Comp_diamondItem(Clone)/Lbl_diamondNum"));
        Transform digits = game.Find(grid + "Comp_diamondPanel/Comp_diamondGrid/Comp_diamondItem(Clone)/Lbl_diamondSpriteNum").transform;
        Assert.Equal("12340", string.Concat(Enumerable.Range(0, digits.childCount).Select(i => digits.GetChild(i).name)));
        Assert.Equal(new[] { "1000", "6000" }, game.Find(grid + "Comp_goldPanel/Comp_goldGrid").GetComponentsInChildren<NumberSprite>().Select(n => n.Number.ToString()));

        GameObject goldRow = game.Find(grid + "Comp_goldPanel/Comp_goldGrid").transform.GetChild(0).gameObject;
        Host.Click(goldRow);
        Host.Frames(2);
        Assert.Equal("确认使用10金水换取1000金币?", game.Text("Canvas/MessageBox/Lbl_Content"));
        game.Tap("Canvas/MessageBox/Btn_OK");
        Assert.True(game.RunUntil(() => game.Text(vip + "Comp_topUI/Img_gold/Lbl_goldNum") == "6000"));
        Assert.Equal("290", game.Text(vip + "Comp_topUI/Img_diamond/Lbl_diamondNum"));
        Assert.True(game.RunUntil(() => !goldRow));
        Assert.Equal(3, Texts(grid + "Comp_diamondPanel/Comp_diamondGrid", "Lbl_diamondNum").Length);

        bool? paid = null;
        string product = null;
        IosIap.GetInstance().Init((ok, id) => { paid = ok; product = id; });
        Host.Click(game.Find(grid + "Comp_diamondPanel/Comp_diamondGrid").transform.GetChild(0).gameObject);
        Host.Frame();
        game.Tap(vip + "Comp_payMeans/Btn_weChat");
        Assert.False(paid);
        Assert.Equal("{\"item\":\"pack_money_6\"}", product);
        Assert.Null(game.Find(vip + "Comp_payMeans"));
        Host.Wait(1);
        Assert.Equal((290, 6, 1), (DataPool.Instance.localPlayer.money, DataPool.Instance.localPlayer.rechargeNum, DataPool.Instance.localPlayer.vipLevel));

        game.Tap(grid + "Comp_vipPanel/Comp_selfData/Btn_seeVIP");
        const string rows = vip + "VipAwardUI/listview/grid";
        Assert.Equal(new[] { "VIP1", "VIP2", "VIP3" }, Texts(rows, "Img_vipNum/Lbl_vipnum"));
        Transform vip2 = game.Find(rows).transform.GetChild(1), vip3 = game.Find(rows).transform.GetChild(2);
        Assert.Equal(new[] { "花环 永久", "金币 x3000" }, Awards(vip2));
        Assert.Equal(new[] { "洛丽塔套装 30天", "喇叭 x10" }, Awards(vip3));
    }

    static string[] Awards(Transform row) => Enumerable.Range(1, row.childCount - 1).Select(i => row.GetChild(i))
        .Select(a => a.Find("Lbl_name").GetText() + " " + a.Find("Lbl_timeLimit").GetText() + a.Find("Lbl_num").GetText()).ToArray();

    // With too little gold water the exchange is refused before any request goes out.
    [Fact]
    public void ExchangeWithTooLittleGoldWaterSendsNothing()
    {
        OpenRecharge(5);
        Host.Click(game.Find(grid + "Comp_goldPanel/Comp_goldGrid").transform.GetChild(0).gameObject);
        Host.Frames(2);
        game.Tap("Canvas/MessageBox/Btn_OK");
        Assert.Equal("金水不足", game.Text("Canvas/Prompt/Lbl_Content"));
        Host.Wait(0.5f);
        Assert.DoesNotContain("< PlayerBuyItemRequest", game.ServerLog());
        Assert.Equal("5", game.Text(vip + "Comp_topUI/Img_diamond/Lbl_diamondNum"));
    }

    // The first-recharge popup lists the items for the player's sex, with counts above 1; confirming opens
    // the recharge screen and closes the popup.
    [Fact]
    public void FirstRechargeListsItemsForTheSexAndConfirmOpensRecharge()
    {
        game.EditData(d => d["players"][0]["lastRoomId"] = 0);
        game.Login();
        FirstRechargeUI.ShowUI();
        Host.Frames(2);
        const string popup = "Canvas/MainUI/FirstRechargeUI/";
        Assert.Equal(new[] { "icon/items@gold x2000", "icon/items@horn x5", "icon/items@cover_f1 " },
            Enumerable.Range(0, game.Find(popup + "listview/grid").transform.childCount).Select(i => game.Find(popup + "listview/grid").transform.GetChild(i))
                .Select(c => c.GetComponentInChildren<ItemIconView>().icon + " " + c.Find("Lbl_num").GetText()));
        game.Tap(popup + "Btn_sure");
        Assert.Null(game.Find("Canvas/MainUI"));
        Assert.NotNull(game.Find("Canvas/VipUI"));
        Assert.Empty(game.Find("Canvas/VipUI").GetComponentsInChildren<FirstRechargeUI>(true));
    }
}
