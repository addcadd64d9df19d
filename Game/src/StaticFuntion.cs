using UnityEngine;

/// <summary>
/// Copies of template objects placed under a parent.
/// </summary>
public static class StaticFuntion
{
    public static GameObject CreatePrefab(GameObject prefab, Transform parent)
    {
        GameObject go = Object.Instantiate(prefab);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// As CreatePrefab, then at the parent's origin with unit scale.
    /// </summary>
    public static GameObject CreatePrefabSetZero(GameObject prefab, Transform parent)
    {
        GameObject go = CreatePrefab(prefab, parent);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }
}
