using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RewardTests : IDisposable
{
    readonly GameFixture game = new GameFixture();
    public void Dispose() => game.Dispose();

    const string ui = "Canvas/MainUI/EntityawardUI/";
    const string form = ui + "Comp_Prompt/Comp_extractDeposit/";
    const string address = "Canvas/MainUI/ReceiverAddressUI/";

    void Open(Action<System.Text.Json.Nodes.JsonNode> edit = null)
    {
        game.EditData(d => { d["players"][0]["lastRoomId"] = 0; edit?.Invoke(d); });
        game.Login();
        EntityawardUI.ShowUI();
        Host.Frames(2);
    }

    // Fills the withdrawal form (opening it) and submits it.
    void Withdraw(string name, string account, string money)
    {
        if (game.Find(form) == null) game.Click(ui + "Comp_cash/Btn_showextractDeposit");
        Host.Type(form + "Input_name", name);
        Host.Type(form + "Input_zhifubao", account);
        Host.Type(form + "Input_money", money);
        game.Click(form + "Btn_extractDeposit");
    }

    // The rewards screen shows the balance; a withdrawal without a name or below the minimum goes nowhere,
    // one past the balance is refused by the server, a good one confirmed takes it from the wallet.
    [Fact]
    public void WithdrawalChecksTheFormAndTakesTheAmountFromTheWallet()
    {
        Open();
        Assert.Equal("12.00", game.Text(ui + "Comp_cash/Lbl_showdeposit"));
        Withdraw("", "a@b.cn", "10");
        Assert.Equal("*请输入真实姓名", game.Text(form + "Input_name/Lbl_nametooptip"));
        Withdraw("张三", "a@b.cn", "9.99");
        Assert.Equal("金额低于10.00元，不可提现", game.Text("Canvas/Prompt/Lbl_Content"));
        Assert.Null(game.Find(ui + "Comp_Prompt/Comp_confirmInfo"));

        foreach (string money in new[] { "20", "10.5" })
        {
            Withdraw("张三", "a@b.cn", money);
            Assert.Equal(money == "20" ? "20.00" : "10.50", game.Text(ui + "Comp_Prompt/Comp_confirmInfo/Lbl_confirmDeposit"));
            game.Click(ui + "Comp_Prompt/Comp_confirmInfo/Btn_confirm");
            Assert.True(game.RunUntil(() => game.Find(ui + "Comp_Prompt/Comp_tooltip") != null));
            game.Click(ui + "Comp_Prompt/Comp_tooltip/Btn_know");
            Assert.Equal(money == "20" ? "12.00" : "1.50", game.Text(ui + "Comp_cash/Lbl_showdeposit"));
        }
        Assert.Equal(150, DataPool.Instance.localPlayer.wallet);
    }

    // The form's fields are checked in order (the first empty one is named, those before it cleared); an
    // amount keeps two decimals at most.
    [Fact]
    public void FormChecksFieldsInOrderAndKeepsTwoDecimals()
    {
        Open();
        Withdraw("", "", "");
        Assert.Equal("*请输入真实姓名", game.Text(form + "Input_name/Lbl_nametooptip"));
        Assert.Equal("", game.Text(form + "Input_zhifubao/Lbl_zhifubaotooptip"));
        Withdraw("张三", "", "");
        Assert.Equal("", game.Text(form + "Input_name/Lbl_nametooptip"));
        Assert.Equal("*请输入支付宝账号", game.Text(form + "Input_zhifubao/Lbl_zhifubaotooptip"));
        Withdraw("张三", "a@b.cn", "");
        Assert.Equal("*请输入提现金额", game.Text(form + "Input_money/Lbl_moneytooptip"));
        Withdraw("张三", "a@b.cn", "10.129");
        Assert.Equal("10.12", game.Text(ui + "Comp_Prompt/Comp_confirmInfo/Lbl_confirmDeposit"));
    }

    // The first claim asks for the address (saved), the confirmation shows it, the server marks the prize
    // claimed (listed after the unclaimed); the next claim takes the saved address at once.
    [Fact]
    public void ClaimAsksAddressOnceAndTheServerMarksThePrizeClaimed()
    {
        Open(d => d["players"][0]["quests"][4]["state"] = 1);
        const string prizes = ui + "Comp_prize/ListView/grid/Comp_entityItem";
        const string site = ui + "Comp_Prompt/Comp_confirmsiteInfo/";
        Assert.Equal("蓝牙耳机", game.Text(prizes + "0/Lbl_name"));
        game.Tap(prizes + "0/Btn_get");
        Host.Type(address + "Input_name", "李四");
        Host.Type(address + "Input_phone", "13800000000");
        game.Click(address + "Comp_province/grid/Btn_province1");
        Host.Type(address + "Input_address", "天河路1号");
        game.Click(address + "Btn_submit");
        Assert.Equal(new[] { "李四", "13800000000", "广东省", "天河路1号", "蓝牙耳机" },
            new[] { "sitename", "sitephone", "siteprovince", "site", "siteprizename" }.Select(n => game.Text(site + "Lbl_" + n)));
        game.Click(site + "Btn_siteconfirm");
        Assert.True(game.RunUntil(() => game.Find(prizes + "1/Lbl_got") != null));
        Assert.Contains("prize of quest 101 to 李四 13800000000 广东省天河路1号", game.ServerLog());
        Assert.Equal("领取成功，奖品将在7个工作日内寄出", game.Text(ui + "Comp_Prompt/Comp_tooltip/Lbl_title"));

        game.Click(ui + "Comp_Prompt/Comp_tooltip/Btn_know");
        Assert.Null(game.Find(prizes + "1/Btn_get"));
        Assert.Equal("充电宝", game.Text(prizes + "0/Lbl_name"));
        game.Click(prizes + "0/Btn_get");
        Assert.Null(game.Find(address));
        Assert.Equal("天河路1号", game.Text(site + "Lbl_site"));
    }
}
