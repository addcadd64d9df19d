using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Settings read from Resources "settings" (Assets/Resources/settings.json). Tests may set the
/// fields afterwards, e.g. the server port.
/// </summary>
public static class GameConfig
{
    public class LoginServerInfo
    {
        public string outNetRecharge;
    }

    public static string ServerHost;
    public static int ServerPort;
    /// <summary>URL of the asset server's root, ending in '/'.</summary>
    public static string PlatformResURL;
    public static string ConfigVersion;
    /// <summary>The build's channel, a PlatformNameEnum name (PlatformManager.PlatformName).</summary>
    public static string Platform;
    public static List<string> forceDownloadPathes = new List<string>();
    public static LoginServerInfo loginServerInfo = new LoginServerInfo();

    static GameConfig()
    {
        JSONNode settings = JSON.Parse(Resources.Load<TextAsset>("settings").text);
        ServerHost = settings["serverHost"].Value;
        ServerPort = settings["serverPort"].AsInt;
        ConfigVersion = settings["configVersion"].Value;
        Platform = settings["platform"].Value;
        foreach (JSONNode path in settings["forceDownloadPathes"].AsArray)
        {
            forceDownloadPathes.Add(path.Value);
        }
        loginServerInfo.outNetRecharge = settings["loginServerInfo"]["outNetRecharge"].Value;

        // A relative setting names a folder beside Assets' Resources, served as a file URL.
        string url = settings["platformResURL"].Value;
        if (!url.Contains("://"))
        {
            url = new System.Uri(Path.GetFullPath(Path.Combine(Application.dataPath, url))).AbsoluteUri;
        }
        PlatformResURL = url.EndsWith("/") ? url : url + "/";
    }
}
