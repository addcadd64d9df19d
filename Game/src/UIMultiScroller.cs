using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A list that scrolls vertically: its content is its first child, whose first child is the row
/// template (kept inactive). Each row is a copy of it, stacked below the last and handed with its index
/// to the update callback; the end of a drag calls onEndDrag (where a list loads its next page).
/// </summary>
public class UIMultiScroller : ScrollRect
{
    private GameObject template;
    private Action<UIMultiScrollIndex, int> onUpdate;
    private Action onEndDrag;
    private int count;

    protected override void Awake()
    {
        content = transform.GetChild(0).GetComponent<RectTransform>();
        template = content.GetChild(0).gameObject;
        template.SetActive(false);
    }

    public void InitListView(int count, Action<UIMultiScrollIndex, int> onUpdate, Action onEndDrag)
    {
        this.onUpdate = onUpdate;
        this.onEndDrag = onEndDrag;
        content.DestroyCopies(template);
        this.count = 0;
        content.anchoredPosition = Vector2.zero;
        AddItemList(count);
    }

    /// <summary>Adds n rows after the last, keeping the scroll position.</summary>
    public void AddItemList(int n)
    {
        float height = template.GetComponent<RectTransform>().sizeDelta.y;
        for (int i = 0; i < n; i++, count++)
        {
            GameObject row = StaticFuntion.CreatePrefab(template, content);
            row.name = template.name + count;
            row.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -height * count);
            row.SetActive(true);
            onUpdate(row.GetOrAdd<UIMultiScrollIndex>(), count);
        }
        content.sizeDelta = new Vector2(content.sizeDelta.x, height * count);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (onEndDrag != null)
        {
            onEndDrag();
        }
    }
}
