/// <summary>
/// A chat message's kind: text, or a voice message played through the voice SDK.
/// </summary>
public enum ChatMessageType
{
    Text,
    Voice,
}
