/*
 * Fills the tournament screen from the config's child competition list. InitUI hands the list to
 * the ListView, which calls OnUpdateItem once per row with that row's entry. Each row shows the
 * entry's name and gets a click handler that opens RankinglistUI for that competition. The back
 * button calls PopUI on the GUI manager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The tournaments of the system settings (competitionConfig), a row each; a row opens its leaderboard,
/// the first competition's being LIST_1_ACTIVITY, the next one's LIST_2_ACTIVITY, and so on.
/// </summary>
public class TournamentUI : UIBase
{
    private Transform Btn_back;
    private ListView listView;

    public static void ShowUI()
    {
        GameManager.Instance.GUIManager.LoadUI<TournamentUI>("TournamentUI", null);
    }

    void Awake()
    {
        Btn_back = transform.Find("Btn_back");
        listView = transform.Find("listview/grid").GetComponent<ListView>();
    }

    protected override void InitUI()
    {
        listView.InitListView(GameManager.Instance.ConfigManager.SystemSettingConfig.competitionConfig.childCompetitionList, OnUpdateItem);
    }

    protected override void OnAddListener()
    {
        Btn_back.GetOrAdd<uEventListener>().PointerClicked += OnBtn_backClick;
    }

    protected override void OnRemoveListener()
    {
        Btn_back.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_backClick;
    }

    private void OnUpdateItem(GameObject go, object data)
    {
        SystemSettingConfig.CompetitionConfig.ChildCompetitionData competition = (SystemSettingConfig.CompetitionConfig.ChildCompetitionData)data;
        // The rank type is LIST_1_ACTIVITY offset by the entry's position in the same list the
        // ListView was built from. For example, the third entry (index 2) gives the member two
        // past LIST_1_ACTIVITY, so those enum members must stay consecutive and in list order.
        RankinglistUI.RankType rankType = RankinglistUI.RankType.LIST_1_ACTIVITY
            + GameManager.Instance.ConfigManager.SystemSettingConfig.competitionConfig.childCompetitionList.IndexOf(competition);
        go.transform.Find("Lbl_name").SetText(competition.name);
        // rankType and competition are captured per row, so each row opens its own entry's
        // leaderboard.
        go.GetOrAdd<uEventListener>().PointerClicked += (e) => RankinglistUI.ShowUI(rankType, competition);
    }

    private void OnBtn_backClick(PointerEventData obj)
    {
        GameManager.Instance.GUIManager.PopUI();
    }
}
