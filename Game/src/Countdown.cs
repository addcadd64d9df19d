using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A count of whole seconds on its parent's object, so it ends with the parent: at each second
/// within the span it calls back with the seconds left (the last call with 1), then it ends.
/// </summary>
public class Countdown : MonoBehaviour
{
    public static Countdown RunSecondsCounter(int seconds, Transform parent, Action<int> onSecond)
    {
        Countdown countdown = parent.gameObject.AddComponent<Countdown>();
        countdown.StartCoroutine(countdown.Count(seconds, onSecond));
        return countdown;
    }

    private IEnumerator Count(int seconds, Action<int> onSecond)
    {
        for (int left = seconds - 1; left > 0; left--)
        {
            yield return new WaitForSeconds(1f);
            onSecond(left);
        }
        Destroy(this);
    }
}
