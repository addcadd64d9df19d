/*
 * Shows an item tooltip with icon, name and short description. ShowUI loads the panel and calls
 * SetData, which places the card just above the given position and shifts it back inside fixed
 * bounds. Releasing the left mouse button anywhere destroys it.
 */
using UnityEngine;
using protocol.v2;

public class MiniItemShowUI : UIBase
{
    private RectTransform self;
    private RectTransform Comp_item;




    #region Init

    private void Awake()
    {
        self = transform.GetComponent<RectTransform>();
        Comp_item = transform.Find("Comp_item").GetComponent<RectTransform>();
        Debug.Log(transform.GetComponent<RectTransform>().rect);
    }

    public override void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Destroy(gameObject);
        }
    }

    protected override void InitUI()
    {


    }
    #endregion


    public void SetData(string code, Vector3 itemPos)
    {
        Transform Img_IconBox = Comp_item.transform.Find("Img_IconBox");
        // Looks up the display data by item code in the item config.
        ItemInfo itemInfo = GameManager.Instance.ConfigManager.ItemConfig.GetItemInfo(code);

        ItemIconView.GetOrCreateIconView(Img_IconBox, itemInfo.icon, ItemIconView.IconSize.Large);
        Comp_item.Find("Lbl_name").SetText(itemInfo.name);
        Comp_item.Find("Lbl_des").SetText(itemInfo.miniItemDes);
        // Lifted 10 units above the item's position before the bounds checks run.
        Comp_item.position = itemPos + new Vector3(0, 10);

        // Each check compares one edge against ±375 horizontally or ±667 vertically, less a
        // 30-unit inset, and moves the card by the overshoot. For example, offsetMin.x of -360
        // gives -15, so the card moves 15 to the right.
        var margin = Comp_item.offsetMin.x + 375f - 30;

        if(margin < 0)
        {
            Comp_item.anchoredPosition -= new Vector2(margin, 0);
        }

        margin = Comp_item.offsetMin.y + 667f - 30;

        if (margin < 0)
        {
            Comp_item.anchoredPosition -= new Vector2(0, margin);
        }

        // For example, offsetMax.x of 360 gives 15, so the card moves 15 to the left.
        margin = Comp_item.offsetMax.x - 375f + 30;

        if (margin > 0)
        {
            Comp_item.anchoredPosition -= new Vector2(margin, 0);
        }

        margin = Comp_item.offsetMax.y - 667f + 30;

        if (margin > 0)
        {
            Comp_item.anchoredPosition -= new Vector2(0, margin);
        }
    }


    public static void ShowUI(string code, Vector3 itemPos)
    {
        GameManager.Instance.GUIManager.LoadChildUI<MiniItemShowUI>("MiniItemShowUI", (script) =>
        {

            script.SetData(code, itemPos);
        });
    }
}
