/*
 * Base class for chat panels. It builds prefix strings for text and voice lines from a message's
 * channel and game tag, fills chat rows under a parent, and maps a channel to one of ChatMode's
 * stored message lists. Each row is one prefab holding a text part and a voice part, and the
 * setter for each kind switches which part is visible, so any row can be reused for either kind.
 * New rows are appended and the list is trimmed towards 30 children, while ShowChatHistory reuses
 * existing children in order and hides the rest.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;

public class ChatUIBase : UIBase
{
	public static Action<ChatImageClickInfo> ImageButtonEvent;

	protected Transform Comp_FaceListPanel;

	private AtlasCollection atlasCollection;

	protected ChatChannel chatChannel = ChatChannel.WorldTrumpet;

	/// <summary>
	/// Keyed from 11 upward by SaveFaceList, one entry per child of the face grid.
	/// </summary>
	public Dictionary<int, Transform> faceList = new Dictionary<int, Transform>();

	public virtual ChatGameTag GetGameTag
	{
		get
		{
			return ChatGameTag.normal;
		}
	}

	private void Awake()
	{
	}

	public AtlasCollection GetAtlasCollection()
	{
		if (atlasCollection == null)
		{
			atlasCollection = GetComponent<AtlasCollection>();
		}
		return atlasCollection;
	}

	/// <summary>
	/// Builds the text-line prefix as icon, sender name, game-tag icon, then an opening color tag.
	/// The tag is left open, so the message text appended after it takes the channel color.
	/// Example: a WorldTrumpet message from a sender named A gives "::40A&lt;color=#ffae00&gt;".
	/// Channels not listed get no color and no icon.
	/// </summary>
	protected string ChatTextPrefix(ChatInformation chatInfo)
	{
		string colorTag = string.Empty;
		string trumpetIcon = string.Empty;
		if (chatInfo.chatExpand.chatChannel == ChatChannel.Regiment)
		{
			colorTag = "<color=#00deff>";
		}
		else if (chatInfo.chatExpand.chatChannel == ChatChannel.Room)
		{
			colorTag = "<color=#00deff>";
		}
		else if (chatInfo.chatExpand.chatChannel == ChatChannel.WorldTrumpet)
		{
			colorTag = "<color=#ffae00>";
			trumpetIcon = "::40";
		}
		else if (chatInfo.chatExpand.chatChannel == ChatChannel.BigWorldTrumpet)
		{
			colorTag = "<color=#ffae00>";
			trumpetIcon = "::40";
		}
		else if (chatInfo.chatExpand.chatChannel == ChatChannel.PrivateChat)
		{
			colorTag = "<color=#00deff>";
		}
		else if (chatInfo.chatExpand.chatChannel == ChatChannel.System)
		{
			colorTag = "<color=#ff0000>";
		}
		return trumpetIcon + chatInfo.chatExpand.Name + SetGameTag(chatInfo) + colorTag;
	}

	/// <summary>
	/// Only turntable adds an icon; normal, WhoIsUndercover and any other tag add nothing.
	/// </summary>
	private string SetGameTag(ChatInformation chatInfo)
	{
		string text = string.Empty;
		switch (chatInfo.chatExpand.chatGameTag)
		{
		case ChatGameTag.normal:
			text = string.Empty;
			break;
		case ChatGameTag.turntable:
			text = "::42";
			break;
		case ChatGameTag.WhoIsUndercover:
			text = string.Empty;
			break;
		}
		return text;
	}

	/// <summary>
	/// Unlike the text prefix, each color tag here is closed and wraps only the channel label. Only
	/// WorldTrumpet gets the leading spaces. Name, a full-width colon and the game-tag icon follow.
	/// </summary>
	public string ChatVoicePrefix(ChatInformation chatInfo)
	{
		string channelTag = string.Empty;
		string indent = string.Empty;
		if (chatInfo.chatExpand.chatChannel == ChatChannel.Regiment)
		{
			channelTag = "<color=#5fff57>(舞团)</color>";
		}
		else if (chatInfo.chatExpand.chatChannel == ChatChannel.Room)
		{
			channelTag = "<color=#5fff57>(房间)</color>";
		}
		else if (chatInfo.chatExpand.chatChannel == ChatChannel.WorldTrumpet)
		{
			channelTag = "<color=#ffae00>(喇叭)</color>";
			indent = "      ";
		}
		return indent + channelTag + chatInfo.chatExpand.Name + "：" + SetGameTag(chatInfo);
	}

	protected void SaveFaceList()
	{
		Transform grid = Comp_FaceListPanel.Find("grid");
		for (int i = 0; i < grid.childCount; i++)
		{
			Transform child = grid.GetChild(i);
			uEventListener listener = child.GetOrAdd<uEventListener>();
			// Keys start at 11, so grid child 0 maps to 11 and child 3 to 14. The same key is
			// stored on the listener so SelectFace can tell which face was clicked.
			listener.parameter = i + 11;
			listener.PointerClicked += SelectFace;
			// Dictionary.Add throws on a duplicate key, so this runs once per panel.
			faceList.Add(i + 11, child);
		}
	}

	/// <summary>
	/// Only All, Regiment, Room and WorldTrumpet map to a list; every other channel gets null.
	/// </summary>
	public List<ChatInformation> GetChatListByChatChannel(ChatChannel chatTab)
	{
		switch (chatTab)
		{
		case ChatChannel.All:
			return ChatMode.allChatInfoList;
		case ChatChannel.Regiment:
			return ChatMode.regimentChatInfoList;
		case ChatChannel.Room:
			return ChatMode.roomChatInfoList;
		case ChatChannel.WorldTrumpet:
			return ChatMode.WorldTrumpetChatInfoList;
		default:
			return null;
		}
	}

	protected virtual void SelectFace(PointerEventData data)
	{
	}

	/// <summary>
	/// Fixed at -1 here.
	/// </summary>
	public int CurrentRegimentRoomId
	{
		get
		{
			return -1;
		}
	}

	public int CurrentRoomId
	{
		get
		{
			return GameManager.Instance.StaticVarManager.roomID;
		}
	}

	public int CurrentMarryModeId
	{
		get
		{
			return -1;
		}
	}

	/// <summary>
	/// Removes at most one row per call, which keeps up with one append per call. Example: an
	/// append leaves 31 children, so child 0 is destroyed. Unity defers Destroy to the end of the
	/// frame, so childCount still reads 31 until then.
	/// </summary>
	protected void DestroyOutOfRangeItem(Transform parent)
	{
		if (parent.childCount > 30)
		{
			UnityEngine.Object.Destroy(parent.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// Appends a row, fills it, then trims the oldest if over the cap.
	/// </summary>
	protected void CreateChatTextItem(Transform parent, Transform chatPrefab, ChatInformation chatInfo)
	{
		Transform item = parent.AddChild(chatPrefab.gameObject);
		SetChatTextItemData(item, chatInfo);
		DestroyOutOfRangeItem(parent);
	}

	protected void SetChatTextItemData(Transform item, ChatInformation chatInfo)
	{
		item.SetActive(true);
		// An item reused from a voice message shows its text part again and hides the voice part.
		Transform textPart = item.Find("chatItemText").SetActive(true);
		item.Find("chatItemVoice").SetActive(false);
		item.Find("Img_laba").SetActive(false);
		if (chatInfo.chatExpand.chatChannel == ChatChannel.System)
		{
			// System messages get the system frame and a fixed black name instead of the sender.
			GetAtlasCollection().ChangeSprite(item.Find("Img_point").GetComponent<Image>(), "KuangXiaXitong");
			item.Find("Lbl_name").SetText("<color=#000000>系统</color>");
		}
		else
		{
			if (!chatInfo.isSelf)
			{
				// The player's own messages keep the prefab's frame sprite.
				GetAtlasCollection().ChangeSprite(item.Find("Img_point").GetComponent<Image>(), "KuangXiaYouxi");
			}
			item.Find("Lbl_name").SetText(chatInfo.chatExpand.Name);
		}
		textPart.GetComponent<TuWenHunPai>().InputText(chatInfo.messageBody, chatInfo.chatExpand.chatImageClickInfo);
		// The height is set a frame later, once the mixed text has been laid out. Example: a text
		// part 40 high gives a row height of 105.
		StartCoroutine(DelaySetTransformLayoutElement(item, textPart));
	}

	private IEnumerator DelaySetTransformLayoutElement(Transform item, Transform layoutTrans)
	{
		yield return null;
		item.GetComponent<LayoutElement>().preferredHeight = layoutTrans.GetComponent<RectTransform>().sizeDelta.y + 65f;
	}

	protected void CreateChatVoiceItem(Transform parent, Transform chatPrefab, ChatInformation chatInfo)
	{
		Transform item = parent.AddChild(chatPrefab.gameObject);
		SetChatVoiceItemData(item, chatInfo);
		DestroyOutOfRangeItem(parent);
	}

	protected void SetChatVoiceItemData(Transform item, ChatInformation chatInfo)
	{
		item.GetOrAdd<VoiceItem>().SetChatVoiceItemData(item, chatInfo, this);
	}

	/// <summary>
	/// Rows are matched to messages by index. Example: 5 messages and 8 children reuse children 0
	/// to 4 and hide 5 to 7. No trimming is done here, so the list can grow past 30.
	/// </summary>
	protected void ShowChatHistory(List<ChatInformation> list, Transform parent, Transform chatPrefab)
	{
		for (int i = 0; i < list.Count; i++)
		{
			Transform item = null;
			if (i < parent.childCount)
			{
				item = parent.GetChild(i);
			}
			else
			{
				item = parent.AddChild(chatPrefab.gameObject);
			}
			item.SetActive(true);
			if (list[i].messageType == ChatMessageType.Text)
			{
				SetChatTextItemData(item, list[i]);
			}
			else if (list[i].messageType == ChatMessageType.Voice)
			{
				SetChatVoiceItemData(item, list[i]);
			}
		}
		for (int j = list.Count; j < parent.childCount; j++)
		{
			parent.GetChild(j).SetActive(false);
		}
	}
}
