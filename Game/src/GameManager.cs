using System.Collections;
using UnityEngine;
using PriteNor;
using protocol.v2;

/// <summary>
/// Singleton on the boot object: holds the managers and runs the boot (update screen, asset
/// check and download, core bundles, configs).
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    public GUIManager GUIManager { get; private set; }
    public ConfigManager ConfigManager { get; private set; }
    public StaticVarManager StaticVarManager { get; private set; }

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        GUIManager = gameObject.GetOrAdd<GUIManager>();
        ConfigManager = gameObject.GetOrAdd<ConfigManager>();
        StaticVarManager = new StaticVarManager();
    }

    void Start()
    {
        // The update screen is not a stacked screen: it stays under the canvas until
        // UpdateAssetBundleUI.loginFinish destroys it.
        GUIManager.LoadChildUI<UpdateAssetBundleUI>("UpdateAssetBundleUI", ui => StartCoroutine(Boot(ui)));
    }

    IEnumerator Boot(UpdateAssetBundleUI updateUI)
    {
        yield return WebAssetManager.LoadAssetTable();
        updateUI.UpdateAsset(() => ConfigManager.LoadConfig(OnConfigLoaded));
    }

    /// <summary>
    /// The configs are loaded and the update screen is still up: platform Init and Login, then
    /// the game server's validation; its answer goes to OnLoginEvent.
    /// </summary>
    void OnConfigLoaded()
    {
        PlatformManager.Current.Init(ok =>
        {
            if (ok)
            {
                PlatformManager.Current.Login(OnPlatformLogin);
            }
        });
    }

    void OnPlatformLogin(bool ok)
    {
        if (!ok)
        {
            MessageBox.Alert(L10N.Localize("登录失败"));
            return;
        }
        GameBackend.loginEvent += OnLoginEvent;
        PlatformManager.Current.GameServerValidation();
    }

    /// <summary>
    /// A successful login closes the update screen and starts WorldMode here, which shows the
    /// hall; on a failure GameBackend has told the player.
    /// </summary>
    void OnLoginEvent(bool success, WorldInfoProto worldInfo)
    {
        GameBackend.loginEvent -= OnLoginEvent;
        if (!success)
        {
            return;
        }
        if (UpdateAssetBundleUI.loginFinish != null)
        {
            UpdateAssetBundleUI.loginFinish();
        }
        GameMode.currentMode = gameObject.AddComponent<WorldMode>();
    }

    /// <summary>Hands what the server sent to GameBackend's events, on the main thread.</summary>
    void Update()
    {
        GameBackend.Update();
    }

    /// <summary>
    /// Drops every screen and this boot object, so that loading the start scene again boots anew.
    /// </summary>
    public void Clear()
    {
        GUIManager.Clear();
        Instance = null;
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        GameBackend.loginEvent -= OnLoginEvent;
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
