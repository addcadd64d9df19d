/*
 * Builds modal dialogs from one prefab placed last under the canvas. Create instantiates it and
 * sets the content. MsgBox adds a title and an optional cancel button and stores a callback that
 * Close invokes with the choice. Prompt hides the title and both buttons, and a coroutine destroys
 * it after a delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Dialogs over everything under the canvas (prefabs/MessageBox): an OK box, an OK/cancel box,
/// and a prompt that closes by itself.
/// </summary>
public class MessageBox : UIBase
{
    private Transform Lbl_Title;
    private Transform Lbl_Content;
    private Transform Btn_OK;
    private Transform Btn_Cancel;
    /// <summary>
    /// Receives true for OK and false for cancel; when null, the choice is not reported.
    /// </summary>
    private MsgSelectHandler onClick;

    void Awake()
    {
        Lbl_Title = transform.Find("Lbl_Title");
        Lbl_Content = transform.Find("Lbl_Content");
        Btn_OK = transform.Find("Btn_OK");
        Btn_Cancel = transform.Find("Btn_Cancel");
    }

    protected override void OnAddListener()
    {
        Btn_OK.GetOrAdd<uEventListener>().PointerClicked += OnBtn_OKClick;
        Btn_Cancel.GetOrAdd<uEventListener>().PointerClicked += OnBtn_CancelClick;
    }

    protected override void OnRemoveListener()
    {
        Btn_OK.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_OKClick;
        Btn_Cancel.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_CancelClick;
    }

    void OnBtn_OKClick(PointerEventData data)
    {
        Close(true);
    }

    void OnBtn_CancelClick(PointerEventData data)
    {
        Close(false);
    }

    void Close(bool ok)
    {
        // Deactivating first hides the box at once, since Destroy only takes effect at the end of
        // the frame. The callback runs after both, so it may open another box.
        gameObject.SetActive(false);
        Destroy(gameObject);
        if (onClick != null)
        {
            onClick(ok);
        }
    }

    IEnumerator CloseAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Destroy(gameObject);
    }

    private static MessageBox Create(string name, string content)
    {
        // GameObject.Find looks up an active object named Canvas. The box is parented there and
        // moved last, so it draws over its siblings.
        GameObject go = StaticFuntion.CreatePrefab(Resources.Load<GameObject>("prefabs/MessageBox"), GameObject.Find("Canvas").transform);
        go.name = name;
        go.transform.SetAsLastSibling();
        // Lbl_Content is used right after this, so the component's Awake must have found the
        // children by then.
        MessageBox box = go.GetOrAdd<MessageBox>();
        box.Lbl_Content.SetText(content);
        return box;
    }

    /// <summary>
    /// An empty title keeps the view's own; without showCancel only OK is offered.
    /// </summary>
    public static void MsgBox(string content, string title = null, bool showCancel = true, MsgSelectHandler onClick = null)
    {
        MessageBox box = Create("MessageBox", content);
        if (!string.IsNullOrEmpty(title))
        {
            box.Lbl_Title.SetText(title);
        }
        box.Btn_Cancel.SetActive(showCancel);
        box.onClick = onClick;
    }

    public static void Alert(string content)
    {
        MsgBox(content, null, false);
    }

    public static void Prompt(string content, float seconds = 2f)
    {
        MessageBox box = Create("Prompt", content);
        box.Lbl_Title.SetActive(false);
        box.Btn_OK.SetActive(false);
        box.Btn_Cancel.SetActive(false);
        // The coroutine runs on the box itself, so destroying the box earlier also stops it;
        // Prompt sets no callback.
        box.StartCoroutine(box.CloseAfter(seconds));
    }
}
