/// <summary>
/// The game a chat message was said from; turntable adds its tag image to the sender's name.
/// </summary>
public enum ChatGameTag
{
    normal,
    turntable,
    WhoIsUndercover,
}
