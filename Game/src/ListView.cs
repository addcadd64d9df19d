using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A list of copies of its template (its first child, kept inactive), one per entry, each handed
/// with its entry to the update callback.
/// </summary>
public class ListView : MonoBehaviour
{
    private GameObject template;

    public void InitListView(IList list, Action<GameObject, object> onUpdate)
    {
        if (template == null)
        {
            template = transform.GetChild(0).gameObject;
            template.SetActive(false);
        }
        transform.DestroyCopies(template);
        for (int i = 0; i < list.Count; i++)
        {
            GameObject item = StaticFuntion.CreatePrefab(template, transform);
            item.name = template.name + i;
            item.SetActive(true);
            onUpdate(item, list[i]);
        }
    }
}
