/*
 * Collects a delivery address for a prize and returns it through a callback. ShowUI loads the form
 * and stores the callback. InitUI fills the fields from the saved client settings and builds the
 * province list; tapping a row puts its name in the province label. Submit checks the four values,
 * writes them back to the settings, asks the backend to save them, then calls the callback before
 * closing. Back closes without saving or calling anything.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The prize receiver's form: name, phone, province (one of CityConfig's) and address, filled with the
/// saved ones. Submitting saves them in the client settings and hands them to the callback. type: the
/// caller's mode (the rewards screen passes 1 when asking first, 3 when editing from its
/// confirmation); the form is the same in each.
/// </summary>
public class ReceiverAddressUI : UIBase
{
    private InputField Input_name;
    private InputField Input_phone;
    private Transform Lbl_province;
    private ListView listView_province;
    private InputField Input_address;
    private Transform Btn_submit;
    private Transform Btn_back;
    private Action<string, string, string, string> submitEvent;

    public static void ShowUI(Action<string, string, string, string> submitEvent, int type)
    {
        // The callback is set through LoadChildUI's setup delegate, so OnBtn_submitClick finds it
        // on this instance.
        GameManager.Instance.GUIManager.LoadChildUI<ReceiverAddressUI>("ReceiverAddressUI", script => script.submitEvent = submitEvent);
    }

    void Awake()
    {
        Input_name = transform.Find("Input_name").GetComponent<InputField>();
        Input_phone = transform.Find("Input_phone").GetComponent<InputField>();
        Lbl_province = transform.Find("Lbl_province");
        listView_province = transform.Find("Comp_province/grid").GetComponent<ListView>();
        Input_address = transform.Find("Input_address").GetComponent<InputField>();
        Btn_submit = transform.Find("Btn_submit");
        Btn_back = transform.Find("Btn_back");
    }

    protected override void InitUI()
    {
        SimpleJSON.JSONNode setting = DataPool.Instance.clientSetting;
        Input_name.text = setting["receiverAddName"].Value;
        Input_phone.text = setting["receiverAddPhone"].Value;
        Lbl_province.SetText(setting["receiverAddProvince"].Value);
        Input_address.text = setting["receiverAddAddress"].Value;
        // Rows come from CityConfig.GetProvince, and OnUpdateProvince is called once per row with
        // that row's Province as its data.
        listView_province.InitListView(GameManager.Instance.ConfigManager.CityConfig.GetProvince(), OnUpdateProvince);
    }

    protected override void OnAddListener()
    {
        Btn_submit.GetOrAdd<uEventListener>().PointerClicked += OnBtn_submitClick;
        Btn_back.GetOrAdd<uEventListener>().PointerClicked += OnBtn_backClick;
    }

    protected override void OnRemoveListener()
    {
        Btn_submit.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_submitClick;
        Btn_back.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_backClick;
    }

    private void OnUpdateProvince(GameObject go, object data)
    {
        string province = ((CityConfig.Province)data).name;
        go.transform.Find("Text").SetText(province);
        // The province is held in a label, not an input field, so submit reads it back with
        // GetText from the same Lbl_province.
        go.GetOrAdd<uEventListener>().PointerClicked += (e) => Lbl_province.SetText(province);
    }

    private void OnBtn_submitClick(PointerEventData obj)
    {
        // Any empty value stops the submit with a prompt and leaves the form open; nothing is
        // saved and the callback is not called.
        if (Input_name.text == "" || Input_phone.text == "" || Lbl_province.GetText() == "" || Input_address.text == "")
        {
            MessageBox.Prompt(L10N.Localize("请填写完整的收货信息"));
            return;
        }
        DataPool.Instance.clientSetting["receiverAddName"] = Input_name.text;
        DataPool.Instance.clientSetting["receiverAddPhone"] = Input_phone.text;
        DataPool.Instance.clientSetting["receiverAddProvince"] = Lbl_province.GetText();
        DataPool.Instance.clientSetting["receiverAddAddress"] = Input_address.text;
        // The whole client setting object is serialized and sent, so every other key it holds is
        // saved along with the four address values.
        GameBackend.RequestSaveClientSettings(DataPool.Instance.clientSetting.ToString());
        submitEvent(Input_name.text, Input_phone.text, Lbl_province.GetText(), Input_address.text);
        Destroy(gameObject);
    }

    private void OnBtn_backClick(PointerEventData obj)
    {
        Destroy(gameObject);
    }
}
