/*
 * Runs the hall screen: it dresses the player's character from DataPool and wires each hall button
 * to the matching opener on the GUI manager. It also follows enter-room answers while it is
 * listening. ShowUI stores the mode to reopen, and InitUI reopens that mode's screen before trying
 * the automatic rejoin. A successful entry clears the hall's other open views and shows the room;
 * failures become short prompts.
 */
using protocol.v2;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The hall: the scrolling background, the player's dressed character and the badges. It opens
/// the room that an enter-room answer lets the player into, and on first showing rejoins the
/// last room (WorldMode.AutoEnterRoom).
/// </summary>
public class MainUI : UIBase
{
    private Transform Lbl_name;
    private Transform Comp_character;
    private Transform Btn_shop;
    private Transform Btn_recharge;
    private Transform Btn_quickJoin;
    /// <summary>
    /// InitUI reads this, so it must be set by the time InitUI runs.
    /// </summary>
    private MoldType lastMoldType;
    private Transform Btn_tournament;
    private Transform Btn_activity;
    private Transform Btn_friend;
    private Transform Btn_persion;
    private Transform Btn_trumpet;
    private Transform Btn_ktplay;

    /// <summary>moldType: the mode whose screen to open again over the hall (None: none).</summary>
    public static void ShowUI(MoldType moldType)
    {
        GameManager.Instance.GUIManager.LoadUI<MainUI>("MainUI", ui => ui.lastMoldType = moldType);
    }

    /// <summary>
    /// Every lookup is by child name, so renaming a child in the prefab leaves its field null.
    /// </summary>
    void Awake()
    {
        Lbl_name = transform.Find("Lbl_name");
        Comp_character = transform.Find("Comp_character");
        Btn_shop = transform.Find("Btn_shop");
        Btn_recharge = transform.Find("Btn_recharge");
        Btn_quickJoin = transform.Find("Btn_quickJoin");
        // The background scrolls its grid sideways (ScrollMainBackground follows it).
        Transform background = transform.Find("Comp_background");
        ScrollRect scrollRect = background.GetComponent<ScrollRect>();
        scrollRect.content = background.Find("grid").GetComponent<RectTransform>();
        scrollRect.vertical = false;
        Btn_tournament = transform.Find("Btn_tournament");
        Btn_activity = transform.Find("Btn_activity");
        Btn_friend = transform.Find("Btn_friend");
        Btn_persion = transform.Find("Btn_persion");
        Btn_trumpet = transform.Find("Btn_trumpet");
        Btn_ktplay = transform.Find("Btn_ktplay");
    }

    protected override void InitUI()
    {
        LocalPlayerInfo player = DataPool.Instance.localPlayer;
        Lbl_name.SetText(player.name);
        // A character view is built under Comp_character on every InitUI, and gender is set before
        // ChangeDress applies the player's equips.
        CustomizableCharacter character = CustomizableCharacter.CreateEquips(Comp_character);
        character.gender = player.sex;
        character.ChangeDress(player.equips);

        WorldMode worldMode = GameMode.currentMode.GetWorldMode();
        // A mode other than None reopens its screen over the hall, and the rejoin check below runs
        // either way, so one showing can do both.
        if (lastMoldType != MoldType.None)
        {
            worldMode.LoadLastUI(lastMoldType);
        }
        if (!worldMode.autoEnterRoom)
        {
            worldMode.AutoEnterRoom();
        }
    }

    protected override void OnAddListener()
    {
        // Subscribing to a static event ties the hall to GameBackend until OnRemoveListener
        // unsubscribes; without that, a destroyed hall would still be called.
        GameBackend.enterRoomAnswerEvent += OnEnterRoomAnswerEvent;
        Btn_shop.GetOrAdd<uEventListener>().PointerClicked += OnBtn_shopClick;
        Btn_recharge.GetOrAdd<uEventListener>().PointerClicked += OnBtn_rechargeClick;
        Btn_quickJoin.GetOrAdd<uEventListener>().PointerClicked += OnBtn_quickJoinClick;
        Btn_tournament.GetOrAdd<uEventListener>().PointerClicked += OnBtn_tournamentClick;
        Btn_activity.GetOrAdd<uEventListener>().PointerClicked += OnBtn_activityClick;
        Btn_friend.GetOrAdd<uEventListener>().PointerClicked += OnBtn_friendClick;
        Btn_persion.GetOrAdd<uEventListener>().PointerClicked += OnBtn_persionClick;
        Btn_trumpet.GetOrAdd<uEventListener>().PointerClicked += OnBtn_trumpetClick;
        Btn_ktplay.GetOrAdd<uEventListener>().PointerClicked += OnBtn_ktplayClick;
    }

    protected override void OnRemoveListener()
    {
        GameBackend.enterRoomAnswerEvent -= OnEnterRoomAnswerEvent;
        Btn_shop.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_shopClick;
        Btn_recharge.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_rechargeClick;
        Btn_quickJoin.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_quickJoinClick;
        Btn_tournament.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_tournamentClick;
        Btn_activity.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_activityClick;
        Btn_friend.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_friendClick;
        Btn_persion.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_persionClick;
        Btn_trumpet.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_trumpetClick;
        Btn_ktplay.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_ktplayClick;
    }

    /// <summary>
    /// Each button handler only asks the GUI manager to open its screen; what opens is decided
    /// there.
    /// </summary>
    private void OnBtn_shopClick(PointerEventData data)
    {
        GameManager.Instance.GUIManager.OpenShopUI();
    }

    private void OnBtn_rechargeClick(PointerEventData data)
    {
        GameManager.Instance.GUIManager.OpenRechargeUI();
    }

    private void OnBtn_quickJoinClick(PointerEventData data)
    {
        GameManager.Instance.GUIManager.OpenQuickJoinUI();
    }

    private void OnBtn_tournamentClick(PointerEventData data)
    {
        GameManager.Instance.GUIManager.OpenTournamentUI();
    }

    private void OnBtn_activityClick(PointerEventData data)
    {
        GameManager.Instance.GUIManager.OpenActivityUI();
    }

    private void OnBtn_friendClick(PointerEventData data)
    {
        GameManager.Instance.GUIManager.OpenFriendUI();
    }

    private void OnBtn_persionClick(PointerEventData data)
    {
        GameManager.Instance.GUIManager.OpenPersionUI();
    }

    private void OnBtn_trumpetClick(PointerEventData data)
    {
        GameManager.Instance.GUIManager.OpenTrumpetUI();
    }

    private void OnBtn_ktplayClick(PointerEventData data)
    {
        GameManager.Instance.GUIManager.OpenKtplayUI();
    }

    private void OnEnterRoomAnswerEvent(EnterRoomAnswer answer)
    {
        // answer.state picks the outcome. 0 enters the room, 1 to 3 each name a specific failure,
        // and 6 is silent. Any other value, such as 4 or 5, gets the generic prompt.
        switch (answer.state)
        {
            case 0:
                // The hall's popups (quick join, matching) end as the player leaves for the room.
                foreach (UIBase popup in GetComponentsInChildren<UIBase>())
                {
                    if (popup != this)
                    {
                        // Destroy takes effect at the end of the frame, so the loop over the
                        // gathered array is not disturbed.
                        Destroy(popup.gameObject);
                    }
                }
                // The room opens with the answer's room; Dispatch has already used it to record
                // lastRoomId and to clear room chat.
                RoomUI.ShowUI(answer.room);
                break;
            case 1:
                MessageBox.Prompt(L10N.Localize("房间不存在"));
                break;
            case 2:
                MessageBox.Prompt(L10N.Localize("房间已满"));
                break;
            case 3:
                MessageBox.Prompt(L10N.Localize("邀请码错误"));
                break;
            case 6:
                // Matching: the quick entry's answer, which QuickJoinUI and MatchRoomUI follow.
                break;
            default:
                MessageBox.Prompt(L10N.Localize("进入房间失败"));
                break;
        }
    }
}
