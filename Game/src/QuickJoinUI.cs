/*
 * Shows a quick-join panel with four room-type buttons, a search button and two ways to close it.
 * ShowUI loads the panel and asks the backend which room types to recommend. The answer arrives
 * through an event subscribed in OnAddListener and turns on the badge of each matching button.
 * Choosing a room type stores it in moldType. If the world mode allows entry, the panel subscribes
 * to the enter-room answer before sending the quick-enter request, so the answer handler can later
 * read the stored type to open the match screen.
 */
using protocol.v2;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class QuickJoinUI : UIBase
{
    private Transform Btn_sixNovice;
    private Transform Btn_nineNovice;
    private Transform Btn_twelveStandard;
    private Transform Btn_twelveSuperior;
    private Transform Btn_SearchRoom;
    private Transform mask;
    private Transform Btn_back;
    private Transform Img_sixNoviceRecommend;
    private Transform Img_nineNoviceRecommend;
    private Transform Img_twelveStandardRecommend;
    private Transform Img_twelveSuperiorRecommend;

    /// <summary>
    /// Set by ChooseRoom and read by OnEnterRoomAnswerEvent, so it holds the type of the latest
    /// request when that request's answer arrives.
    /// </summary>
    private MoldType moldType;
    private void Awake()
    {
        // Paths are relative to this panel; each badge image sits under its own button, so each
        // badge belongs to one room type.
        mask = transform.Find("mask");
        Btn_back = transform.Find("Btn_back");
        Btn_SearchRoom = transform.Find("Comp_beijing/Btn_SearchRoom");
        Btn_sixNovice = transform.Find("Comp_beijing/Btn_sixNovice");
        Btn_nineNovice = transform.Find("Comp_beijing/Btn_nineNovice");
        Btn_twelveStandard = transform.Find("Comp_beijing/Btn_twelveStandard");
        Btn_twelveSuperior = transform.Find("Comp_beijing/Btn_twelveSuperior");
        Img_sixNoviceRecommend = transform.Find("Comp_beijing/Btn_sixNovice/Img_recommend");
        Img_nineNoviceRecommend = transform.Find("Comp_beijing/Btn_nineNovice/Img_recommend");
        Img_twelveStandardRecommend = transform.Find("Comp_beijing/Btn_twelveStandard/Img_recommend");
        Img_twelveSuperiorRecommend = transform.Find("Comp_beijing/Btn_twelveSuperior/Img_recommend");
    }

    protected override void InitUI()
    {
        SetBlur();
    }

    /// <summary>
    /// Each subscription here is undone in the same order in OnRemoveListener; mask and back share
    /// one handler, so both close the panel.
    /// </summary>
    protected override void OnAddListener()
    {
        mask.GetOrAdd<uEventListener>().PointerClicked += OnMaskClick;
        Btn_back.GetOrAdd<uEventListener>().PointerClicked += OnMaskClick;
        Btn_SearchRoom.GetOrAdd<uEventListener>().PointerClicked += OnBtn_SearchRoom;
        Btn_sixNovice.GetOrAdd<uEventListener>().PointerClicked += OnBtn_sixNoviceClick;
        Btn_nineNovice.GetOrAdd<uEventListener>().PointerClicked += OnBtn_nineNoviceClick;
        Btn_twelveStandard.GetOrAdd<uEventListener>().PointerClicked += OnBtn_twelveStandardClick;
        Btn_twelveSuperior.GetOrAdd<uEventListener>().PointerClicked += OnBtn_twelveSuperiorClick;

        GameBackend.roomRecommendAnswerEvent += OnRoomRecommendAnswerEvent;
    }

    protected override void OnRemoveListener()
    {
        mask.GetOrAdd<uEventListener>().PointerClicked -= OnMaskClick;
        Btn_back.GetOrAdd<uEventListener>().PointerClicked -= OnMaskClick;
        Btn_SearchRoom.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_SearchRoom;
        Btn_sixNovice.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_sixNoviceClick;
        Btn_nineNovice.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_nineNoviceClick;
        Btn_twelveStandard.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_twelveStandardClick;
        Btn_twelveSuperior.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_twelveSuperiorClick;

        GameBackend.roomRecommendAnswerEvent -= OnRoomRecommendAnswerEvent;
    }

    private void OnBtn_SearchRoom(PointerEventData obj)
    {
        SearchRoomUI.ShowUI();
    }

    public void OnRoomRecommendAnswerEvent(RoomRecommendAnswer obj)
    {
        // The answer's number is cast to MoldType, and a value outside the four cases turns on no
        // badge; badges are only switched on here, never off.
        switch ((MoldType)obj.moldType)
        {
            case MoldType.Six_Novice:
                Img_sixNoviceRecommend.SetActive(true);
                break;
            case MoldType.Nine_Novice:
                Img_nineNoviceRecommend.SetActive(true);
                break;
            case MoldType.Twelve_Standard:
                Img_twelveStandardRecommend.SetActive(true);
                break;
            case MoldType.Twelve_Superior:
                Img_twelveSuperiorRecommend.SetActive(true);
                break;
        }
    }

    private void OnMaskClick(PointerEventData obj)
    {
        Destroy(gameObject);
    }

    private void OnBtn_sixNoviceClick(PointerEventData obj)
    {
        ChooseRoom(MoldType.Six_Novice);
    }

    private void OnBtn_nineNoviceClick(PointerEventData obj)
    {
        ChooseRoom(MoldType.Nine_Novice);
    }

    private void OnBtn_twelveStandardClick(PointerEventData obj)
    {
        ChooseRoom(MoldType.Twelve_Standard);
    }

    private void OnBtn_twelveSuperiorClick(PointerEventData obj)
    {
        ChooseRoom(MoldType.Twelve_Superior);
    }

    private void ChooseRoom(MoldType _moldType)
    {
        moldType = _moldType;

        // Only when the world mode accepts the type is the answer handler subscribed and the
        // request sent; subscribing before the request keeps its answer from being missed.
        if (GameMode.currentMode.GetWorldMode().EnterOrCreateRoom(moldType))
        {
            GameBackend.enterRoomAnswerEvent += OnEnterRoomAnswerEvent;
            GameBackend.QuikEnterRoomRequest(moldType, true);
        }
    }

    public void OnEnterRoomAnswerEvent(EnterRoomAnswer obj)
    {
        // The handler removes itself after the first answer, whatever its state; only state 6
        // opens the match screen, with the type stored by ChooseRoom.
        if (obj.state == 6)
        {
            MatchRoomUI.ShowUI(moldType);
        }
        GameBackend.enterRoomAnswerEvent -= OnEnterRoomAnswerEvent;
    }

    public static void ShowUI()
    {
        // The callback runs on the loaded panel, and SetData sends the recommend request whose
        // answer OnRoomRecommendAnswerEvent handles.
        GameManager.Instance.GUIManager.LoadChildUI<QuickJoinUI>("QuickJoinUI", script =>
           {
               script.SetData();
           });
    }

    private void SetData()
    {
        GameBackend.RoomRecommendRequest();
    }
}
