using PriteNor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The sprites of a screen's atlas (a bundle of images, loaded once asked for), by name.
/// </summary>
public class AtlasCollection : MonoBehaviour
{
    public string atlasPath = "atlas/common";

    public void ChangeSprite(Image image, string spriteName)
    {
        LoadSprite(atlasPath, spriteName, image);
    }

    /// <summary>
    /// Sets the image's sprite once the bundle is loaded; an image destroyed meanwhile is left alone.
    /// </summary>
    public static void LoadSprite(string bundlePath, string spriteName, Image image)
    {
        AssetBundleManager.Instance.LoadBundle(bundlePath, (bundle) =>
        {
            if (bundle.IsLoaded && image)
            {
                image.sprite = bundle.assetBundle.LoadAsset<Sprite>(spriteName);
            }
        }, null);
    }
}
