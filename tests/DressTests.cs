/*
 * Drives the dress-up code end to end. CustomizableCharacter builds layers from equip maps and
 * reference-counts element assets, DressPreview hangs prefabs on named bones, and SetFlowLight
 * animates a material frame by frame. The dress tests wait on the dressedUp callback through the
 * fixture, then inspect child layers, element objects and destroyed textures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using protocol.v2;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Cat = CharacterElement.ElementCategory;

public class DressTests : IDisposable
{
    readonly GameFixture game = new GameFixture();
    public void Dispose() => game.Dispose();

    /// <summary>
    /// Keys each entry by the category's integer value, since an IntStrME pair holds an int key and
    /// a string code.
    /// </summary>
    static EquipInfo Equip(params (Cat cat, string code)[] map)
    {
        var equip = new EquipInfo();
        foreach (var (cat, code) in map) equip.equipMap.Add(new IntStrME { key = (int)cat, value = code });
        return equip;
    }

    /// <summary>
    /// Child names in sibling order; with activeOnly, layers that were cleared but kept as inactive
    /// children are left out.
    /// </summary>
    static string[] Layers(Transform t, bool activeOnly) =>
        Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => !activeOnly || c.gameObject.activeSelf).Select(c => c.name).ToArray();

    // An equip map dresses the character: "0" and listed categories the map lacks are cleared, others stay;
    // a cover hides the hair ornaments; layers stack by categoryDepth; a released element frees its assets at zero.
    [Fact]
    public void ChangeDressLayersHidesAndReleases()
    {
        ConfigManager cm = game.Boot();
        var go = new GameObject("Char");
        go.transform.SetParent(game.Find("Canvas").transform, false);
        CustomizableCharacter ch = CustomizableCharacter.CreateEquips(go.transform);
        int dressed = 0;
        // Loading completes over later frames, so this count lets RunUntil wait for each
        // ChangeDress to finish.
        ch.dressedUp = () => dressed++;

        ch.ChangeDress(Equip((Cat.HAIR, "hair_f1"), (Cat.SUIT, "suit_f1"), (Cat.FEATURE, "face_f1"), (Cat.EAR, "ear_f1"),
            (Cat.EYE, "eye_f1"), (Cat.HAIR_2_ORNAMENT, "hairOrn_f2"), (Cat.HAIR_1_ORNAMENT, "hairOrn_f1")));
        Assert.True(game.RunUntil(() => dressed == 1));
        // Sibling order follows categoryDepth, not the order of the map, which lists SUIT second
        // and HAIR_2_ORNAMENT before HAIR_1_ORNAMENT.
        Assert.Equal(new[] { "FEATURE", "EYE", "HAIR", "EAR", "HAIR_1_ORNAMENT", "HAIR_2_ORNAMENT", "SUIT" }, Layers(go.transform, true));
        CharacterElement oldHair = ch.GetCurrent(Cat.HAIR);
        // The texture is kept aside because oldHair.objects is nulled once the element is
        // released.
        UnityEngine.Object oldTexture = oldHair.objects[0];

        // EAR is "0" and EYE is missing, so both clear; SUIT is missing too yet stays, and the
        // cover hides both hair ornaments.
        ch.ChangeDress(Equip((Cat.FEATURE, "face_f1"), (Cat.HAIR, "hair_f2"), (Cat.EAR, "0"),
            (Cat.HAIR_1_ORNAMENT, "hairOrn_f1"), (Cat.HAIR_2_ORNAMENT, "hairOrn_f2"), (Cat.COVERAGE, "cover_f1")));
        Assert.True(game.RunUntil(() => dressed == 2));
        Assert.Null(ch.GetCurrent(Cat.EAR));
        Assert.Null(ch.GetCurrent(Cat.EYE));
        Assert.NotNull(ch.GetCurrent(Cat.HAIR_1_ORNAMENT));
        Assert.Equal(new[] { "FEATURE", "HAIR", "COVERAGE", "SUIT" }, Layers(go.transform, true));
        // Cleared and hidden layers stay as inactive children, so the full list still holds all
        // eight.
        Assert.Equal(new[] { "FEATURE", "EYE", "HAIR", "EAR", "HAIR_1_ORNAMENT", "HAIR_2_ORNAMENT", "COVERAGE", "SUIT" }, Layers(go.transform, false));
        Assert.Equal("hair_f2", go.transform.Find("HAIR").GetComponent<RawImage>().texture.name);

        Assert.Null(oldHair.objects);
        // A destroyed Unity object compares as false, so this checks that the old texture was
        // freed.
        Assert.False(oldTexture);
        CharacterElement hair = ch.GetCurrent(Cat.HAIR);
        hair.AddRef();
        // The extra reference balances this Release, so the character's own reference still keeps
        // the assets loaded.
        hair.Release();
        Assert.NotNull(hair.objects);
        UnityEngine.Object texture = hair.objects[0];
        UnityEngine.Object.Destroy(go);
        // Destroy is deferred, so one frame lets the character's teardown drop the last reference.
        Host.Frame();
        Assert.Null(hair.objects);
        Assert.False(texture);

        // With a change pending, a destroy releases the outfit shown, and so does CleanRes, once.
        CustomizableCharacter Dressed()
        {
            var g = new GameObject("Char2");
            g.transform.SetParent(game.Find("Canvas").transform, false);
            CustomizableCharacter c = CustomizableCharacter.CreateEquips(g.transform);
            bool done = false;
            c.dressedUp = () => done = true;
            c.ChangeDress(Equip((Cat.HAIR, "hair_f1")));
            Assert.True(game.RunUntil(() => done));
            c.ChangeDress(Equip((Cat.HAIR, "hair_f2")));
            return c;
        }
        CustomizableCharacter pending = Dressed();
        // Destroying while hair_f2 is still pending must release the hair_f1 that was shown, which
        // leaves oldHair's objects null again.
        UnityEngine.Object.DestroyImmediate(pending.gameObject);
        Assert.Null(oldHair.objects);
        pending = Dressed();
        // The extra reference keeps the assets alive after CleanRes releases the character's own;
        // the later destroy must not release a second time, or they would be freed.
        oldHair.AddRef();
        pending.CleanRes();
        UnityEngine.Object.DestroyImmediate(pending.gameObject);
        Assert.NotNull(oldHair.objects);
        oldHair.Release();
        Assert.Null(oldHair.objects);
    }

    // A part set on a bone, at the prefab's offset from it, replaces the one there before; null only removes it;
    // other bones keep theirs.
    [Fact]
    public void PartOnBoneReplacesPrevious()
    {
        var root = new GameObject("Model");
        var pelvis = new GameObject("Bip001 Pelvis");
        pelvis.transform.SetParent(root.transform, false);
        var head = new GameObject("Bip001 Head");
        head.transform.SetParent(pelvis.transform, false);
        var spine = new GameObject("Bip001 Spine2");
        spine.transform.SetParent(root.transform, false);
        DressPreview preview = root.AddComponent<DressPreview>();
        var hatSlot = new DressPreview.PreviewInfo { bindSocket = "Bip001 Head" };
        var badgeSlot = new DressPreview.PreviewInfo { bindSocket = "Bip001 Spine2" };

        badgeSlot.SetPrefab(preview, new GameObject("Badge"));
        // The head sits at y 100, yet the hat's local position stays the prefab's (5, 0, 0), so
        // the part is placed relative to the bone.
        head.transform.localPosition = new Vector3(0, 100, 0);
        var hatPrefab = new GameObject("Hat");
        hatPrefab.transform.localPosition = new Vector3(5, 0, 0);
        GameObject hat = hatSlot.SetPrefab(preview, hatPrefab);
        Assert.Same(head.transform, hat.transform.parent);
        Assert.Equal(new Vector3(5, 0, 0), hat.transform.localPosition);
        hatSlot.SetPrefab(preview, new GameObject("Mask"));
        Assert.Equal(new[] { "Mask" }, Layers(head.transform, false));
        // The replaced hat is already destroyed by the time SetPrefab returns.
        Assert.False(hat);
        hatSlot.SetPrefab(preview, null);
        Assert.Equal(0, head.transform.childCount);
        Assert.Equal(new[] { "Badge" }, Layers(spine.transform, false));
    }

    // The sweep scrolls left, switches the glow off past -1.1 and restarts (glow on, back at -0.1) past -3.
    [Fact]
    public void FlowLightSweep()
    {
        var go = new GameObject("Glow");
        var material = new Material(Shader.Find("UI/Flowlight"));
        go.AddComponent<Image>().material = material;
        go.AddComponent<SetFlowLight>();
        var seen = new List<(float x, float power)>();
        for (int i = 0; i < 240; i++)
        {
            Host.Frame();
            seen.Add((material.GetTextureOffset("_FlowlightTex").x, material.GetFloat("_Power")));
        }
        Assert.Equal(3f, seen[0].power);
        int off = seen.FindIndex(s => s.power == 0f);
        // The glow goes off on the first frame whose offset passes -1.1.
        Assert.True(seen[off].x < -1.1 && seen[off - 1].x >= -1.1);
        int on = seen.FindIndex(off, s => s.power == 3f);
        // The restart jumps back to exactly -0.1 from an offset between -3 and -2.9.
        Assert.Equal(-0.1f, seen[on].x);
        Assert.InRange(seen[on - 1].x, -3f, -2.9f);
        Assert.All(seen.Skip(off).Take(on - off), s => Assert.True(s.x < -1.1));
        Assert.True(seen.FindIndex(on, s => s.power == 0f) > on);
    }
}
