/*
 * Animates the background's left and right hint arrows. ArrowsMove shows each arrow that
 * StaticVarManager allows and starts SwingArrow on it. SwingArrow loops a linear out-and-back
 * tween along x.
 */
using DG.Tweening;
using UnityEngine;

public partial class ScrollMainBackground
{
    private const float arrowsMoveDistance = 20f;

    /// <summary>
    /// Shows the arrows that StaticVarManager still allows; each swings outwards and back,
    /// arrowsMoveTime a way, for as long as it is shown.
    /// </summary>
    private void ArrowsMove()
    {
        StaticVarManager vars = GameManager.Instance.StaticVarManager;
        Img_arrowsLeft.transform.SetActive(vars.arrowsLeft);
        Img_arrowsRight.transform.SetActive(vars.arrowsRight);
        if (vars.arrowsLeft)
        {
            SwingArrow(Img_arrowsLeft.rectTransform, -1f);
        }
        if (vars.arrowsRight)
        {
            SwingArrow(Img_arrowsRight.rectTransform, 1f);
        }
    }

    private void SwingArrow(RectTransform arrow, float direction)
    {
        Vector2 home = arrow.anchoredPosition;
        // The offset is added to the position read when this swing starts. The left arrow passes
        // -1, so with a home x of 100 it moves to 80 and returns to 100 at the end of each cycle.
        DOSetter<float> setter = x => arrow.anchoredPosition = home + new Vector2(direction * x, 0);
        DOTween.To(setter, 0, arrowsMoveDistance, arrowsMoveTime).SetEase(Ease.Linear).OnComplete(() =>
            DOTween.To(setter, arrowsMoveDistance, 0, arrowsMoveTime).SetEase(Ease.Linear).OnComplete(() =>
            {
                // A new cycle starts only while the arrow still exists and is active, so hiding it
                // ends the loop once the current swing finishes.
                if (arrow && arrow.gameObject.activeSelf)
                {
                    SwingArrow(arrow, direction);
                }
            }));
    }
}
