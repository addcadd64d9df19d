using System;
using System.Collections.Generic;
using protocol.v2;
using UnityEngine;

/// <summary>
/// Screens from Resources prefabs/NAME under the canvas: a stack of full screens (only the top one
/// active) and popups over the top screen. Callbacks run after Awake and before Start.
/// </summary>
public class GUIManager : MonoBehaviour
{
    private readonly List<GameObject> screens = new List<GameObject>();

    public void LoadUI<T>(string name, Action<T> callback) where T : Component
    {
        GameObject previous = GetTopUIObj();
        T script = CreateView<T>(name, GameObject.Find("Canvas").transform);
        if (script == null)
        {
            return;
        }
        UIBase ui = script as UIBase;
        if (ui == null || ui.GetUIType != UIType.TOP)
        {
            if (previous)
            {
                previous.SetActive(false);
            }
            screens.Add(script.gameObject);
        }
        if (callback != null)
        {
            callback(script);
        }
    }

    /// <summary>
    /// The popup is a child of the top screen (of the canvas when there is none), so it hides and
    /// goes with that screen.
    /// </summary>
    public void LoadChildUI<T>(string name, Action<T> callback = null) where T : Component
    {
        GameObject top = GetTopUIObj();
        T script = CreateView<T>(name, top ? top.transform : GameObject.Find("Canvas").transform);
        if (script != null && callback != null)
        {
            callback(script);
        }
    }

    public void OpenShopUI()
    {
        ShopUI.ShowUI();
    }

    public void OpenRechargeUI()
    {
        VipUI.ShowUI();
    }

    public void OpenQuickJoinUI()
    {
        QuickJoinUI.ShowUI();
    }

    public void OpenTournamentUI()
    {
        TournamentUI.ShowUI();
    }

    public void OpenActivityUI()
    {
        ActivityDisplayUI.ShowUI();
    }

    public void OpenFriendUI()
    {
        FriendUI.ShowUI();
    }

    /// <summary>The player's own profile.</summary>
    public void OpenPersionUI()
    {
        LocalPlayerInfo player = DataPool.Instance.localPlayer;
        PersionalInfoUI.ShowUI(player.uid, false, player.equips, player.vipLevel);
    }

    public void OpenTrumpetUI()
    {
        TrumpetUI.ShowUI();
    }

    public void OpenKtplayUI()
    {
        KTPlay.Show();
    }

    public void PopUI()
    {
        GameObject top = GetTopUIObj();
        if (!top)
        {
            return;
        }
        screens.RemoveAt(screens.Count - 1);
        Destroy(top);
        GameObject previous = GetTopUIObj();
        if (previous)
        {
            previous.SetActive(true);
        }
    }

    public T GetTopUI<T>() where T : Component
    {
        GameObject top = GetTopUIObj();
        return top ? top.GetComponent<T>() : null;
    }

    public GameObject GetTopUIObj()
    {
        // Screens may destroy themselves; those leave the stack here.
        screens.RemoveAll(s => !s);
        return screens.Count > 0 ? screens[screens.Count - 1] : null;
    }

    public void Clear()
    {
        foreach (GameObject screen in screens)
        {
            if (screen)
            {
                Destroy(screen);
            }
        }
        screens.Clear();
    }

    private static T CreateView<T>(string name, Transform parent) where T : Component
    {
        GameObject prefab = Resources.Load<GameObject>("prefabs/" + name);
        if (prefab == null)
        {
            Debug.LogError("no view prefabs/" + name);
            return null;
        }
        GameObject go = StaticFuntion.CreatePrefab(prefab, parent);
        go.name = name;
        go.transform.SetAsLastSibling();
        return go.GetOrAdd<T>();
    }
}
