/// <summary>
/// What a tapped chat image stands for (ChatImageClickInfo.chatImageType).
/// </summary>
public enum ChatImageType
{
}
