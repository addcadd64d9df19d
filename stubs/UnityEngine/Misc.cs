// Stand-in for Unity's runtime services: Application, PlayerPrefs, Time, Input, Screen, Debug, audio, Canvas, enums.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8 }
    public enum LogType { Error, Warning = 2, Log, Exception }
    public enum TextureWrapMode { Clamp = 1 }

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
        // The game runs as on a phone: an iPhone.
        public static RuntimePlatform platform { get; } = RuntimePlatform.IPhonePlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit()
        {
            foreach (var b in World.behaviours.ToArray()) World.Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            Host.QuitRequested = true;
        }
    }

    // Kept in PlayerPrefs.json under persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> data;
        static string loadedFrom;
        static readonly object gate = new object();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string[]> Entries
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
        static void Set(string key, string type, string value) { lock (gate) { Entries[key] = new[] { type, value }; Save(); } }
        static string Get(string key, string type) { lock (gate) return Entries.TryGetValue(key, out var v) && v[0] == type ? v[1] : null; }
        public static void SetString(string key, string value) => Set(key, "s", value ?? "");
        public static string GetString(string key, string defaultValue = "") => Get(key, "s") ?? defaultValue;
        public static void Save() { lock (gate) File.WriteAllText(FilePath, JsonSerializer.Serialize(Entries)); }
    }

    public static class Time
    {
        internal const float FrameLength = 1f / 30f;
        internal static double now, unscaled;
        static readonly Stopwatch clock = Stopwatch.StartNew();
        /// <summary>
        /// This is always one thirtieth of a second, unlike Unity, where deltaTime is the measured
        /// length of the last frame scaled by timeScale. Game time here therefore advances by
        /// frames, not by the wall clock; only realtimeSinceStartup reads the real clock.
        /// </summary>
        public static float deltaTime => FrameLength;
        public static float unscaledDeltaTime => FrameLength;
        public static float time => (float)now;
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static int frameCount { get; private set; }
        internal static void Advance()
        {
            frameCount++;
            now += deltaTime;
            unscaled += FrameLength;
        }
        internal static void Reset() { now = unscaled = 0; frameCount = 0; }
    }

    // The host's clicks are the only input: button 0 goes down and up in the frame after a click.
    public static class Input
    {
        static bool pending, pressed;
        public static bool GetMouseButtonUp(int button) => button == 0 && pressed;
        internal static void Click() => pending = true;
        internal static void BeginFrame() { pressed = pending; pending = false; }
        internal static void EndFrame() => pressed = false;
        internal static void Reset() { pending = pressed = false; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 750 by 1334 pixels, unlike Unity, which reports the current
        /// screen or window size.
        /// </summary>
        public static int width => 750;
        public static int height => 1334;
    }

    public static class Debug
    {
        static void Write(LogType type, object message, string stack = "")
        {
            string s = message?.ToString() ?? "Null";
            Console.Error.WriteLine(type == LogType.Log ? s : type == LogType.Exception ? $"{type}: {s}\n{stack}" : $"{type}: {s}");
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, $"{exception.GetType().Name}: {exception.Message}", exception.StackTrace ?? "");
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    // Plays nothing; keeps the state the callers read back.
    public class AudioSource : Behaviour
    {
        double startedAt;
        bool playing;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying => playing && (loop || (clip != null && Time.now - startedAt < clip.length));
        public void Play() { playing = clip != null; startedAt = Time.now; }
        public void Stop() => playing = false;
    }

    public class Canvas : Behaviour
    {
        // A root canvas covers the screen, as an overlay canvas does: its world space is screen pixels.
        internal override void OnAdded()
        {
            if (transform.parentT != null) return;
            transform.size = new Vector2(Screen.width, Screen.height);
            transform.anchored = new Vector2(Screen.width / 2f, Screen.height / 2f);
        }
    }
}
