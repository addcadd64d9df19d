/*
 * Finds or creates the icon view under a parent box, sizes it by IconSize, and loads the named
 * sprite into its Image, so repeat calls on one box reuse a single view.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An item's icon under a box: icon names are "bundle@image" (icon/items@hair_f1).
/// </summary>
public class ItemIconView : MonoBehaviour
{
    public enum IconSize
    {
        Native,
        Large,
        ContainerSize,
    }

    private const float LargeSide = 120f;

    public string icon;

    /// <summary>
    /// The box's icon view (made on first use) showing icon at that size.
    /// </summary>
    public static ItemIconView GetOrCreateIconView(Transform parent, string icon, IconSize size)
    {
        // Inactive children count too, so a hidden view is reused rather than a second one added.
        ItemIconView view = parent.GetComponentInChildren<ItemIconView>(true);
        if (view == null)
        {
            GameObject go = new GameObject("ItemIconView");
            go.transform.SetParent(parent, false);
            go.AddComponent<Image>();
            view = go.AddComponent<ItemIconView>();
        }
        view.icon = icon;
        Image image = view.GetComponent<Image>();
        RectTransform rect = view.GetComponent<RectTransform>();
        if (size == IconSize.Large)
        {
            rect.sizeDelta = new Vector2(LargeSide, LargeSide);
        }
        else if (size == IconSize.ContainerSize)
        {
            // Copies the box's size at call time; a later resize of the box is not followed.
            rect.sizeDelta = parent.GetComponent<RectTransform>().rect.size;
        }
        // For "icon/items@hair_f1", at is 10, giving bundle "icon/items" and image "hair_f1"; with
        // no '@', at is -1 and both parts are the whole name.
        int at = icon.LastIndexOf('@');
        AtlasCollection.LoadSprite(at > 0 ? icon.Substring(0, at) : icon, icon.Substring(at + 1), image);
        // Native size comes from the image's sprite, so it follows LoadSprite.
        if (size == IconSize.Native)
        {
            image.SetNativeSize();
        }
        return view;
    }
}
