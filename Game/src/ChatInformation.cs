/// <summary>
/// One chat message as ChatMode keeps it: messageBody is the text (with "::NN" image tokens) or,
/// for a voice message, the voice SDK's id of it; msgID is its place in ChatMode.allChatInfoList.
/// </summary>
public class ChatInformation
{
    public long msgID;
    public ChatMessageType messageType;
    public string messageBody;
    /// <summary>A voice message's length in seconds.</summary>
    public int voiceDuration;
    /// <summary>A voice message has been played.</summary>
    public bool isRead;
    /// <summary>Said by the local player.</summary>
    public bool isSelf;
    public ChatExpand chatExpand = new ChatExpand();

    /// <summary>Who said it and where: Name is the sender's.</summary>
    public class ChatExpand
    {
        public ChatChannel chatChannel;
        public ChatGameTag chatGameTag;
        public string Name;
        public ChatImageClickInfo chatImageClickInfo;
    }
}
