// Stand-in for the voice SDK's playback: a voice message plays for its length in game time, then the SDK answers.
using System;
using System.Collections;
using UnityEngine;

public class VoicePlayer : MonoBehaviour
{
    private static VoicePlayer current;

    /// <summary>
    /// Plays the voice message (the SDK's id of it) for seconds, then answers played(true). A new
    /// playback ends the one playing, whose answer does not come.
    /// </summary>
    public static void Play(string voiceId, float seconds, Action<bool> played)
    {
        Stop();
        current = new GameObject("VoicePlayer " + voiceId).AddComponent<VoicePlayer>();
        current.StartCoroutine(Playing(seconds, played));
    }

    /// <summary>Ends the playback, if any, and frees the player.</summary>
    public static void Stop()
    {
        if (current)
        {
            Destroy(current.gameObject);
        }
    }

    private static IEnumerator Playing(float seconds, Action<bool> played)
    {
        yield return new WaitForSeconds(seconds);
        played(true);
    }
}
