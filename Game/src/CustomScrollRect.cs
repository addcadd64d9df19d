using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A carousel: the banners (the active children of its scrollRectGrid) stand side by side, one
/// view wide each. CenterChild glides to a banner and a drag settles on the nearest one; onCenter
/// gets the banner once it stands in the centre.
/// </summary>
public class CustomScrollRect : ScrollRect
{
    private const float GlidePerFrame = 0.3f;

    public int maxNum;
    public Action<Transform> onCenter;

    private readonly List<Transform> items = new List<Transform>();
    private int target = -1;

    /// <summary>Takes the banners and lays them out; may run again, by hand and by the engine.</summary>
    public new void Start()
    {
        content = (RectTransform)transform.Find("scrollRectGrid");
        vertical = false;
        items.Clear();
        foreach (Transform child in content)
        {
            if (child.gameObject.activeSelf)
            {
                ((RectTransform)child).anchoredPosition = new Vector2(items.Count * Width, 0);
                items.Add(child);
            }
        }
    }

    private float Width
    {
        get { return ((RectTransform)transform).rect.width; }
    }

    public void CenterChild(int index)
    {
        int count = Math.Min(maxNum, items.Count);
        target = count == 0 ? -1 : Math.Max(0, Math.Min(index, count - 1));
        velocity = Vector2.zero;
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        CenterChild(Mathf.RoundToInt(-content.anchoredPosition.x / Width));
    }

    protected override void LateUpdate()
    {
        if (target < 0 || content == null)
        {
            return;
        }
        float x = content.anchoredPosition.x, to = -target * Width;
        x = Mathf.Abs(to - x) < 1f ? to : x + (to - x) * GlidePerFrame;
        content.anchoredPosition = new Vector2(x, content.anchoredPosition.y);
        if (x == to)
        {
            Transform centred = items[target];
            target = -1;
            if (onCenter != null)
            {
                onCenter(centred);
            }
        }
    }
}
