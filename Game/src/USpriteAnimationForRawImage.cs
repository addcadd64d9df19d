/*
 * Swaps the RawImage's texture on every Update while playing. The frame is chosen from elapsed
 * time, so the speed follows framesPerSecond rather than the frame rate. Play restarts from the
 * first frame, while Pause keeps the elapsed time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Frame animation: cycles the RawImage's texture through frames while playing.
/// </summary>
public class USpriteAnimationForRawImage : MonoBehaviour
{
    public List<Texture> frames = new List<Texture>();
    public float framesPerSecond = 10f;

    private bool playing;
    private float time;

    public void Play()
    {
        playing = true;
        time = 0f;
    }

    public void Pause()
    {
        playing = false;
    }

    void Update()
    {
        if (!playing || frames.Count == 0)
        {
            return;
        }
        time += Time.deltaTime;
        // At 10 fps with 4 frames, time 0.25 gives 2. Time 0.45 gives 4 % 4 = 0, which wraps to
        // the first frame. At 0 fps the animation stays on frame 0.
        int index = (int)(time * framesPerSecond) % frames.Count;
        GetComponent<RawImage>().texture = frames[index];
    }
}
