using UnityEngine;
using UnityEngine.UI;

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

    /// <summary>
    /// Blurs what lies behind a popup: its full-screen "mask" image draws with a blur material.
    /// </summary>
    protected void SetBlur()
    {
        transform.Find("mask").GetComponent<Image>().material = new Material(Shader.Find("UI/Blur"));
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
