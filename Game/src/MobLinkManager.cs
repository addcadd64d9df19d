using System;

/// <summary>
/// Room links (MobLink): opening the app through a link to a room sets roomid (-1: none) and
/// raises restoreSceneEvent.
/// </summary>
public class MobLinkManager
{
    private static MobLinkManager instance;

    public static event Action restoreSceneEvent;

    public int roomid = -1;

    public static MobLinkManager GetInstance()
    {
        if (instance == null)
        {
            instance = new MobLinkManager();
        }
        return instance;
    }

    /// <summary>A link to a room was opened.</summary>
    public void RestoreScene(int roomId)
    {
        roomid = roomId;
        if (restoreSceneEvent != null)
        {
            restoreSceneEvent();
        }
    }
}
