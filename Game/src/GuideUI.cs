using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The beginner's guide: step N's hint (the view's Comp_stepN) over the top screen, the first time
/// that step is asked for on this device; a click closes it.
/// </summary>
public class GuideUI : UIBase
{
    private Transform mask;
    private int step;

    public static void ShowUI(int step)
    {
        string key = "guide" + step;
        if (PlayerPrefs.GetString(key) == "shown")
        {
            return;
        }
        PlayerPrefs.SetString(key, "shown");
        GameManager.Instance.GUIManager.LoadChildUI<GuideUI>("GuideUI", (script) => script.step = step);
    }

    void Awake()
    {
        mask = transform.Find("mask");
    }

    protected override void InitUI()
    {
        foreach (Transform child in transform)
        {
            if (child.name.StartsWith("Comp_step"))
            {
                child.SetActive(child.name == "Comp_step" + step);
            }
        }
    }

    protected override void OnAddListener()
    {
        mask.GetOrAdd<uEventListener>().PointerClicked += OnMaskClick;
    }

    protected override void OnRemoveListener()
    {
        mask.GetOrAdd<uEventListener>().PointerClicked -= OnMaskClick;
    }

    void OnMaskClick(PointerEventData obj)
    {
        Destroy(gameObject);
    }
}
