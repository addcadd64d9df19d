using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shorthands on Transform and GameObject used throughout the screens.
/// </summary>
public static class UnityExtensions
{
    public static Transform SetActive(this Transform transform, bool active)
    {
        transform.gameObject.SetActive(active);
        return transform;
    }

    public static void SetText(this Transform transform, string text)
    {
        transform.GetComponent<Text>().text = text;
    }

    public static string GetText(this Transform transform)
    {
        return transform.GetComponent<Text>().text;
    }

    public static T GetOrAdd<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        return component != null ? component : go.AddComponent<T>();
    }

    public static T GetOrAdd<T>(this Component self) where T : Component
    {
        return self.gameObject.GetOrAdd<T>();
    }

    /// <summary>
    /// A copy of prefab under parent, keeping the prefab's active state.
    /// </summary>
    public static Transform AddChild(this Transform parent, GameObject prefab)
    {
        return StaticFuntion.CreatePrefab(prefab, parent).transform;
    }

    /// <summary>
    /// Children go at the end of the frame, as Object.Destroy does.
    /// </summary>
    public static void DestroyChildren(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// The copies of a template under parent (every child but the template) go out of sight now and
    /// are destroyed at the end of the frame.
    /// </summary>
    public static void DestroyCopies(this Transform parent, GameObject template)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            GameObject child = parent.GetChild(i).gameObject;
            if (child != template)
            {
                child.SetActive(false);
                Object.Destroy(child);
            }
        }
    }

    /// <summary>
    /// Greys out (or restores) every image and text under the object.
    /// </summary>
    public static void SetGray(this Transform transform, bool gray)
    {
        foreach (Graphic graphic in transform.GetComponentsInChildren<Graphic>(true))
        {
            graphic.color = gray ? Color.gray : Color.white;
        }
    }
}
