/// <summary>
/// Where a chat message was said: All is the list of every channel; System messages show in the
/// room's chat.
/// </summary>
public enum ChatChannel
{
    All,
    Room,
    System,
    Regiment,
    WorldTrumpet,
    BigWorldTrumpet,
    PrivateChat,
}
