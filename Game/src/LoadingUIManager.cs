using UnityEngine;

public class LoadingUIManager : MonoBehaviour
{
    private static GameObject curUI;

    /// <summary>
    /// Two separate overlays: curUI is the full-screen overlay, curChildUI the child spinner placed
    /// over or inside a chosen element.
    /// </summary>
    private static GameObject curChildUI;

    void Start()
    {

    }

    void Update()
    {

    }
    public static void showLoading()
    {
        showLoading(string.Empty);
    }

    public static void showLoading(string info)
    {
        if (curUI == null)
        {
            GameObject originalLoadingPrefab = Resources.Load<GameObject>("prefabs/LoadingUI");
            curUI = Instantiate(originalLoadingPrefab);
            DontDestroyOnLoad(curUI);
        }
        curUI.SetActive(true);
    }

    public static void ShowLoadingChild(Transform target)
    {
        // The child spinner is curChildUI, as in ShowLoadingChild2, so the full-screen curUI keeps
        // its own prefab and place.
        if (curChildUI == null)
        {
            GameObject originalLoadingPrefab = Resources.Load<GameObject>("prefabs/LoadingUIChild");
            curChildUI = Instantiate(originalLoadingPrefab);
            DontDestroyOnLoad(curChildUI);
        }
        // Reparents the child spinner into the target and stretches it to that rect's size.
        curChildUI.transform.SetParent(target);
        curChildUI.SetActive(true);
        RectTransform rectTransform = target.GetComponent<RectTransform>();
        curChildUI.transform.localScale = new Vector3(1, 1, 1);
        curChildUI.transform.localPosition = new Vector3(0, 0, 0);
        float width = rectTransform.rect.width;
        float height = rectTransform.rect.height;
        curChildUI.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
    }

    public static void ShowLoadingChild2(Transform target)
    {
        if (curChildUI == null)
        {
            GameObject originalLoadingPrefab = Resources.Load<GameObject>("prefabs/LoadingUIChild");
            curChildUI = Instantiate(originalLoadingPrefab);
            DontDestroyOnLoad(curChildUI);
        }
        curChildUI.transform.SetParent(GameManager.Instance.GUIManager.GetTopUIObj().transform);
        curChildUI.transform.localScale = new Vector3(1f, 1f, 1f);
        curChildUI.transform.position = target.position;
        // Offsets 200 units up and 50 toward the camera from the target, in the top UI's local
        // space.
        curChildUI.transform.localPosition += new Vector3(0f, 200f, -50f);
        curChildUI.SetActive(true);
    }

    public static void CloseChildLoading()
    {
        if (curChildUI)
        {
            curChildUI.SetActive(false);
        }
    }

    public static void closeLoading(bool success)
    {
        closeLoading(success, null);
    }

    /// <summary>
    /// Hides the overlay, and on failure alerts with failedString, or with a generic network-failure
    /// message when it is null.
    /// </summary>
    public static void closeLoading(bool success, string failedString)
    {
        if (curUI)
        {
            curUI.SetActive(false);
        }
        if (!success)
        {
            if (failedString == null)
            {
                MessageBox.Alert(L10N.Localize("网络请求失败"));
            }
            else
            {
                MessageBox.Alert(failedString);
            }
        }
    }
}
