/*
 * Shows one photo slot from an album. SetDate picks an image by index from the album data,
 * activates the slot and calls UploadTexture. UploadTexture uses the image's stored texture or
 * downloads one through PhotoAlbumManager, then hands it to TextureUpload for display. If the slot
 * has a "Text" child it uses the large 565x1006 layout, otherwise the small 114x114 one. isDelete
 * and Delete let an owner remove slots whose image id no longer matches.
 */
using UnityEngine;
using UnityEngine.UI;

public class PersionalInfoItem : MonoBehaviour
{

    private PhotoAlbumManager.JSONTexture jsonTexture;
    public PhotoAlbumManager.Img Img;
    public int key;
    private Transform mask;
    private Transform RawImg;
    private Transform text;
    private RawImage rawimage;
    private Transform Img_waikuang;

    private void Awake()
    {
        mask = transform.Find("mask");
        RawImg = transform.Find("RawImage");
        text = transform.Find("Text");
        Img_waikuang = transform.Find("Img_waikuang");
    }

    private void UploadTexture()
    {
        // Nothing is shown until SetDate has supplied album data.
        if (jsonTexture == null)
            return;


        // The RawImage is fetched here rather than in Awake, so it is set before either the direct
        // or the download path reaches TextureUpload.
        rawimage = RawImg.GetComponent<RawImage>();


        if (Img.texture != null)
        {
            TextureUpload(Img.texture);
        }
        else
        {
            PhotoAlbumManager.DownloadTexture(jsonTexture, Img, (_texture) =>
            {
                TextureUpload(_texture);
            });
        }
    }

    public void SetDate(PhotoAlbumManager.JSONTexture _jsonTexture,int _Count)
    {
        jsonTexture = _jsonTexture;
        // _Count indexes imgs directly, so an out-of-range value throws.
        Img = jsonTexture.imgs[_Count];
        gameObject.SetActive(true);
        UploadTexture();
        
    }

    void TextureUpload(Texture _texture)
    {
        mask.SetActive(false);
        // The scale is reset on every call because the small placeholder path shrinks it to 0.6.
        rawimage.rectTransform.localScale = Vector3.one;



        // A null texture shows the placeholder from Resources at native size, with the frame
        // turned on.
        if (_texture == null)
        {
            rawimage.texture = Resources.Load<Texture2D>("sprite/tulie");
            rawimage.SetNativeSize();
            Img_waikuang.SetActive(true);

            // transform.Find returns null when the child is missing, so this check separates the
            // large layout from the small one.
            if (text != null)
            {
                text.SetActive(true);
                rawimage.rectTransform.anchoredPosition = new Vector3(0, 100, 0);
            }
            else
            {
                rawimage.rectTransform.localScale = new Vector3(0.6f, 0.6f, 1f);
            }

            RawImg.transform.SetActive(true);
            return;
        }





        if (text != null)
        {
            // Adaptation fits the texture into the given box before it is assigned.
            PhotoAlbumManager.Adaptation(rawimage, _texture, 565, 1006);
        }
        else
        {
            PhotoAlbumManager.Adaptation(rawimage, _texture, 114, 114);
        }
        rawimage.texture = _texture;
        RawImg.transform.SetActive(true);
    }

    public bool isDelete(PhotoAlbumManager.Img _Img)
    {
        // Returns false only for the same id, which means this slot's image is still present.
        if (Img.id == _Img.id)
            return false;
        return true;
    }

    public void Delete()
    {
        // Detaching first removes the slot from its parent at once, because Destroy only takes
        // effect at the end of the frame.
        transform.SetParent(null);
        Destroy(gameObject);
    }
}
