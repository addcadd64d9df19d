using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Frame animation on the Image: from ResetToBeginning it shows its frames once, then raises onFinished.
/// </summary>
public class USpriteAnimation : MonoBehaviour
{
    public List<Sprite> frames = new List<Sprite>();
    public float framesPerSecond = 10f;
    public UnityEvent onFinished = new UnityEvent();

    private bool playing;
    private float time;

    public void ResetToBeginning()
    {
        playing = true;
        time = 0f;
    }

    void Update()
    {
        if (!playing)
        {
            return;
        }
        int index = (int)(time * framesPerSecond);
        time += Time.deltaTime;
        if (index >= frames.Count)
        {
            playing = false;
            onFinished.Invoke();
            return;
        }
        GetComponent<Image>().sprite = frames[index];
    }
}
