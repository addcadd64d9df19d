/*
 * Pop-up listing the first-recharge reward items from config, keeping only items whose needSex
 * equals the player's sex or is -1. Each kept entry clones the Comp_item template into the grid,
 * sets its icon and shows a count when that count is above one. The confirm button opens VipUI and
 * closes this pop-up, while back and the mask only close it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class FirstRechargeUI : UIBase
{
    Transform Comp_item;
    Transform grid;
    Transform mask;
    Transform Btn_sure;
    Transform Btn_back;

    void Awake()
    {
        Comp_item = transform.Find("Comp_item");
        grid = transform.Find("listview/grid");
        Btn_back = transform.Find("Btn_back");
        mask = transform.Find("mask");
        Btn_sure = transform.Find("Btn_sure");
    }

    protected override void InitUI()
    {
        UpdateUI();
    }

    void UpdateUI()
    {
        foreach(var item in GameManager.Instance.ConfigManager.SystemSettingConfig.firstRechargeConfig.firstRechargeItem)
        {
            // The sex check uses the item found by item.Value.code, while the icon comes from the
            // item found by item.Key.
            if (GameManager.Instance.ConfigManager.ItemConfig.GetItemInfo(item.Value.code).needSex == DataPool.Instance.localPlayer.sex
               || GameManager.Instance.ConfigManager.ItemConfig.GetItemInfo(item.Value.code).needSex == -1)
            {
                var go = StaticFuntion.CreatePrefabSetZero(Comp_item.gameObject, grid);
                go.SetActive(true);
                Transform Img_IconBox = go.transform.Find("Img_IconBox");
                ItemIconView.GetOrCreateIconView(Img_IconBox, GameManager.Instance.ConfigManager.ItemConfig.GetItemInfo(item.Key).icon, ItemIconView.IconSize.Large);
                // With a count of 1, Lbl_num keeps whatever the template already shows.
                if (item.Value.count > 1)
                {
                    go.transform.Find("Lbl_num").SetText("x" + item.Value.count);
                }
            }
            
        }
    }

    protected override void OnAddListener()
    {
        mask.GetOrAdd<uEventListener>().PointerClicked += OnMaskClick;
        Btn_sure.GetOrAdd<uEventListener>().PointerClicked += OnBtn_sureClick;
        Btn_back.GetOrAdd<uEventListener>().PointerClicked += OnMaskClick;
    }

    protected override void OnRemoveListener()
    {
        mask.GetOrAdd<uEventListener>().PointerClicked -= OnMaskClick;
        Btn_sure.GetOrAdd<uEventListener>().PointerClicked -= OnBtn_sureClick;
        Btn_back.GetOrAdd<uEventListener>().PointerClicked -= OnMaskClick;
    }

    private void OnBtn_sureClick(PointerEventData obj)
    {
        // VipUI opens before this pop-up destroys itself; OnMaskClick ignores its argument, so
        // passing null works.
        VipUI.ShowUI(false);
        OnMaskClick(null);
    }

    private void OnMaskClick(PointerEventData obj)
    {
        Destroy(gameObject);
    }

    public static void ShowUI()
    {
        GameManager.Instance.GUIManager.LoadChildUI<FirstRechargeUI>("FirstRechargeUI");
    }
}
