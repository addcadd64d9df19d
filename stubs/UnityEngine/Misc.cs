// Stand-in for Unity's runtime services: Application, PlayerPrefs, Time, Input, Screen, Debug, audio, Canvas, CanvasGroup, enums.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        static string persistent;
        public static string dataPath => Host.AssetsPath;
        // Settable by the host (tests use a fresh folder each); created on first use.
        public static string persistentDataPath
        {
            get { var p = persistent ?? Path.Combine(Path.GetTempPath(), "persistent"); Directory.CreateDirectory(p); return p; }
            set => persistent = value;
        }
        // The game runs as on a phone: iPhone unless the host says otherwise.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.IPhonePlayer;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string msg, string stack, LogType type) => logMessageReceived?.Invoke(msg, stack, type);
        public static void Quit()
        {
            foreach (var b in World.behaviours.ToArray()) World.Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            Host.QuitRequested = true;
        }
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    // Kept in PlayerPrefs.json under persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> data;
        static string loadedFrom;
        static readonly object gate = new object();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string[]> D
        {
            get
            {
                if (data != null && loadedFrom == Application.persistentDataPath) return data;
                loadedFrom = Application.persistentDataPath;
                data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : new Dictionary<string, string[]>();
                return data;
            }
        }
        internal static void Reload() { lock (gate) data = null; }
        static void Set(string key, string type, string value) { lock (gate) { D[key] = new[] { type, value }; Save(); } }
        static string Get(string key, string type) { lock (gate) return D.TryGetValue(key, out var v) && v[0] == type ? v[1] : null; }
        public static void SetInt(string key, int value) => Set(key, "i", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s", value ?? "");
        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, "i"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0f) { var v = Get(key, "f"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") => Get(key, "s") ?? defaultValue;
        public static bool HasKey(string key) { lock (gate) return D.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) { D.Remove(key); Save(); } }
        public static void DeleteAll() { lock (gate) { D.Clear(); Save(); } }
        public static void Save() { lock (gate) File.WriteAllText(FilePath, JsonSerializer.Serialize(D)); }
    }

    public static class Time
    {
        internal const float FrameLength = 1f / 30f;
        internal static double now, unscaled;
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float deltaTime { get; private set; } = FrameLength;
        public static float unscaledDeltaTime { get; private set; } = FrameLength;
        public static float time => (float)now;
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        internal static void Advance()
        {
            frameCount++;
            deltaTime = FrameLength * timeScale;
            now += deltaTime;
            unscaled += FrameLength;
        }
        internal static void Reset() { now = unscaled = 0; frameCount = 0; timeScale = 1f; deltaTime = FrameLength; }
    }

    // The host's clicks are the only input: button 0 goes down and up in the frame after a click.
    public static class Input
    {
        static bool pending, pressed;
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonUp(int button) => button == 0 && pressed;
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
        public static bool GetMouseButton(int button) => button == 0 && pressed;
        internal static void Click(Vector2 p) { mousePosition = p; pending = true; }
        internal static void BeginFrame() { pressed = pending; pending = false; }
        internal static void EndFrame() => pressed = false;
        internal static void Reset() { pending = pressed = false; mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        public static int width => 750;
        public static int height => 1334;
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        static void Write(LogType type, object message, string stack = "")
        {
            string s = message?.ToString() ?? "Null";
            Console.Error.WriteLine(type == LogType.Log ? s : type == LogType.Exception ? $"{type}: {s}\n{stack}" : $"{type}: {s}");
            Application.RaiseLog(s, stack, type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, $"{exception.GetType().Name}: {exception.Message}", exception.StackTrace ?? "");
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition, object message = null) { if (!condition) Write(LogType.Assert, message ?? "Assertion failed"); }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    // Plays nothing; keeps the state the callers read back.
    public class AudioSource : Behaviour
    {
        double startedAt;
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => playing && (loop || (clip != null && Time.now - startedAt < clip.length));
        public void Play() { playing = clip != null; startedAt = Time.now; }
        public void Stop() => playing = false;
        public void Pause() => playing = false;
        public void UnPause() => playing = clip != null;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        // A root canvas covers the screen, as an overlay canvas does: its world space is screen pixels.
        internal override void OnAdded()
        {
            if (transform.parentT != null) return;
            transform.size = new Vector2(Screen.width, Screen.height);
            transform.anchored = new Vector2(Screen.width / 2f, Screen.height / 2f);
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
