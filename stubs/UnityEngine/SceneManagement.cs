// Stand-in for UnityEngine.SceneManagement: loading a scene drops every root not kept by DontDestroyOnLoad.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "start" };
        static LoadSceneMode? pending;
        // Raised at the end of the frame that loaded the scene; the host rebuilds the scene's own objects here.
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Load(new Scene { name = sceneName }, mode);
        // The scene holds no objects of its own here, so loading it leaves the kept roots (at the end of the frame).
        static void Load(Scene scene, LoadSceneMode mode)
        {
            active = scene;
            pending = mode;
            if (mode == LoadSceneMode.Single)
                foreach (var r in World.roots.ToArray()) if (!r.go.keep) Object.Destroy(r.go);
        }
        internal static void EndOfFrame()
        {
            if (pending is LoadSceneMode mode) { pending = null; sceneLoaded?.Invoke(active, mode); }
        }
    }
}
