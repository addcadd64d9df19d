using UnityEngine;

/// <summary>
/// The running mode on the boot object (WorldMode after login): the background music, and going
/// back to the start when the server logs the player out.
/// </summary>
public class GameMode : MonoBehaviour
{
    public static GameMode currentMode;

    /// <summary>The looping source that AudioManager.PlayCycle last started.</summary>
    public static AudioSource currentBackgroundMusic;

    public WorldMode GetWorldMode()
    {
        return this as WorldMode;
    }

    /// <summary>Stops the music when start is false; modes play their own when it is true.</summary>
    public virtual void PlayBackgroundMusic(bool start, string musicName)
    {
        if (!start && currentBackgroundMusic)
        {
            currentBackgroundMusic.Stop();
        }
    }

    /// <summary>
    /// Drops the connection to the game server; the next request (the next boot's login)
    /// connects anew.
    /// </summary>
    public void OnNetReconnect()
    {
        GameBackend.Close();
    }

    public virtual void Start()
    {
    }

    public virtual void OnEnable()
    {
    }

    public virtual void OnDisable()
    {
    }

    /// <summary>The server ended the session: back to the start, which boots and logs in again.</summary>
    protected void OnLogoutWorldEvent()
    {
        OnNetReconnect();
        if (GameManager.Instance != null)
        {
            GameManager.Instance.Clear();
        }
        LoadingIndicator.Show();
        StreamingSceneManager.LoadingScene("start");
    }

    protected void OnDestroy()
    {
        if (currentMode == this)
        {
            currentMode = null;
        }
    }
}
