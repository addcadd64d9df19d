using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriteNor
{
    /// <summary>
    /// Bundles that stay loaded once asked for (font, atlases), by relative path.
    /// </summary>
    public class AssetBundleManager
    {
        public class Bundle
        {
            public string path;
            public AssetBundle assetBundle;
            public bool IsLoaded { get { return assetBundle != null; } }
        }

        private static AssetBundleManager instance;
        public static AssetBundleManager Instance
        {
            get { return instance ?? (instance = new AssetBundleManager()); }
        }

        private readonly Dictionary<string, Bundle> bundles = new Dictionary<string, Bundle>();

        /// <summary>
        /// onLoaded gets the bundle once its request ends, IsLoaded telling whether it succeeded;
        /// at once when it is already loaded. A failed bundle is requested again next time.
        /// </summary>
        public void LoadBundle(string path, Action<Bundle> onLoaded, Action<float> onProgress)
        {
            Bundle bundle;
            if (bundles.TryGetValue(path, out bundle))
            {
                onLoaded?.Invoke(bundle);
                return;
            }
            WebAssetManager.RequestWebAsset(path, typeof(AssetBundle), (ok, asset) =>
            {
                bundle = new Bundle { path = path, assetBundle = ok ? (AssetBundle)asset.Asset : null };
                if (ok)
                {
                    bundles[path] = bundle;
                }
                onLoaded?.Invoke(bundle);
            }, onProgress);
        }
    }
}
