/// <summary>
/// NORMAL screens stack in GUIManager; TOP views are put over everything without hiding the
/// current screen and stay off the stack.
/// </summary>
public enum UIType
{
    NORMAL,
    TOP,
}
