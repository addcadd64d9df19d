/*
 * Runs the matchmaking wait panel. ShowUI loads the panel and calls SetData, which reads match
 * timings from the room config and starts a seconds counter lasting matchMaxTime + createRoomTime.
 * On each tick the callback advances timeKeep. Before the create-room phase it shows timeKeep and
 * sends a quick-enter request with true every matchTimeInterval ticks. Once the callback value
 * drops to createRoomTime or below, it shows that value and a creating-room title, and sends a
 * request with false when timeKeep reaches the total. Tapping the back button or the mask destroys
 * the panel.
 */
using EventSystems = UnityEngine.EventSystems;
using protocol.v2;
using UnityEngine;

public class MatchRoomUI : UIBase
{
    private Transform Btn_back;
    private Transform mask;
    private Countdown countdown;
    private NumberSprite Img_num;
    private Transform Lbl_title;

    private int matchMaxTime;
    private int matchTimeInterval;
    private int createRoomTime;
    /// <summary>
    /// Starts at 1 so the number shows 1 before the first tick, and it is never reset because
    /// SetData runs once per panel.
    /// </summary>
    private int timeKeep = 1;

    
    #region Init

    private void Awake()
    {
        Lbl_title = transform.Find("Lbl_title");
        Btn_back = transform.Find("Btn_back");
        mask = transform.Find("mask");
        Img_num = transform.Find("Comp_countDown/Img_num").GetComponent<NumberSprite>();


    }

    protected override void InitUI()
    {
        // The mask shares the back handler, so a tap outside the content also closes the panel.
        Btn_back.GetOrAdd<uEventListener>().PointerClicked += OnBtn_backClick;
        mask.GetOrAdd<uEventListener>().PointerClicked += OnBtn_backClick;
    }
    #endregion


    void OnBtn_backClick(EventSystems.PointerEventData obj)
    {
        Destroy(gameObject);

    }

    void SetData(MoldType moldType)
    {
        matchMaxTime = GameManager.Instance.ConfigManager.SystemSettingConfig.roomConfig.roomData.matchMaxTime;
        // Used as a modulus in the tick callback, so a zero value would throw
        // DivideByZeroException there.
        matchTimeInterval = GameManager.Instance.ConfigManager.SystemSettingConfig.roomConfig.roomData.matchTimeInterval;
        createRoomTime = GameManager.Instance.ConfigManager.SystemSettingConfig.roomConfig.roomData.createRoomTime;
        Img_num.Number = timeKeep;
        countdown = Countdown.RunSecondsCounter(matchMaxTime + createRoomTime, transform, (seconds) =>
        {
            // Incremented before the checks, so the first tick sees 2.
            timeKeep++;

            if (seconds <= createRoomTime)
            {
                Lbl_title.SetText("正在创建房间...");
                Img_num.Number = seconds;

                // For example, with matchMaxTime 30 and createRoomTime 5, the request with false
                // goes out once timeKeep reaches 35.
                if(timeKeep >= matchMaxTime + createRoomTime)
                {
                    GameBackend.QuikEnterRoomRequest(moldType, false);
                }
                
            }
            else
            {
                // In the matching phase the elapsed count is shown, not the callback's seconds
                // value.
                Img_num.Number = timeKeep;

                // Every matchTimeInterval ticks, asks the server with true again while still in
                // the matching phase.
                if (timeKeep % matchTimeInterval == 0)
                {
                    GameBackend.QuikEnterRoomRequest(moldType, true);
                }
            }

          
        });



    }

    public static void ShowUI(MoldType moldType)
    {
        GameManager.Instance.GUIManager.LoadChildUI<MatchRoomUI>("MatchRoomUI", (script) =>
        {
            script.SetData(moldType);

        });
    }


}
