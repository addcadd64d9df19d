using protocol.v2;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A player's profile (the player's own or another's): the name, the VIP level and the character in
/// the given equips. isRemote: the name comes from the server's details of the player; else from
/// the local player's data.
/// </summary>
public class PersionalInfoUI : UIBase
{
    private Transform Lbl_name;
    private Transform Lbl_vipLevel;
    private Transform Comp_character;
    private Transform Btn_back;
    private long uid;

    public static void ShowUI(long uid, bool isRemote, EquipInfo equips, int vipLevel)
    {
        GameManager.Instance.GUIManager.LoadChildUI<PersionalInfoUI>("PersionalInfoUI", script =>
        {
            script.uid = uid;
            script.Lbl_vipLevel.SetText("VIP" + vipLevel);
            CustomizableCharacter.CreateEquips(script.Comp_character).ChangeDress(equips);
            if (isRemote)
            {
                GameBackend.PlayerPersonalDetailsRequst(uid);
            }
            else
            {
                script.Lbl_name.SetText(DataPool.Instance.localPlayer.name);
            }
        });
    }

    void Awake()
    {
        Lbl_name = transform.Find("Lbl_name");
        Lbl_vipLevel = transform.Find("Lbl_vipLevel");
        Comp_character = transform.Find("Comp_character");
        Btn_back = transform.Find("Btn_back");
    }

    protected override void OnAddListener()
    {
        Btn_back.GetOrAdd<uEventListener>().PointerClicked += OnBtn_backClick;
        GameBackend.playerPersonalDetailsAnswerEvent += OnPlayerPersonalDetailsAnswerEvent;
    }

    protected override void OnRemoveListener()
    {
        Btn_back.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_backClick;
        GameBackend.playerPersonalDetailsAnswerEvent -= OnPlayerPersonalDetailsAnswerEvent;
    }

    private void OnPlayerPersonalDetailsAnswerEvent(PlayerPersonalDetailsAnswer answer)
    {
        if (answer.uid == uid)
        {
            Lbl_name.SetText(answer.name);
        }
    }

    private void OnBtn_backClick(PointerEventData obj)
    {
        Destroy(gameObject);
    }
}
