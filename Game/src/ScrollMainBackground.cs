/*
 * Drives a parallax background for a horizontal ScrollRect. Each scroll change raises the frame
 * rate to 60 and turns on per-frame updates. Update then copies the grid position onto four layers
 * with different factors and hides an edge arrow when the grid reaches that edge. The arrow state
 * lives in StaticVarManager, so it is shared outside this component. Updates stop 0.2 s after the
 * last change and the frame rate drops back to 30, as it also does on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class ScrollMainBackground : MonoBehaviour
{
    private ScrollRect scrollRect;

    private RectTransform grid;

    private RectTransform Comp_fourTier;
    private RectTransform Comp_firstTier;
    private RectTransform Comp_secondTier;
    private RectTransform Comp_threeTier;

    /// <summary>
    /// Set by OnValueChanged and cleared by Update, so layers move only while scrolling is recent.
    /// </summary>
    private bool isUpdate;
    private float delayCloseTime = 0;
    private float marginDistance;
    private float arrowsMoveTime = 0.7f;

    Image Img_arrowsRight;
    Image Img_arrowsLeft;

    private void Awake()
    {
        scrollRect = gameObject.GetComponent<ScrollRect>();
        // The listener is added in Awake, so scroll changes are caught from the first frame.
        scrollRect.onValueChanged.AddListener(OnValueChanged);
        grid = transform.Find("grid").GetComponent<RectTransform>();

        Comp_fourTier = transform.Find("Comp_root/Comp_fourTier").GetComponent<RectTransform>();
        Comp_firstTier = transform.Find("Comp_root/Comp_firstTier").GetComponent<RectTransform>();
        Comp_secondTier = transform.Find("Comp_root/Comp_secondTier").GetComponent<RectTransform>();
        Comp_threeTier = transform.Find("Comp_root/Comp_threeTier").GetComponent<RectTransform>();

        Img_arrowsRight = transform.Find("Img_arrowsRight").GetComponent<Image>();
        Img_arrowsLeft = transform.Find("Img_arrowsLeft").GetComponent<Image>();
    }

    private void OnDisable()
    {
        if(Application.targetFrameRate != 30)
        {
            Application.targetFrameRate = 30;
        }
    }

    // Start is called before the first frame update
    void Start()
    {

        // This is the horizontal scroll range on each side of centre. For example, a grid width of
        // 1150 gives (1150 - 750) * 0.5 = 200.
        marginDistance = (grid.rect.width - 750) * 0.5f;


        // Aligns the layers once at start, since Update does nothing until the first scroll
        // change.
        SetAnchoredPosition();

        ArrowsMove();
    }

    private void SetAnchoredPosition()
    {
        Comp_fourTier.anchoredPosition = grid.anchoredPosition;
        Comp_secondTier.anchoredPosition = grid.anchoredPosition;
        // The first layer moves 1.1x the grid, the third 0.9x, and the second and fourth move with
        // it. For example, a grid x of -100 puts the first layer at -110 and the third at -90.
        Comp_firstTier.anchoredPosition = grid.anchoredPosition * 0.1f + grid.anchoredPosition;
        Comp_threeTier.anchoredPosition = grid.anchoredPosition - (grid.anchoredPosition * 0.1f);
    }

    private void CloseArrows()
    {
        // A positive x at the limit means the left edge is reached, so the left arrow hides; a
        // negative x hides the right arrow. The cleared flags stay false afterwards.
        if(Mathf.Abs(grid.anchoredPosition.x) >= marginDistance)
        {
            if (grid.anchoredPosition.x > 0)
            {
                Img_arrowsLeft.transform.SetActive(false);
                GameManager.Instance.StaticVarManager.arrowsLeft = false;
            }
            else
            {
                Img_arrowsRight.transform.SetActive(false);
                GameManager.Instance.StaticVarManager.arrowsRight = false;
            }
        }
    }

    private void Update()
    {
        if (isUpdate)
        {
            // Once both flags are false, the edge check stops running.
            if (GameManager.Instance.StaticVarManager.arrowsLeft || GameManager.Instance.StaticVarManager.arrowsRight)
            {
                CloseArrows();
            }

            SetAnchoredPosition();

            delayCloseTime += Time.deltaTime;

            // delayCloseTime is reset on every scroll change, so this runs 0.2 s after the last
            // one.
            if(delayCloseTime > 0.2f)
            {
                isUpdate = false;

                if(Application.targetFrameRate != 30)
                {
                    Application.targetFrameRate = 30;
                }
            }
        }
    }

    void OnValueChanged(Vector2 arg0)
    {
        // The frame rate is written only when it differs, on scroll changes and on the 30-fps
        // restores.
        if(Application.targetFrameRate != 60)
        {
            Application.targetFrameRate = 60;
        }

        delayCloseTime = 0;
        isUpdate = true;

    }

}
