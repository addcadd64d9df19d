/*
 * Shows System and Room channel text messages as rows in a scrolling grid. When listeners are
 * added it first replays stored room messages from chatIndex onward, then appends live ones as the
 * world-message notification fires. CleanMsg resets the index and empties the grid together. The
 * back button only hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using SimpleJSON;

public class ChatMsgUI : ChatUIBase
{
	private Transform grid;

	private Transform chatItem;

	private Transform Btn_back;

	private int chatIndex = 0;

	private void Awake()
	{
		grid = base.transform.Find("scrollRect/grid");
		chatItem = base.transform.Find("chatItem");
		Btn_back = base.transform.Find("Btn_back");
	}

	protected override void InitUI()
	{
	}

	protected override void OnAddListener()
	{
		// The backlog is replayed before subscribing, so the grid catches up before live messages
		// are appended.
		UpdateUI();
		Btn_back.GetOrAdd<uEventListener>().PointerClicked += OnBtn_back;
		ChatMode.OnWorldMessageNotifyEvent += OnReceiveWorldMsg;
	}

	protected override void OnRemoveListener()
	{
		Btn_back.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_back;
		ChatMode.OnWorldMessageNotifyEvent -= OnReceiveWorldMsg;
	}

	private void OnBtn_back(PointerEventData obj)
	{
		this.transform.SetActive(false);
	}

	void UpdateUI()
	{
		// Replays messages not yet seen; chatIndex counts every System/Room message seen, text or
		// not, so it is the position in roomChatInfoList to go on from.
		for (int i = chatIndex; i < ChatMode.roomChatInfoList.Count; i++)
		{
			OnReceiveWorldMsg(ChatMode.roomChatInfoList[i]);
		}
	}

	private void OnReceiveWorldMsg(ChatInformation obj)
	{
		Debug.Log("OnReceiveWorldMsg");
		if (obj.chatExpand.chatChannel == ChatChannel.System || obj.chatExpand.chatChannel == ChatChannel.Room)
		{
			chatIndex++;
			if (obj.messageType == ChatMessageType.Text)
			{
				CreateChatTextItem(grid, chatItem, obj);
			}
		}
	}

	public void CleanMsg()
	{
		chatIndex = 0;
		// Index and grid must be reset together; resetting only one would make the next UpdateUI
		// duplicate messages or skip them.
		grid.DestroyChildren();
	}
}
