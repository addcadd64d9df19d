/*
 * Fills one VIP level's award row. The level label comes from the award description, and one copy
 * of the award template is made per item the local player may receive. Equipment shows its time
 * limit, "permanent" when it is 0; other items show their count.
 */
using UnityEngine;

public class VipawardItem : MonoBehaviour {

    Transform Lbl_vipnum;


    void Awake()
    {
        Lbl_vipnum = transform.Find("Img_vipNum/Lbl_vipnum");
    }
    public void SetData(SystemSettingConfig.AwardsData awardsData, Transform itemAward )
    {
        Lbl_vipnum.SetText(GameData.Instance.ReplaceChar(awardsData.des));
        for(int i = 0; i < awardsData.awardItemList.Count; i++)
        {
            var item = GameManager.Instance.ConfigManager.ItemConfig.GetItemInfo(awardsData.awardItemList[i].code);
            // Items with needSex -1 are shown to everyone. Otherwise an item is skipped when
            // needSex plus the player's sex equals 1, e.g. needSex 1 for sex 0.
            if (item.needSex >= 0 && item.needSex + DataPool.Instance.localPlayer.sex == 1)
                continue;

             Transform award = Instantiate(itemAward,this.transform);
            award.SetActive(true);
            SetAward(award, awardsData.awardItemList[i], item);
        }
    }
    void SetAward(Transform award, ConfigItem configItem, ItemInfo itemInfo)
    {
        award.Find("Lbl_name").SetText(itemInfo.name);
        if(itemInfo.type == ItemInfo.ItemType.ItemEquips)
        {
            if(configItem.timeLimit == 0)
            {
                award.Find("Lbl_timeLimit").SetText(L10N.Localize("永久") );
            }
            else
            award.Find("Lbl_timeLimit").SetText(string.Format(L10N.Localize("{0}天"), configItem.timeLimit));

        }
        else
        award.Find("Lbl_num").SetText("x"+configItem.count);
        ItemIconView.GetOrCreateIconView(award.Find("Img_IconBox"), itemInfo.icon, ItemIconView.IconSize.Large);
    }

}
