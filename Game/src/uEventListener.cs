using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Click listener on any UI object; parameter carries the caller's data to the handler.
/// </summary>
public class uEventListener : MonoBehaviour, IPointerClickHandler
{
    public event Action<PointerEventData> PointerClicked;

    public object parameter;

    /// <summary>
    /// Drops every click handler, so a reused item does not stack them.
    /// </summary>
    public uEventListener Reset()
    {
        PointerClicked = null;
        return this;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (PointerClicked != null)
        {
            PointerClicked(eventData);
        }
    }
}
