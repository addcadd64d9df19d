using protocol.v2;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The room that the player entered (opened by MainUI on an entered room); WorldMode is
/// InTheRoom while it shows, and its exit goes back to the hall.
/// </summary>
public class RoomUI : UIBase
{
    public RoomInfo roomInfo;

    private Transform Lbl_roomId;
    private Transform Lbl_players;
    private Transform Btn_exit;
    private Transform Btn_chat;
    /// <summary>The room's chat (ChatMsgUI), hidden until Btn_chat opens it.</summary>
    private Transform Comp_chat;

    public static void ShowUI(RoomInfo roomInfo)
    {
        GameManager.Instance.GUIManager.LoadUI<RoomUI>("RoomUI", ui => ui.roomInfo = roomInfo);
        GameMode.currentMode.GetWorldMode().gameState = GameState.InTheRoom;
    }

    void Awake()
    {
        Lbl_roomId = transform.Find("Lbl_roomId");
        Lbl_players = transform.Find("Lbl_players");
        Btn_exit = transform.Find("Btn_exit");
        Btn_chat = transform.Find("Btn_chat");
        Comp_chat = transform.Find("Comp_chat");
    }

    protected override void InitUI()
    {
        Lbl_roomId.SetText(string.Format(L10N.Localize("房间号：{0}"), roomInfo.baseInfo.roomId));
        Lbl_players.SetText(string.Format(L10N.Localize("人数：{0}"), roomInfo.baseInfo.sit.Count));
    }

    protected override void OnAddListener()
    {
        Btn_exit.GetOrAdd<uEventListener>().PointerClicked += OnBtn_exitClick;
        Btn_chat.GetOrAdd<uEventListener>().PointerClicked += OnBtn_chatClick;
    }

    protected override void OnRemoveListener()
    {
        Btn_exit.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_exitClick;
        Btn_chat.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_chatClick;
    }

    void OnBtn_exitClick(PointerEventData data)
    {
        GameManager.Instance.GUIManager.PopUI();
        GameMode.currentMode.GetWorldMode().gameState = GameState.InTheHall;
    }

    void OnBtn_chatClick(PointerEventData data)
    {
        Comp_chat.SetActive(true);
    }
}
