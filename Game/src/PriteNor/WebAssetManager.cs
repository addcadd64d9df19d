using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

namespace PriteNor
{
    /// <summary>
    /// Files of the asset server by relative path: taken from the cache in persistentDataPath when
    /// it holds the table's version, else downloaded from GameConfig.PlatformResURL and cached.
    /// </summary>
    public static class WebAssetManager
    {
        public class WebAsset
        {
            public string relativePath;
            public UnityEngine.Object Asset;
        }

        private const string TABLE_NAME = "assettable.txt";

        private static AssetTable Table = new AssetTable(string.Empty);

        private static string CachePath(string relativePath)
        {
            return Path.Combine(Application.persistentDataPath, "WebAssets", relativePath);
        }

        /// <summary>
        /// Fetches the server's asset table; on failure the table stays empty.
        /// </summary>
        public static IEnumerator LoadAssetTable()
        {
            using (WWW www = new WWW(new Uri(GameConfig.PlatformResURL + TABLE_NAME).AbsoluteUri))
            {
                yield return www;
                if (www.error != null)
                {
                    Debug.LogError("asset table: " + www.error);
                    yield break;
                }
                Table = new AssetTable(www.text);
            }
        }

        /// <summary>
        /// The callback gets false and null when the file can't be had or isn't of that type
        /// (only AssetBundle is served as an asset).
        /// </summary>
        public static void RequestWebAsset(string url, Type type, Action<bool, WebAsset> callback, Action<float> onProgress = null)
        {
            GameManager.Instance.StartCoroutine(Request(url, type, callback, onProgress));
        }

        private static IEnumerator Request(string relativePath, Type type, Action<bool, WebAsset> callback, Action<float> onProgress)
        {
            AssetTable.Entry entry = Table.Get(relativePath);
            bool cached = entry != null && IsCached(entry);
            string url = cached ? new Uri(CachePath(relativePath)).AbsoluteUri : new Uri(GameConfig.PlatformResURL + relativePath).AbsoluteUri;
            using (WWW www = new WWW(url))
            {
                while (!www.isDone)
                {
                    if (onProgress != null)
                    {
                        onProgress(www.progress);
                    }
                    yield return null;
                }
                UnityEngine.Object asset = null;
                if (www.error == null && type == typeof(AssetBundle))
                {
                    asset = www.assetBundle;
                }
                if (asset == null)
                {
                    Debug.LogError("web asset " + relativePath + ": " + (www.error ?? "not a " + type.Name));
                    callback(false, null);
                    yield break;
                }
                if (!cached && entry != null)
                {
                    CacheToFile(relativePath, www.bytes);
                }
                callback(true, new WebAsset { relativePath = relativePath, Asset = asset });
            }
        }

        /// <summary>
        /// The table's files at path (a file or a folder) that the cache lacks or holds in another
        /// version.
        /// </summary>
        public static List<AssetTable.Entry> GetAllAssetNeedDownloadAtPath(string path)
        {
            return Table.GetAtPath(path).FindAll(e => !IsCached(e));
        }

        private static bool IsCached(AssetTable.Entry entry)
        {
            string file = CachePath(entry.relativePath);
            if (!File.Exists(file) || new FileInfo(file).Length != entry.bytes)
            {
                return false;
            }
            return Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(file))) == entry.hash;
        }

        public static void CacheToFile(string relativePath, byte[] bytes)
        {
            string file = CachePath(relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, bytes);
        }
    }
}
