using System.Collections;
using UnityEngine;

/// <summary>
/// The waiting overlay while a request is out, through LoadingUIManager.
/// </summary>
public static class LoadingIndicator
{
    // Each Show or Hide starts a new turn, which cancels the delay or time-out of an older Show.
    private static int turn;

    public static void Show()
    {
        turn++;
        LoadingUIManager.showLoading();
    }

    /// <summary>
    /// Shows after delay seconds, and when timeout is above 0 hides as failed after that many
    /// more seconds unless shown or hidden again meanwhile.
    /// </summary>
    public static void Show(int delay, int timeout)
    {
        turn++;
        GameManager.Instance.StartCoroutine(Run(turn, delay, timeout));
    }

    public static void Hide(bool success)
    {
        turn++;
        LoadingUIManager.closeLoading(success);
    }

    private static IEnumerator Run(int myTurn, int delay, int timeout)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        if (myTurn != turn)
        {
            yield break;
        }
        LoadingUIManager.showLoading();
        if (timeout > 0)
        {
            yield return new WaitForSeconds(timeout);
            if (myTurn == turn)
            {
                Hide(false);
            }
        }
    }
}
