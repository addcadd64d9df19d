/// <summary>
/// Session-wide flags and ids shared between screens.
/// </summary>
public class StaticVarManager
{
    public int roomID;
    public bool arrowsLeft = true;
    public bool arrowsRight = true;
    public bool isNeedUpdateConfig;
}
