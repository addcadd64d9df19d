/*
 * Binds one exchange quest's prize to its row and, on claim, fills the owning screen's
 * confirmation panel. SetData must come first: it stores the screen, the quest and the prize
 * looked up from the first award. The click handler writes these into the screen with the quest
 * id. The receiver details come from client settings or from the address dialog, and both routes
 * end in ShowConfirm.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A prize of the rewards screen (an exchange quest's first award): its name, icon and state. Claiming
/// fills the screen's address confirmation from the saved receiver address, or asks for the address
/// first (ReceiverAddressUI), which then fills it.
/// </summary>
public class EntityawardItem : MonoBehaviour
{
    Transform Img_IconBox;
    Transform Lbl_name;
    Transform Btn_get;
    Transform Lbl_got;

    EntityawardUI entityawardUI;
    Quest quest;
    ItemInfo prize;

    void Awake()
    {
        Img_IconBox = transform.Find("Img_IconBox");
        Lbl_name = transform.Find("Lbl_name");
        Btn_get = transform.Find("Btn_get");
        Lbl_got = transform.Find("Lbl_got");
        Btn_get.GetOrAdd<uEventListener>().PointerClicked += OnBtn_getClick;
    }

    public void SetData(EntityawardUI _entityawardUI, Quest _quest)
    {
        entityawardUI = _entityawardUI;
        quest = _quest;
        // Reads awards[0], so the quest must carry at least one award.
        prize = GameManager.Instance.ConfigManager.ItemConfig.GetItemInfo(quest.awards[0].code);
        Lbl_name.SetText(prize.name);
        ItemIconView.GetOrCreateIconView(Img_IconBox, prize.icon, ItemIconView.IconSize.ContainerSize);
        // When neither CanFinish nor IsFinished is true, both the button and the label stay
        // hidden.
        Btn_get.SetActive(quest.CanFinish);
        Lbl_got.SetActive(quest.IsFinished);
    }

    private void OnBtn_getClick(PointerEventData obj)
    {
        entityawardUI.taskId = quest.id;
        entityawardUI.Lbl_siteprizename.SetText(prize.name);
        ItemIconView.GetOrCreateIconView(entityawardUI.Img_IconBox, prize.icon, ItemIconView.IconSize.ContainerSize);
        entityawardUI.submitEvent = ShowConfirm;
        JSONNode setting = DataPool.Instance.clientSetting;
        // SimpleJSON makes a missing key compare equal to null, so only a saved name skips the
        // dialog; the phone, province and address are then read as they are.
        if (setting["receiverAddName"] == null)
        {
            ReceiverAddressUI.ShowUI(ShowConfirm, 1);
            return;
        }
        ShowConfirm(setting["receiverAddName"].Value, setting["receiverAddPhone"].Value, setting["receiverAddProvince"].Value, setting["receiverAddAddress"].Value);
    }

    private void ShowConfirm(string name, string phone, string province, string address)
    {
        entityawardUI.Lbl_sitename.SetText(name);
        entityawardUI.Lbl_sitephone.SetText(phone);
        entityawardUI.Lbl_siteprovince.SetText(province);
        entityawardUI.Lbl_site.SetText(address);
        // Both panels are switched on here; nothing in this class turns them off again.
        entityawardUI.Comp_Prompt.SetActive(true);
        entityawardUI.Comp_confirmsiteInfo.SetActive(true);
    }
}
