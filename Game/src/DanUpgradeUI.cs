/*
 * Shows a closable popup naming a dan before and after a change. ShowUI loads the view and stores
 * both dans and the kind of change in its load callback. InitUI then picks the title from that
 * kind and fills the two labels, and the close button destroys the popup.
 */
using UnityEngine.EventSystems;
using UnityEngine;

/// <summary>
/// Popup over the hall when the player's dan changes: the dan before and the dan now.
/// </summary>
public class DanUpgradeUI : UIBase
{
    /// <summary>
    /// The kind only picks the title in InitUI; any value other than the first two gets the inherit
    /// title.
    /// </summary>
    public enum ShowType
    {
        Upgrade,
        downgrading,
        inherit,
    }

    private Transform Lbl_title;
    private Transform Lbl_lastDan;
    private Transform Lbl_currentDan;
    private Transform Btn_close;

    private SystemSettingConfig.RankSeasonConfig.RankDanInfo current;
    private SystemSettingConfig.RankSeasonConfig.RankDanInfo last;
    private ShowType showType;

    public static void ShowUI(SystemSettingConfig.RankSeasonConfig.RankDanInfo current, SystemSettingConfig.RankSeasonConfig.RankDanInfo last, ShowType showType)
    {
        // InitUI reads these three fields, so they have to be set by the time it runs.
        GameManager.Instance.GUIManager.LoadChildUI<DanUpgradeUI>("DanUpgradeUI", ui =>
        {
            ui.current = current;
            ui.last = last;
            ui.showType = showType;
        });
    }

    void Awake()
    {
        Lbl_title = transform.Find("Lbl_title");
        Lbl_lastDan = transform.Find("Lbl_lastDan");
        Lbl_currentDan = transform.Find("Lbl_currentDan");
        Btn_close = transform.Find("Btn_close");
    }

    protected override void InitUI()
    {
        if (showType == ShowType.Upgrade)
        {
            Lbl_title.SetText(L10N.Localize("段位提升"));
        }
        else if (showType == ShowType.downgrading)
        {
            Lbl_title.SetText(L10N.Localize("段位下降"));
        }
        else
        {
            Lbl_title.SetText(L10N.Localize("新赛季段位继承"));
        }
        // A null dan shows as an empty label instead of failing.
        Lbl_lastDan.SetText(last != null ? last.name : string.Empty);
        Lbl_currentDan.SetText(current != null ? current.name : string.Empty);
    }

    protected override void OnAddListener()
    {
        Btn_close.GetOrAdd<uEventListener>().PointerClicked += OnBtn_closeClick;
    }

    protected override void OnRemoveListener()
    {
        Btn_close.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_closeClick;
    }

    void OnBtn_closeClick(PointerEventData data)
    {
        // Destroying the object is the popup's only way out; nothing is sent or saved.
        Destroy(gameObject);
    }
}
