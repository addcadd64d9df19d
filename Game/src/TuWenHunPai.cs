using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Chat text mixed with images: the text in pieces, each "::NN" token shown as a copy of image NN
/// of ImageCacheUI.chatImageList (a number that has none stays text). A tap on an image raises
/// ChatUIBase.ImageButtonEvent with the message's ChatImageClickInfo.
/// </summary>
public class TuWenHunPai : MonoBehaviour
{
    public void InputText(string text, ChatImageClickInfo clickInfo)
    {
        transform.DestroyChildren();
        ImageCacheUI.GetInstance(cache =>
        {
            string piece = string.Empty;
            foreach (string part in Regex.Split(text, "(::[0-9]{2})"))
            {
                Transform image;
                if (part.StartsWith("::") && cache.chatImageList.TryGetValue(int.Parse(part.Substring(2)), out image))
                {
                    AddText(piece);
                    piece = string.Empty;
                    Transform copy = transform.AddChild(image.gameObject);
                    copy.name = image.name;
                    uEventListener listener = copy.GetOrAdd<uEventListener>();
                    listener.parameter = clickInfo;
                    listener.PointerClicked += OnImageClick;
                }
                else
                {
                    piece += part;
                }
            }
            AddText(piece);
        });
    }

    private void AddText(string piece)
    {
        if (piece.Length > 0)
        {
            GameObject go = new GameObject("Text");
            go.transform.SetParent(transform, false);
            go.AddComponent<Text>().text = piece;
        }
    }

    private void OnImageClick(PointerEventData data)
    {
        if (ChatUIBase.ImageButtonEvent != null)
        {
            ChatUIBase.ImageButtonEvent((ChatImageClickInfo)data.pointerPress.GetComponent<uEventListener>().parameter);
        }
    }
}
