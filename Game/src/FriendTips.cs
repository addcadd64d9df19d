/*
 * Red-point badge for pending friend requests. The count is the size of DataPool's apply list. It
 * is refreshed on enable and on every updateApplyFriendList event, and generic message-count
 * notifications are ignored.
 */
using UnityEngine;
using protocol.v2;

public class FriendTips : TipsManager
{
    protected override void Start()
    {
        SetTipCount(DataPool.Instance.ApplyFriendDataList().Count);
    }


    #region 消息实现

    /// <summary>
    /// Left empty so that generic message-type notifications cannot overwrite the friend-request
    /// count.
    /// </summary>
    protected override void OnNewMsgTypeCountNotifyEvent(NewMsgTypeCountNotify obj)
    {

    }
    void OnDisable()
    {
        GameBackend.updateApplyFriendList -= OnUpdateApplyFriendList;
    }

    void OnEnable()
    {
        GameBackend.updateApplyFriendList += OnUpdateApplyFriendList;
        OnUpdateApplyFriendList();
    }

    private void OnUpdateApplyFriendList()
    {
        SetTipCount(DataPool.Instance.ApplyFriendDataList().Count);
    }




    #endregion
}
