/*
 * Builds an award popup from a list passed to ShowUI. The LoadChildUI callback stores the list and
 * an optional time string. InitUI then clones the Comp_vipAwardItem template into the grid once
 * per entry and gives each row its data plus the Comp_award template. The time label shows only
 * when a time string was given. Tapping either the mask or the back button destroys the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Popup of awards in rows, one VipawardItem per entry built from its award template: the VIP
/// levels' awards, or a competition's places with the time its awards are given.
/// </summary>
public class VipAwardUI : UIBase
{
    private Transform Comp_vipAwardItem;
    private Transform Comp_award;
    private Transform grid;
    private Transform Lbl_awardTime;
    private Transform Btn_back;
    private Transform mask;

    /// <summary>
    /// Both fields are set only by the ShowUI callback and read in InitUI; an empty awards list
    /// gives a popup with no rows.
    /// </summary>
    private List<SystemSettingConfig.AwardsData> awards;
    private string awardTime;

    public static void ShowUI(List<SystemSettingConfig.AwardsData> awards)
    {
        // The one-argument form passes a null time, which InitUI treats as "no time" and hides the
        // label.
        ShowUI(awards, null);
    }

    public static void ShowUI(List<SystemSettingConfig.AwardsData> awards, string awardTime)
    {
        GameManager.Instance.GUIManager.LoadChildUI<VipAwardUI>("VipAwardUI", (script) =>
        {
            script.awards = awards;
            script.awardTime = awardTime;
        });
    }

    void Awake()
    {
        Comp_vipAwardItem = transform.Find("Comp_vipAwardItem");
        Comp_award = transform.Find("Comp_award");
        grid = transform.Find("listview/grid");
        Lbl_awardTime = transform.Find("Lbl_awardTime");
        Btn_back = transform.Find("Btn_back");
        mask = transform.Find("mask");
    }

    protected override void InitUI()
    {
        // The label's visibility follows whether the string is null or empty.
        Lbl_awardTime.SetActive(!string.IsNullOrEmpty(awardTime));
        Lbl_awardTime.SetText(awardTime);
        foreach (SystemSettingConfig.AwardsData awardsData in awards)
        {
            GameObject row = StaticFuntion.CreatePrefab(Comp_vipAwardItem.gameObject, grid);
            // The clone is activated explicitly, so it shows whatever the template's own active
            // state is.
            row.SetActive(true);
            row.GetComponent<VipawardItem>().SetData(awardsData, Comp_award);
        }
    }

    protected override void OnAddListener()
    {
        mask.GetOrAdd<uEventListener>().PointerClicked += OnCloseClick;
        Btn_back.GetOrAdd<uEventListener>().PointerClicked += OnCloseClick;
    }

    protected override void OnRemoveListener()
    {
        mask.GetOrAdd<uEventListener>().PointerClicked -= OnCloseClick;
        Btn_back.GetOrAdd<uEventListener>().PointerClicked -= OnCloseClick;
    }

    void OnCloseClick(PointerEventData obj)
    {
        Destroy(gameObject);
    }
}
