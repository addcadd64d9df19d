/// <summary>
/// Holds a chat image type with an untyped parameter for it.
/// </summary>
public class ChatImageClickInfo
{
	public ChatImageType chatImageType;

	public object parament;
}
