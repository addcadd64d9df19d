using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BootTests : IDisposable
{
    readonly GameFixture game = new GameFixture();
    public void Dispose() => game.Dispose();

    static readonly string webAssets = Path.Combine(Host.AssetsPath, "WebAssets");
    static readonly string[] forced = { "font", "atlas/background1", "atlas/common" };

    // The first start asks, downloads and caches the forced files; the second asks nothing and fetches nothing.
    [Fact]
    public void FirstStartDownloadsAndCachesSecondFetchesNothing()
    {
        game.Boot();
        foreach (string f in forced.Append("config/1"))
            Assert.Equal(File.ReadAllBytes(Path.Combine(webAssets, f)), File.ReadAllBytes(game.Cached(f)));
        DateTime old = new DateTime(2001, 1, 1);
        foreach (string f in forced.Append("config/1"))
            File.SetLastWriteTime(game.Cached(f), old);

        game.Reset();
        game.Start();
        bool asked = false;
        Assert.True(game.RunUntil(() => (asked |= game.Find("Canvas/MessageBox") != null) || GameFixture.ConfigsLoaded));
        Assert.False(asked);
        foreach (string f in forced.Append("config/1"))
            Assert.Equal(old, File.GetLastWriteTime(game.Cached(f)));
    }

    // A forced file that fails to download is neither cached nor counted in the progress; the boot goes on.
    [Fact]
    public void FailedFileIsNeitherCachedNorCounted()
    {
        string res = GameFixture.NewDir();
        try
        {
            foreach (string file in Directory.GetFiles(webAssets, "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(res, Path.GetRelativePath(webAssets, file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            // Sizes of 1, 0.25 and 0.5 MB (bundles padded with a text section), so that the labels show them.
            int[] sizes = { 1 << 20, 1 << 18, 1 << 19 };
            string table = File.ReadAllText(Path.Combine(res, "assettable.txt"));
            for (int i = 0; i < forced.Length; i++)
            {
                string path = Path.Combine(res, forced[i]);
                byte[] head = Encoding.UTF8.GetBytes(File.ReadAllText(path).TrimEnd('\n') + "\n@@text pad\n");
                byte[] bytes = head.Concat(Enumerable.Repeat((byte)'x', sizes[i] - head.Length)).ToArray();
                File.WriteAllBytes(path, bytes);
                string line = table.Split('\n').First(l => l.StartsWith(forced[i] + " "));
                table = table.Replace(line, $"{forced[i]} {bytes.Length} {Convert.ToHexStringLower(MD5.HashData(bytes))}");
            }
            File.WriteAllText(Path.Combine(res, "assettable.txt"), table);
            File.Delete(Path.Combine(res, "atlas/background1"));
            GameConfig.PlatformResURL = new Uri(res + "/").AbsoluteUri;

            game.Start();
            Assert.True(game.RunUntil(() => game.Find("Canvas/MessageBox/Btn_OK") != null));
            Assert.Equal("需要更新资源大小1.750MB，点击确定开始下载", game.Text("Canvas/MessageBox/Lbl_Content"));
            game.Click("Canvas/MessageBox/Btn_OK");
            Assert.True(game.RunUntil(() => game.Find("Canvas/UpdateAssetBundleUI/Comp_down/Comp_load") != null));

            Assert.True(File.Exists(game.Cached("font")));
            Assert.True(File.Exists(game.Cached("atlas/common")));
            Assert.False(File.Exists(game.Cached("atlas/background1")));
            Transform ui = game.Find("Canvas/UpdateAssetBundleUI").transform;
            // The label moves only while a file is in flight, so its last figure depends on timing; counting the
            // failed file would take it past font + common (1.50).
            string progress = ui.Find("Comp_down/download/Lbl_downloadProgress").GetComponent<Text>().text;
            Assert.EndsWith("m/1.75m", progress);
            Assert.InRange(float.Parse(progress.Substring(0, progress.IndexOf('m')), System.Globalization.CultureInfo.InvariantCulture), 0.01f, 1.5f);
            Assert.True(game.RunUntil(() => GameFixture.ConfigsLoaded));
        }
        finally
        {
            Directory.Delete(res, true);
        }
    }

    // A failed request hides the overlay and alerts the given text, else the network-failure text; a child
    // spinner shown before leaves the full overlay its own prefab and place.
    [Fact]
    public void FailedLoadingAlertsGivenOrNetworkFailureText()
    {
        game.Boot();
        LoadingUIManager.ShowLoadingChild(game.Find("Canvas").transform);
        LoadingUIManager.showLoading();
        Assert.NotNull(game.Find("LoadingUI(Clone)"));
        LoadingUIManager.closeLoading(false, "背包已满");
        Host.Frame();
        Assert.Null(game.Find("LoadingUI(Clone)"));
        Assert.Equal("背包已满", game.Text("Canvas/MessageBox/Lbl_Content"));
        Assert.True(game.Click("Canvas/MessageBox/Btn_OK"));
        Host.Frame();
        Assert.Null(game.Find("Canvas/MessageBox"));

        LoadingUIManager.closeLoading(false);
        Host.Frame();
        Assert.Equal("网络请求失败，请检查网络后重试", game.Text("Canvas/MessageBox/Lbl_Content"));
        game.Click("Canvas/MessageBox/Btn_OK");
        Host.Frame();

        LoadingUIManager.closeLoading(true);
        Host.Frame();
        Assert.Null(game.Find("Canvas/MessageBox"));
    }
}
