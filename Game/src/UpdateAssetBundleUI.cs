/*
 * Startup resource step. It collects the entries that still need downloading under the configured
 * forced paths and, if their total size is positive, asks the player to confirm with the size in
 * MB. It then downloads each entry while showing progress, speed and rotating tips, and caches
 * each success to file. Every route then loads three essential bundles and calls finish. The panel
 * destroys itself whenever loginFinish is raised.
 */
using UnityEngine;
using System.Collections;
using PriteNor;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;

public class UpdateAssetBundleUI : MonoBehaviour
{
    /// <summary>
    /// A static action, so raising it destroys every enabled instance that has subscribed.
    /// </summary>
    public static System.Action loginFinish;
    private List<string> desList = new List<string>();
    private Slider slider;
    private Transform Comp_down;
    private Transform download;

    void Awake()
    {
        slider = transform.Find("Comp_down/Slider").GetComponent<Slider>();
        Comp_down = transform.Find("Comp_down");
        download = transform.Find("Comp_down/download");
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDisable()
    {
        loginFinish -= OnLoginFinish;
    }

    void OnEnable()
    {
        loginFinish += OnLoginFinish;
    }
    void OnLoginFinish()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Each route ends in LoadEssential. The download dialog appears only when entries exist and
    /// their total bytes exceed 0. If the player declines the dialog, no coroutine starts and
    /// finish is not called here.
    /// </summary>
    public void UpdateAsset(Action finish)
    {
        var entryList = this.CheckAssetNeedDownloading();
        if(entryList.Count>0)
        {
            int totalBytes = entryList.Sum(e=>e.bytes);
            if(totalBytes>0)
            {
                DownloadingAsset(entryList,totalBytes,()
                    =>
                    {
                        this.StartCoroutine(LoadEssential(finish));
                    });
            }
            else
            {
                this.StartCoroutine(LoadEssential(finish));
            } 
        }
        else
        {
            this.StartCoroutine(LoadEssential(finish));
        }
    }

    private void DownloadingAsset(List<AssetTable.Entry> entryList,int totalBytes, Action finish)
    {
        // Size is shown in MB with three decimals; for example, 5,242,880 bytes shows as "5.000".
        MessageBox.MsgBox(string.Format("需要更新资源大小{0}MB，点击确定开始下载".Localize(), (totalBytes / 1024f / 1024f).ToString("0.000")),
                    null,
                    false,
                    (bool ok) =>
                    {
                        if (ok)
                        {
                            this.StartCoroutine(this.IeUpdateAsset(entryList,finish));
                            // Runs alongside the download and keeps going until the object is
                            // destroyed.
                            this.StartCoroutine(ShowDownloadTip());
                        }
                    }
                    );
    }

    /// <summary>
    /// Concatenates the results of every forced path, so an entry returned for two paths appears
    /// twice.
    /// </summary>
    private List<AssetTable.Entry> CheckAssetNeedDownloading()
    {
        List<AssetTable.Entry> entryList = new List<AssetTable.Entry>();
        for (int i = 0; i < GameConfig.forceDownloadPathes.Count; i++)
        {

            entryList.AddRange(WebAssetManager.GetAllAssetNeedDownloadAtPath(GameConfig.forceDownloadPathes[i]));
            
        }
        return entryList;
        
    }

    /// <summary>
    /// lastBytes adds up the real lengths of finished downloads. Progress estimates the current
    /// file as progress × entry.bytes. With entries of 1000 and 2000 bytes, the bar reads 1000
    /// after the first, and 2000 halfway through the second.
    /// </summary>
    private IEnumerator IeUpdateAsset(List<AssetTable.Entry> entryList, Action finish)
    {

        Comp_down.SetActive(true);
        download.SetActive(true);
        slider.minValue = 0;
        slider.maxValue = entryList.Sum(e => e.bytes);
        Text Lbl_downloadProgress = transform.Find("Comp_down/download/Lbl_downloadProgress").GetComponent<Text>();
        Text Lbl_downloadingSpeed = transform.Find("Comp_down/download/Lbl_downloadingSpeed").GetComponent<Text>();

        int lastBytes = 0,totalBytes =0;
        // Speed is averaged since the download began, not measured per frame.
        float startTime = Time.realtimeSinceStartup;
        for (int i = 0; i < entryList.Count; ++i)
        {
            AssetTable.Entry entry = entryList[i];

            using (WWW www = new WWW(new System.Uri(GameConfig.PlatformResURL + entry.relativePath).AbsoluteUri))
            {

                while (!www.isDone)
                {
                    yield return null;
                    int currentBytes = Mathf.RoundToInt(www.progress * entry.bytes) + lastBytes;
                    slider.value = currentBytes;

                    totalBytes = currentBytes;
                    Lbl_downloadProgress.text = $"{(totalBytes / 1024f / 1024f).ToString("0.00")}m/{(slider.maxValue / 1024f / 1024f).ToString("0.00")}m"; 
                    Lbl_downloadingSpeed.text =  $"{(totalBytes / 1024f / 1024f / (Time.realtimeSinceStartup - startTime)).ToString("0.00")}m/s";
                }
                yield return www;

                // A failed entry is neither cached nor counted in lastBytes, and the loop moves on
                // to the next entry.
                if (www.error == null)
                {
                    lastBytes += www.bytes.Length;
                    WebAssetManager.CacheToFile(entry.relativePath, www.bytes);
                }
            }
            yield return null;
        }
        finish?.Invoke();
    }

    private IEnumerator ShowDownloadTip()
    {
        while(true)
        {
            // Picks a new random tip from the config every 3 seconds.
            int index = UnityEngine.Random.Range(0, GameManager.Instance.ConfigManager.SystemSettingConfig.downloadTip.Count);
            transform.Find("Comp_down/download/Lbl_random").GetComponent<Text>().text = GameManager.Instance.ConfigManager.SystemSettingConfig.downloadTip[index];
            yield return new WaitForSeconds(3.0f);
        }
    }

    /// <summary>
    /// The slider here counts answered bundle requests instead of bytes, out of the three paths.
    /// </summary>
    private IEnumerator LoadEssential(Action finish)
    {

        List<string> path = new List<string>() { "font","atlas/common", "atlas/background1" };

        Comp_down.SetActive(true);
        download.SetActive(false);
        slider.minValue = 0;
        slider.maxValue = path.Count;
        Transform Comp_load = transform.Find("Comp_down/Comp_load");
        Comp_load.SetActive(true);
        var count = 0;
        for (int i = 0; i < path.Count; i++)
        {
            AssetBundleManager.Instance.LoadBundle(path[i], (bundle) =>
            {
                // Every answered request is counted, loaded or not (a failure is logged where it
                // happens), so the wait below ends and finish is called.
                count++;
            },null);
        }

        // Polls once per frame until all three callbacks have fired, then calls finish once and
        // stops.
        while (true)
        {

            yield return null;
            slider.value = count;

            if (count == path.Count)
            {
                finish();
                break;
            }
        }
    }
}
