/*
 * Component on a chat row that turns the row into a voice message: it shows the voice part and
 * writes the prefix, the duration and the unread dot. It then binds the play button with the
 * message as the listener's parameter. A click plays the clip through ChatMode.currentMode and
 * marks the message read. It swaps the static speaker icon for the animated one, and when the
 * playback callback fires DelayOpenVolume restores the icons and the volume and reports that
 * playback finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VoiceItem : MonoBehaviour
{
	private ChatUIBase chatPanel;

	public void SetChatVoiceItemData(Transform item, ChatInformation chatInfo, ChatUIBase _chatPanel)
	{
		chatPanel = _chatPanel;
		// The trumpet badge shows only for WorldTrumpet messages.
		item.Find("Img_laba").SetActive(chatInfo.chatExpand.chatChannel == ChatChannel.WorldTrumpet);
		Transform voicePart = item.Find("chatItemVoice");
		voicePart.SetActive(true);
		item.Find("chatItemText").SetActive(false);
		voicePart.Find("Lbl_prefix").SetText(chatPanel.ChatVoicePrefix(chatInfo));
		// Example: a duration of 5 displays as 5''.
		voicePart.Find("Lbl_prefix/VoiceButton/Text").SetText(chatInfo.voiceDuration + "''");
		voicePart.Find("Lbl_prefix/VoiceButton/hongdian").SetActive(!chatInfo.isRead);
		uEventListener listener = voicePart.Find("Lbl_prefix/VoiceButton").GetOrAdd<uEventListener>();
		listener.parameter = chatInfo;
		listener.Reset().PointerClicked += PlayVoice;
		// The height is taken at once, unlike text rows, which wait a frame.
		item.GetComponent<LayoutElement>().preferredHeight = voicePart.GetComponent<RectTransform>().sizeDelta.y;
	}

	private void PlayVoice(PointerEventData data)
	{
		// The message comes back from the parameter set on the listener when the row was bound.
		ChatInformation chatInfo = (ChatInformation)data.pointerPress.GetComponent<uEventListener>().parameter;
		GameObject pointerPress = data.pointerPress;
		Transform StaticYuyin = pointerPress.transform.Find("StaticYuyin").SetActive(false);
		Transform AnimatorYuyin = pointerPress.transform.Find("AnimatorYuyin").SetActive(true);
		Transform redDot = pointerPress.transform.Find("hongdian");
		// All game audio is muted during voice playback and restored in DelayOpenVolume once
		// playback ends, whether it succeeded or not.
		AudioListener.volume = 0f;
		Debug.Log("chatInfo.voiceDuration:" + chatInfo.voiceDuration);
		// The read lists are only updated while the unread dot is still showing.
		if (redDot.gameObject.activeSelf)
		{
			List<ChatInformation> chatListByChatChannel = chatPanel.GetChatListByChatChannel(chatInfo.chatExpand.chatChannel);
			// Entries are matched by msgID in both the channel list and the all-channel list, so
			// both are marked read.
			ChatInformation chatInformation = chatListByChatChannel.Find((ChatInformation info) => info.msgID == chatInfo.msgID);
			if (chatInformation != null)
			{
				chatInformation.isRead = true;
			}
			chatInformation = ChatMode.allChatInfoList.Find((ChatInformation info) => info.msgID == chatInfo.msgID);
			if (chatInformation != null)
			{
				chatInformation.isRead = true;
			}
			redDot.SetActive(false);
		}
		ChatMode.currentMode.PlayAudio(chatInfo, delegate(bool success)
		{
			// The restore runs for both outcomes; with a time of 0 the coroutine still yields once
			// before restoring.
			StartCoroutine(DelayOpenVolume(0f, StaticYuyin, AnimatorYuyin));
		});
	}

	private IEnumerator DelayOpenVolume(float time, Transform StaticYuyin, Transform AnimatorYuyin)
	{
		yield return new WaitForSeconds(time);
		if (StaticYuyin)
		{
			StaticYuyin.SetActive(true);
		}
		if (AnimatorYuyin)
		{
			AnimatorYuyin.transform.SetActive(false);
		}
		AudioListener.volume = 1f;
		ChatMode.currentMode.FinishPlayAudio();
	}
}
