/*
 * Shows the world trumpet messages and sends new ones. ShowMessages rebuilds the list from
 * ChatMode.WorldTrumpetChatInfoList when the screen opens and whenever ChatMode raises a world
 * message. A send goes out as a request, and the server's answer event either clears the input or
 * shows a prompt. Every subscription made in OnAddListener is undone in OnRemoveListener, and the
 * back button destroys the object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The world trumpet: a message typed here goes to the whole server (a horn each), and the
/// messages that arrived on the world trumpet channel are listed, the newest last.
/// </summary>
public class TrumpetUI : UIBase
{
    private InputField Input_msg;
    private Transform Btn_send;
    private Transform Btn_back;
    private ListView listView;

    public static void ShowUI()
    {
        GameManager.Instance.GUIManager.LoadChildUI<TrumpetUI>("TrumpetUI");
    }

    void Awake()
    {
        Input_msg = transform.Find("Input_msg").GetComponent<InputField>();
        Btn_send = transform.Find("Btn_send");
        Btn_back = transform.Find("Btn_back");
        listView = transform.Find("listview/grid").GetComponent<ListView>();
    }

    protected override void InitUI()
    {
        ShowMessages(null);
    }

    protected override void OnAddListener()
    {
        Btn_send.GetOrAdd<uEventListener>().PointerClicked += OnBtn_sendClick;
        Btn_back.GetOrAdd<uEventListener>().PointerClicked += OnBtn_backClick;
        ChatMode.OnWorldMessageNotifyEvent += ShowMessages;
        GameBackend.playerSendAllServerMsgAnswerEvent += OnPlayerSendAllServerMsgAnswerEvent;
    }

    protected override void OnRemoveListener()
    {
        Btn_send.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_sendClick;
        Btn_back.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_backClick;
        ChatMode.OnWorldMessageNotifyEvent -= ShowMessages;
        GameBackend.playerSendAllServerMsgAnswerEvent -= OnPlayerSendAllServerMsgAnswerEvent;
    }

    /// <summary>
    /// The arrived argument is not read: every call redraws all rows from ChatMode's shared list,
    /// which is why InitUI can pass null.
    /// </summary>
    void ShowMessages(ChatInformation arrived)
    {
        listView.InitListView(ChatMode.WorldTrumpetChatInfoList, (item, data) =>
        {
            ChatInformation info = (ChatInformation)data;
            // Each row reads as "NAME: TEXT", with the name taken from chatExpand and the text
            // from messageBody.
            item.transform.Find("Lbl_msg").SetText(info.chatExpand.Name + ": " + info.messageBody);
        });
    }

    void OnBtn_sendClick(PointerEventData obj)
    {
        // Input of only whitespace counts as empty, but the text that is sent is the original,
        // untrimmed one.
        if (string.IsNullOrEmpty(Input_msg.text.Trim()))
        {
            MessageBox.Prompt(L10N.Localize("请输入内容"));
            return;
        }
        GameBackend.PlayerSendAllServerMsgRequest(Input_msg.text);
    }

    void OnPlayerSendAllServerMsgAnswerEvent(protocol.v2.PlayerSendAllServerMsgAnswer answer)
    {
        // The input is cleared only on success, so after a failed send the text stays for another
        // try.
        if (answer.isSuccess)
            Input_msg.text = string.Empty;
        else
            MessageBox.Prompt(L10N.Localize("喇叭不足，请到商城购买"));
    }

    void OnBtn_backClick(PointerEventData obj)
    {
        Destroy(gameObject);
    }
}
