/*
 * Shows the player's wallet balance with a scrolling notice line, a list of exchange quests that
 * are finished or can be finished, and a stack of prompt panels for withdrawing money and for
 * confirming a delivery address. ShowUI loads the screen and calls SetData, which builds the quest
 * list, fills the balance label and starts the marquee. A withdrawal goes through four steps: the
 * form, validation in isRequest, a confirmation panel, then a backend request. The backend's
 * answer hides the panels, shows a tooltip and refreshes the balance. An address claim sends
 * taskId and the site label texts to the backend, and its answer rebuilds the quest list.
 */
using DG.Tweening;
using protocol.v2;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EntityawardUI : UIBase
{
    /// <summary>
    /// Handed unchanged to ReceiverAddressUI.ShowUI when the player backs out of the address
    /// confirmation; this class never invokes it itself.
    /// </summary>
    public Action<string, string, string, string> submitEvent;
    /// <summary>
    /// Sits on the same object as grid; showTask gives it entityList and OnUpdateItem as the
    /// per-row callback.
    /// </summary>
    private ListView listView;
    private Transform Btn_back;
    private Transform Lbl_showdeposit;
    private Transform Btn_showextractDeposit;
    private Transform Lbl_content;
    private Transform Comp_prizeItem;
    private Transform grid;
    public Transform Lbl_noAward;
    public Transform Btn_get;
    public Transform Comp_Prompt;
    private Transform mask;
    private Transform Comp_extractDeposit;
    private Transform Lbl_deposit;
    private InputField Input_name;
    private InputField Input_zhifubao;
    private InputField Input_money;
    private Transform Lbl_nametooptip;
    private Transform Lbl_zhifubaotooptip;
    private Transform Lbl_moneytooptip;
    private Transform Btn_Max;
    private Transform Btn_extractDeposit;
    private Transform Comp_confirmInfo;
    private Transform Lbl_name;
    private Transform Lbl_zhifubao;
    private Transform Lbl_confirmDeposit;
    private Transform Btn_confirm;
    private Transform Btn_backInfo;
    [HideInInspector]
    public Transform Comp_confirmsiteInfo;
    public Transform Lbl_sitename;
    public Transform Lbl_sitephone;
    public Transform Lbl_siteprovince;
    public Transform Lbl_site;
    public Transform Img_IconBox;
    public Transform Lbl_siteprizename;
    private Transform Btn_siteconfirm;
    private Transform Btn_siteback;
    private Transform Comp_tooltip;
    private Transform Img_get;
    private Transform Img_extractDeposit;
    private Transform Lbl_title;
    private Transform Btn_know;

    /// <summary>
    /// Same object as Comp_extractDeposit, held as a RectTransform so the panel can be lifted to
    /// y=220 while an input is tapped and returned to zero when editing ends.
    /// </summary>
    private RectTransform extractDeposit;

    /// <summary>
    /// Rebuilt by OnItemListUpdate and sorted in place by showTask; this same list instance is what
    /// the list view receives.
    /// </summary>
    List<Quest> entityList = new List<Quest>();
    /// <summary>
    /// Both hold an amount in cents converted to a two-decimal string, e.g. 1050 becomes "10.50";
    /// every comparison parses them back to float.
    /// </summary>
    private string withdrawMin;
    /// <summary>
    /// Set in Awake and recomputed only when a withdraw answer arrives; the Max button copies this
    /// string into the money field.
    /// </summary>
    private string wallet;
    /// <summary>
    /// Set from outside before the address confirmation is shown; OnBtn_siteconfirmClick sends it
    /// as the quest to claim.
    /// </summary>
    public int taskId;
    /// <summary>
    /// Every child is found by a fixed path, so renaming or moving a node in the prefab leaves the
    /// matching field null.
    /// </summary>
    void Awake()
    {
        Btn_back = transform.Find("Comp_topUI/Btn_back");

        Lbl_showdeposit = transform.Find("Comp_cash/Lbl_showdeposit");
        Btn_showextractDeposit = transform.Find("Comp_cash/Btn_showextractDeposit");
        Lbl_content = transform.Find("Comp_cash/Lbl_content");

        Comp_prizeItem = transform.Find("Comp_prize/Comp_prizeItem");
        grid = transform.Find("Comp_prize/ListView/grid");
        listView = transform.Find("Comp_prize/ListView/grid").GetComponent<ListView>();
        Lbl_noAward = transform.Find("Comp_prize/Lbl_noAward");

        Comp_Prompt = transform.Find("Comp_Prompt");
        mask = transform.Find("Comp_Prompt/mask");
        Comp_extractDeposit = transform.Find("Comp_Prompt/Comp_extractDeposit");
        Lbl_deposit = transform.Find("Comp_Prompt/Comp_extractDeposit/Lbl_deposit");
        Input_name = transform.Find("Comp_Prompt/Comp_extractDeposit/Input_name").GetComponent<InputField>();
        Input_zhifubao = transform.Find("Comp_Prompt/Comp_extractDeposit/Input_zhifubao").GetComponent<InputField>();
        Input_money = transform.Find("Comp_Prompt/Comp_extractDeposit/Input_money").GetComponent<InputField>();
        Lbl_nametooptip = transform.Find("Comp_Prompt/Comp_extractDeposit/Input_name/Lbl_nametooptip");
        Lbl_zhifubaotooptip = transform.Find("Comp_Prompt/Comp_extractDeposit/Input_zhifubao/Lbl_zhifubaotooptip");
        Lbl_moneytooptip = transform.Find("Comp_Prompt/Comp_extractDeposit/Input_money/Lbl_moneytooptip");
        Btn_Max = transform.Find("Comp_Prompt/Comp_extractDeposit/Input_money/Btn_Max");

        Btn_extractDeposit = transform.Find("Comp_Prompt/Comp_extractDeposit/Btn_extractDeposit");
        Comp_confirmInfo = transform.Find("Comp_Prompt/Comp_confirmInfo");
        Lbl_name = transform.Find("Comp_Prompt/Comp_confirmInfo/Lbl_name");
        Lbl_zhifubao = transform.Find("Comp_Prompt/Comp_confirmInfo/Lbl_zhifubao");
        Lbl_confirmDeposit = transform.Find("Comp_Prompt/Comp_confirmInfo/Lbl_confirmDeposit");
        Btn_confirm = transform.Find("Comp_Prompt/Comp_confirmInfo/Btn_confirm");
        Btn_backInfo = transform.Find("Comp_Prompt/Comp_confirmInfo/Btn_backInfo");
        Comp_confirmsiteInfo = transform.Find("Comp_Prompt/Comp_confirmsiteInfo");
        Lbl_sitename = transform.Find("Comp_Prompt/Comp_confirmsiteInfo/Lbl_sitename");
        Lbl_sitephone = transform.Find("Comp_Prompt/Comp_confirmsiteInfo/Lbl_sitephone");
        Lbl_siteprovince = transform.Find("Comp_Prompt/Comp_confirmsiteInfo/Lbl_siteprovince");
        Lbl_site = transform.Find("Comp_Prompt/Comp_confirmsiteInfo/Lbl_site");
        Img_IconBox = transform.Find("Comp_Prompt/Comp_confirmsiteInfo/Img_IconBox");
        Lbl_siteprizename = transform.Find("Comp_Prompt/Comp_confirmsiteInfo/Lbl_siteprizename");
        Btn_siteconfirm = transform.Find("Comp_Prompt/Comp_confirmsiteInfo/Btn_siteconfirm");
        Btn_siteback = transform.Find("Comp_Prompt/Comp_confirmsiteInfo/Btn_siteback");

        Comp_tooltip = transform.Find("Comp_Prompt/Comp_tooltip");
        Img_get = transform.Find("Comp_Prompt/Comp_tooltip/Img_title/Img_get");
        Img_extractDeposit = transform.Find("Comp_Prompt/Comp_tooltip/Img_title/Img_extractDeposit");
        Lbl_title = transform.Find("Comp_Prompt/Comp_tooltip/Lbl_title");
        Btn_know = transform.Find("Comp_Prompt/Comp_tooltip/Btn_know");

        extractDeposit = transform.Find("Comp_Prompt/Comp_extractDeposit").GetComponent<RectTransform>();

        // The {0:F} format gives two decimals in the current culture, so a minimum of 500 cents
        // shows as "5.00"; float.Parse later reads it back with the same culture.
        withdrawMin = string.Format("{0:F}", GameManager.Instance.ConfigManager.SystemSettingConfig.walletBase.walletDate.withdrawMin * 0.01f);
        wallet = string.Format("{0:F}", DataPool.Instance.localPlayer.wallet * 0.01f);
    }

    /// <summary>
    /// Each subscription here has a matching removal in OnRemoveListener. The two GameBackend
    /// events are reached through the type, not an instance, so a handler left attached would stay
    /// on them after this screen is gone.
    /// </summary>
    protected override void OnAddListener()
    {
        mask.GetOrAdd<uEventListener>().PointerClicked += OnMaskClick;
        Btn_back.GetOrAdd<uEventListener>().PointerClicked += OnBtn_backClick;
        Btn_showextractDeposit.GetOrAdd<uEventListener>().PointerClicked += OnBtn_showextractDepositClick;
        Btn_extractDeposit.GetOrAdd<uEventListener>().PointerClicked += OnBtn_extractDepositClick;
        Btn_Max.GetOrAdd<uEventListener>().PointerClicked += OnBtn_MaxClick;
        Btn_confirm.GetOrAdd<uEventListener>().PointerClicked += OnBtn_confirmClick;
        Btn_backInfo.GetOrAdd<uEventListener>().PointerClicked += OnBtn_backInfoClick;
        Btn_siteconfirm.GetOrAdd<uEventListener>().PointerClicked += OnBtn_siteconfirmClick;
        Btn_siteback.GetOrAdd<uEventListener>().PointerClicked += OnBtn_sitebackClick;
        Btn_know.GetOrAdd<uEventListener>().PointerClicked += OnBtn_knowClick;
        GameBackend.playerWithdrawDepositAnswerEvent += OnPlayerWithdrawDepositAnswerEvent;
        GameBackend.playerGetCompetitionAwardAnswerEvent += OnPlayerGetCompetitionAwardAnswerEvent;
        // Tapping any of the three inputs lifts the withdraw panel; finishing an edit in any of
        // them sets it back through MiddlePosition.
        Input_name.transform.GetOrAdd<uEventListener>().PointerClicked += OnOpenextractDepositClick;
        Input_zhifubao.transform.GetOrAdd<uEventListener>().PointerClicked += OnOpenextractDepositClick;
        Input_money.transform.GetOrAdd<uEventListener>().PointerClicked += OnOpenextractDepositClick;
        Input_name.onEndEdit.AddListener(MiddlePosition);
        Input_zhifubao.onEndEdit.AddListener(MiddlePosition);
        Input_money.onEndEdit.AddListener(MiddlePosition);
        // Runs on every keystroke and may rewrite the field's text itself.
        Input_money.onValueChanged.AddListener(InputMoney);

    }

    protected override void OnRemoveListener()
    {
        mask.GetOrAdd<uEventListener>().PointerClicked -= OnMaskClick;
        Btn_back.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_backClick;
        Btn_showextractDeposit.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_showextractDepositClick;
        Btn_extractDeposit.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_extractDepositClick;
        Btn_Max.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_MaxClick;
        Btn_confirm.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_confirmClick;
        Btn_backInfo.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_backInfoClick;
        Btn_siteconfirm.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_siteconfirmClick;
        Btn_siteback.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_sitebackClick;
        Btn_know.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_knowClick;
        GameBackend.playerWithdrawDepositAnswerEvent -= OnPlayerWithdrawDepositAnswerEvent;
        GameBackend.playerGetCompetitionAwardAnswerEvent -= OnPlayerGetCompetitionAwardAnswerEvent;
        Input_name.transform.GetOrAdd<uEventListener>().PointerClicked -= OnOpenextractDepositClick;
        Input_zhifubao.transform.GetOrAdd<uEventListener>().PointerClicked -= OnOpenextractDepositClick;
        Input_money.transform.GetOrAdd<uEventListener>().PointerClicked -= OnOpenextractDepositClick;
        Input_name.onEndEdit.RemoveListener(MiddlePosition);
        Input_zhifubao.onEndEdit.RemoveListener(MiddlePosition);
        Input_money.onEndEdit.RemoveListener(MiddlePosition);
        Input_money.onValueChanged.RemoveListener(InputMoney);
    }

    /// <summary>
    /// Ignores the edited text and only returns the panel to its resting position.
    /// </summary>
    void MiddlePosition(string str)
    {
        extractDeposit.anchoredPosition = Vector2.zero;
    }

    private void OnOpenextractDepositClick(PointerEventData obj)
    {
        extractDeposit.anchoredPosition = new Vector2(0, 220);
    }

    /// <summary>
    /// Keeps at most two digits after the decimal point: in "12.345" the dot is at index 2 and the
    /// length 6 is above 5, so the text becomes "12.34". Setting the text fires this handler again,
    /// and the second call finds nothing to trim. Text that starts with the dot, such as ".123", is
    /// left as typed.
    /// </summary>
    private void InputMoney(string str)
    {
        if (str.IndexOf('.') > 0 && str.ToCharArray().Length > str.IndexOf('.') + 3)
        {
            Input_money.text = str.Substring(0, str.IndexOf('.') + 3);
        }

    }
    /// <summary>
    /// Takes the exchange quests from the pool's showable quests, but runs the finished checks on
    /// the config entry looked up by id. The pool's Quest, not the config one, is what gets listed.
    /// </summary>
    void OnItemListUpdate()
    {
        entityList.Clear();
        foreach (Quest quest in DataPool.Instance.QuestMgr.CanShowQuests)
        {
            if (quest.type == Quest.Type.Exchange)
            {
                Quest configQuest = GameManager.Instance.ConfigManager.QuestConfig.GetQuestById(quest.id);
                if (configQuest.IsFinished || configQuest.CanFinish)
                {
                    entityList.Add(quest);
                }
            }
        }

    }

    /// <summary>
    /// Closes the whole prompt layer and every panel in it, so the next opening starts with all
    /// panels hidden.
    /// </summary>
    private void OnBtn_knowClick(PointerEventData obj)
    {
        Comp_Prompt.SetActive(false);
        Comp_extractDeposit.SetActive(false);
        Comp_confirmInfo.SetActive(false);
        Comp_confirmsiteInfo.SetActive(false);
        Comp_tooltip.SetActive(false);
    }

    private void OnBtn_siteconfirmClick(PointerEventData obj)
    {
        // Province and site label texts are joined with no separator into one address string, and
        // the second argument is always 0. The loading indicator stays up until ShowTooltip in the
        // answer handler hides it.
        GameBackend.PlayerGetCompetitionAwardRequst(taskId, 0, Lbl_sitename.GetText(), Lbl_sitephone.GetText(), Lbl_siteprovince.GetText() + Lbl_site.GetText());
        LoadingIndicator.Show();
    }

    /// <summary>
    /// The answer's fields are never read. Receiving it hides the address panel, shows the tooltip
    /// with the claim image, and rebuilds and redraws the list.
    /// </summary>
    private void OnPlayerGetCompetitionAwardAnswerEvent(PlayerGetCompetitionAwardAnswer obj)
    {
        Comp_confirmsiteInfo.SetActive(false);
        ShowTooltip(false);
        Lbl_title.SetText(GameManager.Instance.ConfigManager.SystemSettingConfig.getPrompt);
        OnItemListUpdate();
        showTask();
    }

    private void OnBtn_sitebackClick(PointerEventData obj)
    {
        // Reopens the address form with submitEvent and 3, then closes this screen's prompt layer.
        ReceiverAddressUI.ShowUI(submitEvent, 3);
        Comp_Prompt.SetActive(false);
        Comp_confirmsiteInfo.SetActive(false);
    }

    /// <summary>
    /// Undoes OnBtn_extractDepositClick: the editable form comes back, and mask raycasts are turned
    /// on again so a tap outside closes it.
    /// </summary>
    private void OnBtn_backInfoClick(PointerEventData obj)
    {
        Comp_confirmInfo.SetActive(false);
        Comp_extractDeposit.SetActive(true);
        mask.GetComponent<Image>().raycastTarget = true;
    }

    private void OnBtn_confirmClick(PointerEventData obj)
    {
        // Yuan to cents. Convert.ToInt32 rounds, so 12.34 turns into 1234 even if the float
        // product is 1233.9999.
        int cent = System.Convert.ToInt32(float.Parse(Input_money.text) * 100);
        // Name and account are sent exactly as typed. ShowTooltip hides the loading indicator when
        // the answer arrives.
        GameBackend.PlayerWithdrawDepositRequst(cent, Input_name.text, Input_zhifubao.text);
        LoadingIndicator.Show();
    }

    private void OnPlayerWithdrawDepositAnswerEvent(PlayerWithdrawDepositAnswer obj)
    {
        Input_money.text = null;
        Comp_confirmInfo.SetActive(false);
        ShowTooltip(true);
        // Recomputes wallet from localPlayer.wallet at answer time, so the shown balance and the
        // Max value follow whatever that field holds now.
        wallet = string.Format("{0:F}", DataPool.Instance.localPlayer.wallet * 0.01f);
        Lbl_showdeposit.SetText(wallet);
        Lbl_title.SetText(GameManager.Instance.ConfigManager.SystemSettingConfig.walletBase.walletDate.prompt);
    }
    /// <summary>
    /// Hides the loading indicator and shows one of the two title images: the withdraw image when
    /// true, the claim image when false. Each caller sets Lbl_title after this.
    /// </summary>
    private void ShowTooltip(bool isWithdrawal)
    {
        LoadingIndicator.Hide(true);
        Comp_tooltip.SetActive(true);
        Img_extractDeposit.SetActive(isWithdrawal);
        Img_get.SetActive(!isWithdrawal);
    }
    private void OnBtn_MaxClick(PointerEventData obj)
    {
        // The balance string, e.g. "25.00", already has two decimals, so InputMoney leaves it
        // unchanged.
        Input_money.text = wallet;
        MessageBox.Prompt(L10N.Localize("最大提现额:" + wallet), 3);
    }

    /// <summary>
    /// Moves on only when isRequest passes. Turning off mask raycasts means a tap outside the
    /// confirmation panel no longer reaches OnMaskClick.
    /// </summary>
    private void OnBtn_extractDepositClick(PointerEventData obj)
    {
        if (isRequest())
        {
            mask.GetComponent<Image>().raycastTarget = false;
            Comp_extractDeposit.SetActive(false);
            Comp_confirmInfo.SetActive(true);
            SetConfirmInfo();
        }
    }

    /// <summary>
    /// Besides filling the labels, this stores name and account in clientSetting and asks the
    /// backend to save them, which lets SetValue prefill them the next time the form opens. It runs
    /// only after isRequest has accepted the same amount text, so the float.Parse here does not
    /// throw.
    /// </summary>
    void SetConfirmInfo()
    {
        Lbl_name.SetText("姓名 :" + Input_name.text);
        Lbl_zhifubao.SetText("支付宝账号 :" + Input_zhifubao.text);
        Lbl_confirmDeposit.SetText(string.Format("{0:F}", float.Parse(Input_money.text)));

        DataPool.Instance.clientSetting["receiverAddRealName"] = Input_name.text;
        DataPool.Instance.clientSetting["receiverAddAlipayCount"] = Input_zhifubao.text;
        GameBackend.RequestSaveClientSettings(DataPool.Instance.clientSetting.ToString());
    }

    /// <summary>
    /// Checks name, then account, then amount, and stops at the first empty one with its hint
    /// shown. Fields already passed get their hints cleared; later fields keep their old hints. The
    /// amount must then parse and reach withdrawMin: with "10.00" as the minimum, 9.99 is refused
    /// and 10 passes.
    /// </summary>
    private bool isRequest()
    {
        if (string.IsNullOrEmpty(Input_name.text))
        {
            Lbl_nametooptip.SetText(L10N.Localize("*请输入真实姓名"));
            return false;
        }
        else
        {
            Lbl_nametooptip.SetText(string.Empty);
        }
        if (string.IsNullOrEmpty(Input_zhifubao.text))
        {
            Lbl_zhifubaotooptip.SetText(L10N.Localize("*请输入支付宝账号"));
            return false;
        }
        else
        {
            Lbl_zhifubaotooptip.SetText(string.Empty);
        }
        if (string.IsNullOrEmpty(Input_money.text))
        {
            Lbl_moneytooptip.SetText(L10N.Localize("*请输入提现金额"));
            return false;
        }
        else
        {
            Lbl_moneytooptip.SetText(string.Empty);
        }
        // Text that is not a number, such as "." or "-", is refused as below the minimum.
        float money;
        if (!float.TryParse(Input_money.text, out money) || money < float.Parse(withdrawMin))
        {
            MessageBox.Prompt(L10N.Localize("金额低于" + withdrawMin + "元，不可提现"), 3);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Closes the form and clears only the amount; name and account stay in their fields.
    /// </summary>
    private void OnMaskClick(PointerEventData obj)
    {
        Comp_Prompt.SetActive(false);
        Comp_extractDeposit.SetActive(false);
        Input_money.text = null;
    }

    private void OnBtn_showextractDepositClick(PointerEventData obj)
    {
        // Failing the config condition greys the button and unsubscribes this handler, so later
        // taps do nothing unless OnAddListener runs again.
        if (!ConditionManager.Instance.TestCondition(GameManager.Instance.ConfigManager.SystemSettingConfig.walletBase.walletDate.withdrawCon, null))
        {
            MessageBox.Prompt(L10N.Localize(GameManager.Instance.ConfigManager.SystemSettingConfig.walletBase.walletDate.timeLimitPrompt), 3);
            Btn_showextractDeposit.SetGray(true);
            Btn_showextractDeposit.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_showextractDepositClick;
            return;
        }
        // Compares the cached strings: a wallet of "3.50" against a minimum of "5.00" is refused
        // before the form opens.
        if (float.Parse(wallet) < float.Parse(withdrawMin))
        {
            MessageBox.Prompt(L10N.Localize("金额低于" + withdrawMin + "元，不可提现"), 3);
            return;
        }
        Comp_Prompt.SetActive(true);
        mask.GetComponent<Image>().raycastTarget = true;
        Comp_extractDeposit.SetActive(true);
        Lbl_deposit.SetText(wallet);
        SetValue();
    }

    /// <summary>
    /// Prefills name and account from saved client settings when the entries are not null;
    /// otherwise the fields keep what they already hold.
    /// </summary>
    private void SetValue()
    {
        if (DataPool.Instance.clientSetting["receiverAddRealName"] != null)
        {
            Input_name.text = (string)DataPool.Instance.clientSetting["receiverAddRealName"];
        }
        if (DataPool.Instance.clientSetting["receiverAddAlipayCount"] != null)
        {
            Input_zhifubao.text = (string)DataPool.Instance.clientSetting["receiverAddAlipayCount"];
        }
    }

    /// <summary>
    /// Closing is done by destroying the screen object itself.
    /// </summary>
    private void OnBtn_backClick(PointerEventData obj)
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Row callback for the list view: each data item is cast to Quest, and the row's
    /// EntityawardItem, added if missing, gets this screen and that quest.
    /// </summary>
    private void OnUpdateItem(GameObject go, object data)
    {
        Quest entity = (Quest)data;
        go.GetOrAdd<EntityawardItem>().SetData(this, entity);

    }
    void SetData()
    {
        // Called once from ShowUI. The marquee is started as a coroutine because its widths can
        // only be measured a frame later.
        OnItemListUpdate();
        Lbl_showdeposit.SetText(wallet);
        Lbl_content.SetText(GameManager.Instance.ConfigManager.SystemSettingConfig.walletBase.walletDate.prompt);
        StartCoroutine(Marquee());
        showTask();
    }
    void showTask()
    {
        // With no entries the list view is emptied and Lbl_noAward shown.
        if (entityList.Count == 0)
        {
            Lbl_noAward.SetActive(true);
            listView.InitListView(entityList, OnUpdateItem);
            return;
        }
        Lbl_noAward.SetActive(false);
        // Orders rows by ascending state value; List.Sort is not stable, so quests with equal
        // state may change places between refreshes.
        entityList.Sort((Quest x, Quest y) =>
        {
            return x.state.CompareTo(y.state);
        });
        listView.InitListView(entityList, OnUpdateItem);
    }
    /// <summary>
    /// 广播
    /// </summary>
    private IEnumerator Marquee()
    {
        // Waits one frame so layout has sized the label and its parent before their widths are
        // read.
        yield return null;
        RectTransform contentRect = Lbl_content.GetComponent<RectTransform>();
        contentRect.anchoredPosition = new Vector2(0f, contentRect.anchoredPosition.y);
        // The label travels from x=0 until it has fully passed its parent's left edge: an 800-wide
        // text in a 400-wide parent moves 1200 units.
        float endValue = contentRect.rect.width + contentRect.parent.GetComponent<RectTransform>().rect.width;
        RunMarquee(contentRect, endValue);
    }
    private void RunMarquee(RectTransform contentRect, float endValue)
    {
        // Speed is fixed at 100 units per second: a 1500-unit distance takes 15 seconds. The tween
        // keeps running while the screen lives; each completion starts the next one, and it is
        // killed when the screen is destroyed.
        DOTween.To(delegate (float value)
        {
            contentRect.anchoredPosition = new Vector2(value, contentRect.anchoredPosition.y);
        }, 0, -endValue, endValue / 100).SetEase(Ease.Linear).SetLink(gameObject)
            .OnComplete(delegate
            {
                // Snaps back to x=0 before the next pass, so every pass starts from the same
                // place.
                contentRect.anchoredPosition = new Vector2(0f, contentRect.anchoredPosition.y);
                RunMarquee(contentRect, endValue);
            });
    }

    public static void ShowUI()
    {
        // The screen is filled only through this callback, so a copy loaded another way shows no
        // list or balance until SetData runs.
        GameManager.Instance.GUIManager.LoadChildUI<EntityawardUI>("EntityawardUI", script => { script.SetData(); });
    }
}
