/// <summary>
/// The bullet screen's (messages scrolling over the screens) knowledge of where the player is,
/// set by the screens as they open.
/// </summary>
public static class BulletScreenManager
{
    public enum PlayerStateForBulletScreen
    {
        None,
        ShopUI,
    }

    public static PlayerStateForBulletScreen playerState;
}
