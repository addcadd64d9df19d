/*
 * Red-point badge for quests that can be finished. The number shown comes from QuestMgr.tipsDic
 * and is refreshed on enable, on updateCanFinishNumEvent and on SetData.
 */
using UnityEngine;
using System.Collections.Generic;
using protocol.v2;

public class TaskTips : TipsManager
{

    /// <summary>
    /// Stays at its default until SetData; UpdateTips treats None as "all types".
    /// </summary>
    private Quest.Type type;

    protected override void Start()
    {

    }

    #region 消息实现

    protected override void OnNewMsgTypeCountNotifyEvent(NewMsgTypeCountNotify obj)
    {

    }

    void OnDisable()
    {
        QuestManager.updateCanFinishNumEvent -= OnUpdateCanFinishNumEvent;
    }

    void OnEnable()
    {
        QuestManager.updateCanFinishNumEvent += OnUpdateCanFinishNumEvent;

        UpdateTips();
    }

    private void OnUpdateCanFinishNumEvent()
    {
        UpdateTips();
    }

    /// <summary>
    /// With tipsDic {A:2, B:3}, type None shows 5 and type A shows 2. A type with no entry shows 0
    /// and hides the badge.
    /// </summary>
    private void UpdateTips()
    {
        if (type == Quest.Type.None)
        {
            int total = 0;

            foreach (KeyValuePair<Quest.Type, int> pair in DataPool.Instance.QuestMgr.tipsDic)
            {
                total += pair.Value;
            }
            SetTipCount(total);
        }
        else
        {
            if (DataPool.Instance.QuestMgr.tipsDic.ContainsKey(type))
            {
                SetTipCount(DataPool.Instance.QuestMgr.tipsDic[type]);
            }
            else
            {
                SetTipCount(0);
            }
        }
    }

    #endregion

    public void SetData(Quest.Type _type)
    {
        type = _type;
        UpdateTips();
    }
}
