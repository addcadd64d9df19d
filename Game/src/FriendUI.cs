/*
 * Shows either friends or friend applications in one list view. Both tabs run through ShowList,
 * which re-reads the list from DataPool on every click, so a tab shows the pool as it is at that
 * moment. InitUI starts on the friends list, and the back button pops this screen off the GUI
 * manager's stack.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The player's friends (DataPool's), each with name, VIP level and season score; the
/// applications tab, badged by FriendTips, lists the players asking to be friends.
/// </summary>
public class FriendUI : UIBase
{
    private Transform Btn_back;
    private Transform Btn_friends;
    private Transform Btn_apply;
    private ListView listView;

    public static void ShowUI()
    {
        GameManager.Instance.GUIManager.LoadUI<FriendUI>("FriendUI", null);
    }

    void Awake()
    {
        Btn_back = transform.Find("Btn_back");
        Btn_friends = transform.Find("Btn_friends");
        Btn_apply = transform.Find("Btn_apply");
        listView = transform.Find("listview/grid").GetComponent<ListView>();
    }

    protected override void InitUI()
    {
        ShowList(DataPool.Instance.FriendDataList());
    }

    protected override void OnAddListener()
    {
        Btn_back.GetOrAdd<uEventListener>().PointerClicked += OnBtn_backClick;
        Btn_friends.GetOrAdd<uEventListener>().PointerClicked += OnBtn_friendsClick;
        Btn_apply.GetOrAdd<uEventListener>().PointerClicked += OnBtn_applyClick;
    }

    protected override void OnRemoveListener()
    {
        Btn_back.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_backClick;
        Btn_friends.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_friendsClick;
        Btn_apply.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_applyClick;
    }

    void ShowList(List<FriendData> list)
    {
        // The same row binder serves both lists, so an applicant's row shows name, VIP level and
        // season score just as a friend's does.
        listView.InitListView(list, (item, data) =>
        {
            FriendData friend = (FriendData)data;
            item.transform.Find("Lbl_name").SetText(friend.name);
            // For example, a level of 3 reads "VIP3".
            item.transform.Find("Lbl_vip").SetText("VIP" + friend.vipLevel);
            item.transform.Find("Lbl_score").SetText(friend.seasonScore.ToString());
        });
    }

    /// <summary>
    /// Clicking the tab already shown rebuilds the list all the same.
    /// </summary>
    void OnBtn_friendsClick(PointerEventData obj)
    {
        ShowList(DataPool.Instance.FriendDataList());
    }

    void OnBtn_applyClick(PointerEventData obj)
    {
        ShowList(DataPool.Instance.ApplyFriendDataList());
    }

    void OnBtn_backClick(PointerEventData obj)
    {
        // Leaves through the GUI manager's stack instead of destroying the object directly.
        GameManager.Instance.GUIManager.PopUI();
    }
}
