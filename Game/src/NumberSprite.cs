using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A number drawn as digit images ("num0".."num9" of the common atlas), one child per digit.
/// </summary>
public class NumberSprite : MonoBehaviour
{
    private int number;

    public int Number
    {
        get { return number; }
        set
        {
            number = value;
            transform.DestroyChildren();
            foreach (char digit in value.ToString())
            {
                GameObject go = new GameObject(digit.ToString());
                go.transform.SetParent(transform, false);
                AtlasCollection.LoadSprite("atlas/common", "num" + digit, go.AddComponent<Image>());
            }
        }
    }
}
