using UnityEngine;

/// <summary>
/// A row of a UIMultiScroller, handed with its index to the scroller's update callback.
/// </summary>
public class UIMultiScrollIndex : MonoBehaviour
{
}
