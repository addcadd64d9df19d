using System;
using System.Collections.Generic;

/// <summary>
/// The chat messages that arrived (GameBackend hands them on), oldest first: all of them, and each
/// in its channel's list (the room's list holds the room's and the system's). OnWorldMessageNotifyEvent
/// tells of each one once it is stored. currentMode plays voice messages through the voice SDK.
/// </summary>
public class ChatMode
{
    public static ChatMode currentMode = new ChatMode();
    public static List<ChatInformation> allChatInfoList = new List<ChatInformation>();
    public static List<ChatInformation> roomChatInfoList = new List<ChatInformation>();
    public static List<ChatInformation> regimentChatInfoList = new List<ChatInformation>();
    public static List<ChatInformation> WorldTrumpetChatInfoList = new List<ChatInformation>();
    public static event Action<ChatInformation> OnWorldMessageNotifyEvent;

    public static void AddChatInfo(ChatInformation info)
    {
        info.msgID = allChatInfoList.Count;
        allChatInfoList.Add(info);
        switch (info.chatExpand.chatChannel)
        {
            case ChatChannel.Room:
            case ChatChannel.System:
                roomChatInfoList.Add(info);
                break;
            case ChatChannel.Regiment:
                regimentChatInfoList.Add(info);
                break;
            case ChatChannel.WorldTrumpet:
                WorldTrumpetChatInfoList.Add(info);
                break;
        }
        if (OnWorldMessageNotifyEvent != null)
        {
            OnWorldMessageNotifyEvent(info);
        }
    }

    /// <summary>Plays the voice message; onPlayed(true) once it has played to its end.</summary>
    public void PlayAudio(ChatInformation info, Action<bool> onPlayed)
    {
        VoicePlayer.Play(info.messageBody, info.voiceDuration, onPlayed);
    }

    /// <summary>Frees the voice SDK's player after a playback.</summary>
    public void FinishPlayAudio()
    {
        VoicePlayer.Stop();
    }
}
