using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene. The engine drops every object not kept by DontDestroyOnLoad; the start scene's
/// own objects (the canvas and the boot object with GameManager) are made again here once it has
/// loaded, so the boot runs anew.
/// </summary>
public static class StreamingSceneManager
{
    public static void LoadingScene(string sceneName)
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene(sceneName);
    }

    private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        if (scene.name == "start")
        {
            new GameObject("Canvas").AddComponent<Canvas>();
            new GameObject("GameManager").AddComponent<GameManager>();
        }
        LoadingIndicator.Hide(true);
    }
}
