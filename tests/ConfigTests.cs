/*
 * Checks that the configs loaded at boot answer lookups with the expected values, and that
 * ElementDatabase reads every element field from JSON. Each test gets its own GameFixture, which
 * xUnit disposes after the test, so no state carries over between facts.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Cat = CharacterElement.ElementCategory;

public class ConfigTests : IDisposable
{
    readonly GameFixture game = new GameFixture();
    public void Dispose() => game.Dispose();

    // The configs of the downloaded bundle: items, store entries and lists, default dress, elements, cities.
    [Fact]
    public void BundleConfigsLookUp()
    {
        // Boot gives the ConfigManager that every lookup below reads from.
        ConfigManager cm = game.Boot();

        ItemConfig items = cm.ItemConfig;
        ItemInfo hair = items.GetItemInfo("hair_f1");
        Assert.Equal(("黑长直", 1007, 0, true), (hair.name, hair.childID, hair.needSex, hair.IsDress));
        Assert.True(items.GetItemInfo("horn").IsProps);
        // An unknown code gives null here, while the dress-id lookup below gives 0 for an unknown
        // one.
        Assert.Null(items.GetItemInfo("nothing"));
        Assert.Equal(2008, items.GetDressIDByItemID("hair_m2"));
        Assert.Equal(0, items.GetDressIDByItemID("horn_x"));
        Assert.Equal(27, items.DressList.Count);

        StoreConfig store = cm.StoreConfig;
        StoreConfigData pack = store.GetStoreConfigDataByCode("pack_money_30");
        Assert.Equal("300金水", pack.itemInfo.name);
        Assert.Equal(new[] { "hairOrn_f1", "hairOrn_m1" }, pack.giveItem.Select(g => g.code));
        // The day-price entries keep their config order, so the 0-day entry follows the 7-day one.
        Assert.Equal(new[] { 7, 0 }, store.GetStoreConfigDataByCode("hair_f1").dayPriceList.Select(p => p.day));
        Assert.Equal((3, 2, 2), (store.diamondList.Count, store.goldList.Count, store.propsList.Count));
        Assert.Equal(new[] { "hair_f1", "hair_f2" }, store.hairList[0].Select(d => d.code));
        Assert.Equal(new[] { "hairOrn_m1", "hairOrn_m2" }, store.hairOrnamentList[1].Select(d => d.code));
        Assert.Contains(store.allSellDressList[0], d => d.code == "rahmen_1");
        Assert.Contains(store.allSellDressList[1], d => d.code == "rahmen_1");
        // rahmen_1 sits in both sell lists, while suit_f1 is kept out of the one at index 1.
        Assert.DoesNotContain(store.allSellDressList[1], d => d.code == "suit_f1");

        // The unknown code keeps its slot as dress id 0 instead of being dropped, so the female
        // array keeps all three places.
        var dress = new DefaultDressConfig("{\"femaleDress\": [\"hair_f1\", \"nothing\", \"eye_f2\"], \"maleDress\": [\"hair_m2\"]}");
        Assert.Equal(new[] { 1007, 0, 1003 }, dress.femaleDress);
        Assert.Equal(new[] { 2008 }, dress.maleDress);

        CharacterElement cover = cm.ElementsDB.GetCharacterElementById(1012);
        Assert.Equal(("dress/cover_f1@cover_f1", Cat.COVERAGE), (cover.bundleName, cover.category));
        Assert.Equal(new[] { Cat.HAIR_1_ORNAMENT, Cat.HAIR_2_ORNAMENT }, cover.hideCategorys);

        var provinces = cm.CityConfig.GetProvince();
        Assert.Equal(new[] { "北京市", "广东省" }, provinces.Select(p => p.name));
        Assert.Equal(new[] { "广州市", "深圳市" }, provinces[1].citys.Select(c => c.name));
        Assert.Equal(new[] { "天河区", "越秀区" }, provinces[1].citys[0].county);
    }

    // Every field an element reads, defaults of missing ones, and a repeated id (the later wins the lookup).
    [Fact]
    public void ElementDatabaseFieldsAndDuplicateIds()
    {
        var db = new ElementDatabase();
        db.Load(@"[
            {""id"": 7, ""bundle"": ""dress/a@b"", ""materialName"": ""Glow"", ""sitEffectName"": ""Sit"", ""gender"": 1,
             ""category"": 60, ""addDepth"": 2, ""imagePos"": [3, -4.5], ""hideCategorys"": [80, 90]},
            {""id"": 8, ""bundle"": ""dress/c"", ""hideCategorys"": []},
            {""id"": 7, ""bundle"": ""dress/d"", ""hideCategorys"": []}]");

        // The repeated id 7 still adds a third element; only the lookup by id prefers the later
        // one.
        Assert.Equal(3, db.elements.Count);
        CharacterElement e = db.elements[0];
        // Category 60 reads as HAIR, and categoryDepth comes out as 62, the category plus addDepth
        // 2; gender 1 reads as Male.
        Assert.Equal(("dress/a@b", "Glow", "Sit", CharacterElement.CharacterGender.Male, Cat.HAIR, 62),
            (e.bundleName, e.materialName, e.sitEffectName, e.gender, e.category, e.categoryDepth));
        Assert.Equal(new Vector2(3, -4.5f), e.imagePos);
        Assert.Equal(new[] { Cat.HAIR_1_ORNAMENT, Cat.HAIR_2_ORNAMENT }, e.hideCategorys);

        CharacterElement bare = db.GetCharacterElementById(8);
        // Fields left out default to the Female gender, the INVALID category, a zero imagePos and
        // no added depth.
        Assert.Equal((CharacterElement.CharacterGender.Female, Cat.INVALID, Vector2.zero, 0),
            (bare.gender, bare.category, bare.imagePos, bare.addDepth));

        Assert.Equal("dress/d", db.GetCharacterElementById(7).bundleName);
        Assert.Null(db.GetCharacterElementById(9));
    }
}
