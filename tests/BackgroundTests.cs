using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class BackgroundTests : IDisposable
{
    readonly GameFixture game = new GameFixture();
    public void Dispose() => game.Dispose();

    const string bg = "Canvas/MainUI/Comp_background/";

    // The player drags the hall's background sideways by dx and lets go without a fling.
    void Drag(float dx)
    {
        ScrollRect scroll = game.Find(bg).GetComponent<ScrollRect>();
        var e = new PointerEventData(null) { button = PointerEventData.InputButton.Left, delta = new Vector2(dx, 0) };
        scroll.OnBeginDrag(e);
        scroll.OnDrag(e);
        e.delta = Vector2.zero;
        scroll.OnDrag(e);
        scroll.OnEndDrag(e);
        Host.Frames(3);
    }

    // grid, then the tiers back to front.
    float[] Xs() => new[] { "grid", "Comp_root/Comp_fourTier", "Comp_root/Comp_threeTier", "Comp_root/Comp_secondTier", "Comp_root/Comp_firstTier" }
        .Select(p => (float)Math.Round(game.Find(bg + p).GetComponent<RectTransform>().anchoredPosition.x, 3)).ToArray();

    // The tiers follow the grid (the third at 0.9, the first at 1.1 of its shift); an arrow hides once the
    // grid reaches the edge it points to, and stays hidden.
    [Fact]
    public void TiersFollowGridAtTheirFactorsAndArrowHidesAtItsEdge()
    {
        game.EditData(d => d["players"][0]["lastRoomId"] = 0);
        game.Login();
        Drag(-100);
        Assert.Equal(new[] { -100f, -100f, -90f, -100f, -110f }, Xs());
        Assert.NotNull(game.Find(bg + "Img_arrowsLeft"));
        Assert.NotNull(game.Find(bg + "Img_arrowsRight"));

        Drag(-150);
        Assert.Equal(new[] { -200f, -200f, -180f, -200f, -220f }, Xs());
        Assert.Null(game.Find(bg + "Img_arrowsRight"));
        Assert.NotNull(game.Find(bg + "Img_arrowsLeft"));

        Drag(350);
        Assert.Equal(new[] { 150f, 150f, 135f, 150f, 165f }, Xs());
        Assert.Null(game.Find(bg + "Img_arrowsRight"));
        Assert.NotNull(game.Find(bg + "Img_arrowsLeft"));
        Drag(50);
        Assert.Null(game.Find(bg + "Img_arrowsLeft"));
    }
}
