// The tests' host: a fresh world, persistent folder and in-process server stand-in per test; boots the game as start/ does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameFixture : IDisposable
{
    static readonly string resUrl = GameConfig.PlatformResURL;
    public readonly string DataPath = NewDir();
    GameServer.Server server;
    string dataFile = GameServer.Server.DefaultDataFile;
    public GameServer.Server Server => server;
    readonly List<string> serverLog = new List<string>();
    public string[] ServerLog() { lock (serverLog) return serverLog.ToArray(); }

    // Frames run on the test's thread and block it; on a small machine the pool's few threads would leave
    // the WWW reads waiting.
    static GameFixture() { System.Threading.ThreadPool.SetMinThreads(16, 16); }
    public GameFixture()
    {
        GameConfig.PlatformResURL = resUrl;
        Reset();
    }

    public static string NewDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // The server stand-in's data for this test: a copy of data.json in the test's folder, changed by edit (before Start).
    public void EditData(Action<JsonNode> edit)
    {
        JsonNode data = JsonNode.Parse(File.ReadAllText(GameServer.Server.DefaultDataFile));
        edit(data);
        dataFile = Path.Combine(DataPath, "server.json");
        File.WriteAllText(dataFile, data.ToJsonString());
    }

    // Empties the world, keeping this test's persistent folder (a restart of the game: the process's
    // singletons, the platform and the player's data, go too).
    public void Reset()
    {
        foreach (var (type, field) in new[] { (typeof(PlatformManager), "current"), (typeof(DataPool), "instance") })
            type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        foreach (FieldInfo list in typeof(ChatMode).GetFields(BindingFlags.Public | BindingFlags.Static))
            (list.GetValue(null) as System.Collections.IList)?.Clear();
        GameBackend.Close();
        ((System.Collections.IDictionary)typeof(RankinglistUI).GetField("allRankingDic", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        UpdateAssetBundleUI.loginFinish = null;
        Application.persistentDataPath = DataPath;
        Host.Reset();
    }

    // The boot's start; the server stand-in starts with the first (only games that start talk to it).
    public void Start()
    {
        if (server == null)
        {
            server = new GameServer.Server(dataFile);
            server.Log = line => { lock (serverLog) serverLog.Add(line); };
            server.Start(0);
            GameConfig.ServerPort = server.Port;
        }
        new GameObject("Canvas").AddComponent<Canvas>();
        new GameObject("GameManager").AddComponent<GameManager>();
    }

    public static bool ConfigsLoaded => GameManager.Instance != null && GameManager.Instance.ConfigManager.Assets != null;

    // Start, confirm the download that a fresh folder asks for, and run until the configs are loaded.
    public ConfigManager Boot()
    {
        Start();
        Assert.True(RunUntil(() => Find("Canvas/MessageBox/Btn_OK") != null));
        Assert.True(Click("Canvas/MessageBox/Btn_OK"));
        Assert.True(RunUntil(() => ConfigsLoaded));
        return GameManager.Instance.ConfigManager;
    }

    // Boot, then run until the hall shows and has started.
    public void Login()
    {
        Boot();
        Assert.True(RunUntil(() => Find("Canvas/MainUI") != null));
        Host.Frame();
    }

    public bool RunUntil(Func<bool> done, float seconds = 10) => Host.RunUntil(done, seconds);
    public GameObject Find(string path) => Host.Find(path);
    public bool Click(string path) => Host.Click(path);
    // A click that must land, then the two frames after which a popup that it opens has started.
    public void Tap(string path)
    {
        Assert.True(Click(path));
        Host.Frames(2);
    }
    public string Text(string path) => Find(path)?.GetComponent<Text>()?.text;
    public string Cached(string relativePath) => Path.Combine(DataPath, "WebAssets", relativePath);

    public void Dispose()
    {
        Reset();
        if (server != null)
        {
            server.Stop();
        }
        GameConfig.PlatformResURL = resUrl;
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
