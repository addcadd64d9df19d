using UnityEngine;

/// <summary>
/// Base of screens and popups: listeners follow activity, InitUI runs once at Start.
/// </summary>
public class UIBase : MonoBehaviour
{
    public virtual UIType GetUIType
    {
        get { return UIType.NORMAL; }
    }

    protected void OnEnable()
    {
        OnAddListener();
    }

    protected void OnDisable()
    {
        OnRemoveListener();
    }

    protected void Start()
    {
        InitUI();
    }

    public virtual void Update()
    {
    }

    protected virtual void InitUI()
    {
    }

    protected virtual void OnAddListener()
    {
    }

    protected virtual void OnRemoveListener()
    {
    }

    /// <summary>Tells the bullet screen which screen the player is on.</summary>
    protected void SetPlayerStateForBulletScreen(BulletScreenManager.PlayerStateForBulletScreen state)
    {
        BulletScreenManager.playerState = state;
    }
}
