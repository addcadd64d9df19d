/*
 * Tags one carousel page with its sales campaign and its list position, and fills the page's
 * Img_IconBox child with the campaign image; the position is later used to find the page's dot.
 */
using UnityEngine;
using protocol.v2;
using UnityEngine.UI;
public class ActivityDisplayItemClick : MonoBehaviour
{
    Transform Img_IconBox;

    public int key;
    public SystemSettingConfig.ActivityConfig.SalesCampaign salesCampaign;

    void Awake()
    {
        Img_IconBox = transform.Find("Img_IconBox");
    }

    internal void SetData(SystemSettingConfig.ActivityConfig.SalesCampaign _salesCampaign,int i)
    {

        salesCampaign = _salesCampaign;
        key = i;
        ItemIconView.GetOrCreateIconView(Img_IconBox, salesCampaign.imageName, ItemIconView.IconSize.ContainerSize);
    }
}
