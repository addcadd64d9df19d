/*
 * Lets the player narrow the shop or backpack list to one category. SetData stores the ShopUI and
 * the mode that opened the panel, then shows it. Each category button carries its label on its
 * uEventListener. A click hides the panel and forwards that label, with the mode, to
 * ShopUI.TabButtonClick. The props button goes to TabPropsButtonClick instead. SetData must run
 * before any click, since every handler uses the ShopUI it stores.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The shop's category choice: a button per dress category (Btn_ + the CategoryLabel), with the
/// frames and the props only in the backpack; a choice shows that list and closes the panel.
/// </summary>
public class Panel_filtrate : UIBase
{
    /// <summary>
    /// Each label's enum name picks its child button, so CategoryLabel.hair wires "Btn_hair". A
    /// label added here needs a child with exactly that name. Props is not a label, so its button
    /// is wired on its own.
    /// </summary>
    private static readonly CategoryLabel[] categories =
    {
        CategoryLabel.all, CategoryLabel.hair, CategoryLabel.face, CategoryLabel.eye, CategoryLabel.ear, CategoryLabel.faceUp,
        CategoryLabel.faceMiddle, CategoryLabel.faceBelow, CategoryLabel.hairOrnament, CategoryLabel.rahmen,
    };

    private Transform mask;
    private Transform Btn_rahmen;
    private Transform Btn_props;
    private ShopUI shopUI;
    private ShopUI.ShopOrBackpack shopOrBackpack;

    void Awake()
    {
        mask = transform.Find("mask");
        Btn_rahmen = transform.Find("Btn_rahmen");
        Btn_props = transform.Find("Btn_props");
    }

    public void SetData(ShopUI shopUI, ShopUI.ShopOrBackpack shopOrBackpack)
    {
        this.shopUI = shopUI;
        this.shopOrBackpack = shopOrBackpack;
        gameObject.SetActive(true);
        Btn_rahmen.SetActive(shopOrBackpack == ShopUI.ShopOrBackpack.backpack);
        Btn_props.SetActive(shopOrBackpack == ShopUI.ShopOrBackpack.backpack);
    }

    protected override void OnAddListener()
    {
        foreach (CategoryLabel label in categories)
        {
            uEventListener listener = transform.Find("Btn_" + label).GetOrAdd<uEventListener>();
            // The label is kept on the listener so that one shared handler can tell the buttons
            // apart; OnCategoryClick reads it back from the pressed object.
            listener.parameter = label;
            listener.PointerClicked += OnCategoryClick;
        }
        Btn_props.GetOrAdd<uEventListener>().PointerClicked += OnBtn_propsClick;
        mask.GetOrAdd<uEventListener>().PointerClicked += OnMaskClick;
    }

    protected override void OnRemoveListener()
    {
        foreach (CategoryLabel label in categories)
        {
            // Removal walks the same array as OnAddListener, so every category handler added there
            // is taken off again.
            transform.Find("Btn_" + label).GetOrAdd<uEventListener>().PointerClicked -= OnCategoryClick;
        }
        Btn_props.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_propsClick;
        mask.GetOrAdd<uEventListener>().PointerClicked -= OnMaskClick;
    }

    void OnCategoryClick(PointerEventData obj)
    {
        gameObject.SetActive(false);
        // pointerPress is the object that took the press, so a press on Btn_face casts its stored
        // parameter back to CategoryLabel.face.
        shopUI.TabButtonClick((CategoryLabel)obj.pointerPress.GetComponent<uEventListener>().parameter, shopOrBackpack);
    }

    void OnBtn_propsClick(PointerEventData obj)
    {
        gameObject.SetActive(false);
        shopUI.TabPropsButtonClick(shopOrBackpack);
    }

    void OnMaskClick(PointerEventData obj)
    {
        gameObject.SetActive(false);
    }
}
