/*
 * Base red-point badge. Awake finds Img_redPoint and its text. On enable, the badge takes its
 * starting count from DataPool for GetMsgType and then listens for new-count notifications of that
 * type. Subclasses change the type or replace the notification handler.
 */
using UnityEngine;
using UnityEngine.UI;
using protocol.v2;

public class TipsManager : MonoBehaviour
{
    protected Text tipsNum;
    protected Transform Img_redPoint;
    /// <summary>
    /// Defaults to ACTIVITY, so a subclass that does not override it tracks ACTIVITY counts.
    /// </summary>
    public virtual MsgType GetMsgType
    {
        get
        {
            return MsgType.ACTIVITY;
        }
    }
    void Awake()
    {
        Img_redPoint = transform.Find("Img_redPoint");
        tipsNum = Img_redPoint.GetComponentInChildren<Text>();
    }
    protected virtual void Start()
    {

    }
    /// <summary>
    /// Uses 0 when DataPool has no entry yet for this type, which keeps the badge hidden.
    /// </summary>
    private void Init()
    {
        if (DataPool.Instance.newMsgTypeCountNotifyDic.ContainsKey(GetMsgType))
        {
            SetTipCount(DataPool.Instance.newMsgTypeCountNotifyDic[GetMsgType].count);
        }
        else
        {
            SetTipCount(0);
        }
    }

    #region 消息实现


    void OnDisable()
    {
        GameBackend.newMsgTypeCountNotifyEvent -= OnNewMsgTypeCountNotifyEvent;

    }

    void OnEnable()
    {
        Init();
        GameBackend.newMsgTypeCountNotifyEvent += OnNewMsgTypeCountNotifyEvent;
    }

    protected virtual void OnNewMsgTypeCountNotifyEvent(NewMsgTypeCountNotify obj)
    {
        if (obj.type == GetMsgType)
        {
            SetTipCount(obj.count);
        }
    }

    /// <summary>
    /// A count of 0 or less hides the badge. Text is capped: 7 shows "7" and 150 shows "99+". A
    /// badge with no Text child only toggles its visibility.
    /// </summary>
    protected void SetTipCount(int count)
    {
        Img_redPoint.SetActive(count > 0);
        if (tipsNum == null) return;
        if (count > 99)
        {

            tipsNum.text = "99+";
        }
        else
        {
            tipsNum.text = count.ToString();
        }
    }

    #endregion
}
