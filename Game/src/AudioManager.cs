using UnityEngine;

/// <summary>
/// Background music: one looping source on an object kept across scene loads.
/// </summary>
public static class AudioManager
{
    private static AudioSource cycle;

    /// <summary>Loops Resources Music/NAME.</summary>
    public static AudioSource PlayCycle(string musicName)
    {
        return PlayCycle(Resources.Load<AudioClip>("Music/" + musicName));
    }

    /// <summary>Loops the clip (replacing what played); returns the source, not playing when the clip is missing.</summary>
    public static AudioSource PlayCycle(AudioClip clip)
    {
        if (!cycle)
        {
            GameObject go = new GameObject("AudioManager");
            Object.DontDestroyOnLoad(go);
            cycle = go.AddComponent<AudioSource>();
        }
        if (clip == null)
        {
            Debug.LogWarning("no music clip");
        }
        cycle.clip = clip;
        cycle.loop = true;
        cycle.Play();
        return cycle;
    }
}
