/*
 * A small popup that reads a room id, sends an enter-room request for it and closes. Tapping the
 * mask outside closes it without sending a request.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Asks for a room number and enters that room (the hall follows the enter-room answer).
/// </summary>
public class SearchRoomUI : UIBase
{
    private Transform mask;
    private InputField Input_roomId;
    private Transform Btn_enter;

    public static void ShowUI()
    {
        GameManager.Instance.GUIManager.LoadChildUI<SearchRoomUI>("SearchRoomUI");
    }

    private void Awake()
    {
        mask = transform.Find("mask");
        Input_roomId = transform.Find("Input_roomId").GetComponent<InputField>();
        Btn_enter = transform.Find("Btn_enter");
    }

    protected override void OnAddListener()
    {
        mask.GetOrAdd<uEventListener>().PointerClicked += OnMaskClick;
        Btn_enter.GetOrAdd<uEventListener>().PointerClicked += OnBtn_enterClick;
    }

    protected override void OnRemoveListener()
    {
        mask.GetOrAdd<uEventListener>().PointerClicked -= OnMaskClick;
        Btn_enter.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_enterClick;
    }

    private void OnMaskClick(PointerEventData data)
    {
        Destroy(gameObject);
    }

    /// <summary>A text that is no number asks again.</summary>
    private void OnBtn_enterClick(PointerEventData data)
    {
        int roomId;
        // int.TryParse with its default styles accepts an optional sign and surrounding spaces. So
        // " 42" passes, while "12a" or an empty field shows a prompt and keeps the popup open.
        if (!int.TryParse(Input_roomId.text, out roomId))
        {
            MessageBox.Prompt(L10N.Localize("请输入房间号"));
            return;
        }
        // The popup closes right after sending; it does not wait for the backend's answer.
        GameBackend.EnterRoomRequest(roomId);
        Destroy(gameObject);
    }
}
