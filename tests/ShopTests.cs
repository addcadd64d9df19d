using System;
using System.Collections.Generic;
using System.Linq;
using protocol.v2;
using UnityEngine;
using Xunit;
using Cat = CharacterElement.ElementCategory;

public class ShopTests : IDisposable
{
    readonly GameFixture game = new GameFixture();
    public void Dispose() => game.Dispose();

    const string shop = "Canvas/ShopUI/";
    const string list = shop + "Comp_bottonUI/ListView/ListView/grid";

    ShopUI Shop => game.Find("Canvas/ShopUI").GetComponent<ShopUI>();
    string CartCount => game.Text(shop + "Comp_topUI/Btn_shoppingCart/Img_carItemNum/Lbl_carItemNum");
    string Layer(string category) => game.Find(shop + "Comp_topUI/Comp_dressRoot/Comp_equipsVipBox/Comp_equipsBox/" + category)
        ?.GetComponent<UnityEngine.UI.RawImage>()?.texture?.name;
    string LastPrompt => game.Find("Canvas").GetComponentsInChildren<MessageBox>().LastOrDefault(b => b.name == "Prompt")
        ?.transform.Find("Lbl_Content").GetText();
    static StoreConfigData Store(string code) => GameManager.Instance.ConfigManager.StoreConfig.GetStoreConfigDataByCode(code);

    void OpenShop(Action<System.Text.Json.Nodes.JsonNode> edit = null)
    {
        game.EditData(d => { d["players"][0]["lastRoomId"] = 0; edit?.Invoke(d["players"][0]); });
        game.Login();
        Assert.True(game.Click("Canvas/MainUI/Btn_shop"));
        Host.Frame();
        Assert.True(game.Click(shop + "GuideUI/mask"));
        Host.Frame();
    }

    void Filter(string label)
    {
        game.Tap(shop + "Comp_bottonUI/Btn_filtrate");
        game.Tap(shop + "Panel_filtrate/Btn_" + label);
    }

    // The shown list entry of that name.
    void Pick(string name)
    {
        Transform grid = game.Find(list).transform;
        GameObject entry = Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).gameObject)
            .Single(e => e.activeSelf && e.transform.Find("Lbl_name").GetText() == name);
        Assert.True(Host.Click(entry));
        Host.Frame();
    }

    // The cart's buy, and the shop once its answer and notices are in.
    void BuyCart()
    {
        game.Tap(shop + "ShoppingCarUI/Btn_buy");
        Assert.True(game.RunUntil(() => game.Find(shop + "ShoppingCarUI") == null));
    }

    // Two pieces of two categories go on the character and into the cart; saving opens the cart, whose
    // purchase takes their gold water and saves the outfit; in the backpack an expired piece is renewed for its
    // first duration; a cart beyond the balance is refused and leaves it as it was.
    [Fact]
    public void PickedPiecesAreBoughtAndSavedExpiredOneRenewedAndShortBalanceRefused()
    {
        OpenShop(p => p["money"] = 50);
        Filter("eye");
        Pick("桃花眼");
        Filter("hairOrnament");
        Pick("花环");
        Assert.Equal("2", CartCount);
        Assert.True(game.RunUntil(() => Layer("EYE") == "eye_f2" && Layer("HAIR_2_ORNAMENT") == "hairOrn_f2"));

        game.Tap(shop + "Comp_topUI/Comp_dressRoot/Btn_saveEquip");
        Assert.Equal("45", game.Text(shop + "ShoppingCarUI/Img_diamond/Lbl_diamondNum"));
        Assert.Equal("0", game.Text(shop + "ShoppingCarUI/Img_gold/Lbl_goldNum"));
        BuyCart();
        Assert.True(game.RunUntil(() => LastPrompt == "保存装扮成功"));
        Assert.Equal("5", game.Text(shop + "Comp_topUI/Img_diamond/Lbl_diamondNum"));
        Assert.Contains(DataPool.Instance.localPlayer.equips.equipMap, e => e.key == (int)Cat.EYE && e.value == "eye_f2");
        Assert.Contains(DataPool.Instance.myItems, i => i.Info.code == "hairOrn_f2");
        Assert.Null(CartCount);

        game.Tap(shop + "Comp_bottonUI/Comp_ButtonGroup/Btn_backpackDress");
        Filter("ear");
        Assert.Equal("已过期", game.Text(list + "/Comp_item0/Lbl_time"));
        Pick("珍珠耳环");
        Assert.Null(Layer("EAR"));
        game.Tap(shop + "Comp_topUI/Comp_dressRoot/Comp_backpackButtonRootInDressPage/Btn_renew");
        game.Tap(shop + "Comp_topUI/Btn_shoppingCart");
        BuyCart();
        Assert.True(game.RunUntil(() => game.Text(list + "/Comp_item0/Lbl_time") == "7天"));
        Assert.Equal("4867", game.Text(shop + "Comp_topUI/Img_gold/Lbl_goldNum"));

        game.Tap(shop + "Comp_bottonUI/Comp_ButtonGroup/Btn_shopDress");
        Pick("洛丽塔套装");
        game.Tap(shop + "Comp_topUI/Btn_shoppingCart");
        BuyCart();
        Assert.Equal("余额不足，购买失败", LastPrompt);
        Assert.Equal("5", game.Text(shop + "Comp_topUI/Img_diamond/Lbl_diamondNum"));
        Assert.DoesNotContain(DataPool.Instance.myItems, i => i.Info.code == "suit_f1");
    }

    // The cart counts a code once: cloth A and B with other A, A and C give B, A, C (the comment's example).
    [Fact]
    public void RealCartListDropsEachClothMatchedByAnOtherEntryOnce()
    {
        OpenShop();
        StoreConfigData a = Store("eye_f2"), b = Store("hairOrn_f2"), c = Store("horn");
        ShopUI ui = Shop;
        ui.clothCartList[Cat.EYE] = a;
        ui.clothCartList[Cat.HAIR_2_ORNAMENT] = b;
        ui.otherCartList.AddRange(new[] { a, a, c });
        Assert.Equal(new[] { b, a, c }, ui.RealCartList());
        Assert.Equal(3, ui.otherCartList.Count);
    }

    // An owned piece is worn without entering the cart; a piece that hides categories takes them out of it.
    [Fact]
    public void OwnedPiecesStayOutOfTheCartAndHiddenCategoriesLeaveIt()
    {
        OpenShop();
        ShopUI ui = Shop;
        ui.OnShopDressChange(Store("hair_f2"));
        Assert.False(ui.clothCartList.ContainsKey(Cat.HAIR));
        ui.OnShopDressChange(Store("hairOrn_f2"));
        ui.OnShopDressChange(Store("eye_f2"));
        Assert.Equal(2, ui.clothCartList.Count);
        ui.OnShopDressChange(Store("cover_f1"));
        Assert.Equal(new[] { Cat.EYE }, ui.clothCartList.Keys);
        Assert.True(game.RunUntil(() => Layer("HAIR") == "hair_f2"));
    }

    // A duplicate pays recycleMul of its last price for each extra copy: 100 * 0.3 for two extra frames gives 60
    // gold (the comment's example), and the copies go down to one.
    [Fact]
    public void RecyclingADuplicatePaysForEachExtraCopy()
    {
        OpenShop();
        game.Tap(shop + "Comp_bottonUI/Comp_ButtonGroup/Btn_backpackDress");
        Filter("rahmen");
        Assert.Equal("x3", game.Text(list + "/Comp_item0/Lbl_num"));
        Pick("经典相框");
        game.Tap(shop + "Comp_topUI/Comp_dressRoot/Comp_backpackButtonRootInDressPage/Btn_recycle");
        Assert.Equal("此重复物品可分解成\n金币：60,金水：0,\n您是否确定分解", game.Text("Canvas/MessageBox/Lbl_Content"));
        game.Tap("Canvas/MessageBox/Btn_OK");
        Assert.True(game.RunUntil(() => game.Text(shop + "Comp_topUI/Img_gold/Lbl_goldNum") == "5060"));
        Assert.True(game.RunUntil(() => game.Find(list + "/Comp_item0/Lbl_num") == null));
        Assert.Equal(1, DataPool.Instance.myItems.Single(i => i.Info.code == "rahmen_1").Count);
    }

    // Back asks before emptying a cart, then before dropping an unsaved outfit, and else leaves at once.
    [Fact]
    public void BackAsksForACartThenForAnUnsavedOutfitElseLeaves()
    {
        OpenShop();
        string revert = shop + "Comp_topUI/Comp_dressRoot/Btn_revertEquip", back = shop + "Comp_backgroundUi/Btn_back";
        Filter("eye");
        Pick("桃花眼");
        game.Tap(back);
        Assert.Equal("退出将会清空购物车物品，\n是否离开?", game.Text("Canvas/MessageBox/Lbl_Content"));
        game.Tap("Canvas/MessageBox/Btn_Cancel");
        game.Tap(revert);
        Filter("hair");
        Pick("双马尾");
        game.Tap(back);
        Assert.Equal("装扮暂未保存，是否离开？", game.Text("Canvas/MessageBox/Lbl_Content"));
        game.Tap("Canvas/MessageBox/Btn_Cancel");
        Assert.NotNull(game.Find("Canvas/ShopUI"));
        game.Tap(revert);
        game.Tap(back);
        Assert.Null(game.Find("Canvas/MessageBox"));
        Assert.NotNull(game.Find("Canvas/MainUI"));
    }

    // Taking off a category that can't go bare puts the saved piece back on, also one with no store entry; one
    // that can is taken off.
    [Fact]
    public void TakeOffPutsTheSavedPieceBackWhereTheCategoryCannotBeBare()
    {
        OpenShop();
        ShopUI ui = Shop;
        ui.OnShopDressChange(Store("hair_f2"));
        ui.OnShopDressChange(Store("hairOrn_f2"));
        bool called = false;
        ui.TakeOffElementCategory(Store("hair_f2"), () => called = true);
        Assert.True(called);
        Assert.Equal("hair_f1", ui.currentStoreConfigData.code);
        ui.TakeOffElementCategory(Store("hairOrn_f2"), null);
        Assert.True(game.RunUntil(() => Layer("HAIR") == "hair_f1"));
        Assert.False(game.Find(shop + "Comp_topUI/Comp_dressRoot/Comp_equipsVipBox/Comp_equipsBox/HAIR_2_ORNAMENT")?.activeSelf ?? false);
        Assert.Empty(ui.clothCartList);

        ui.OnShopDressChange(Store("hair_f2"));
        Assert.True(game.RunUntil(() => Layer("HAIR") == "hair_f2"));
        ((Dictionary<string, StoreConfigData>)typeof(StoreConfig).GetField("dataByCode", System.Reflection.BindingFlags.NonPublic
            | System.Reflection.BindingFlags.Instance).GetValue(GameManager.Instance.ConfigManager.StoreConfig)).Remove("hair_f1");
        ui.TakeOffElementCategory(Store("hair_f2"), null);
        Assert.True(game.RunUntil(() => Layer("HAIR") == "hair_f1"));
    }
}
