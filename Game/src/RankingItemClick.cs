/*
 * Fills one row of a ranking list from a RemotePlayerInfo: a dan score or a win count, the rank as
 * a medal sprite or number, the player's name, and a dressed character. RankinglistUI calls one of
 * the two SetData overloads, which store the player and the owning list and then run UpdateUI. The
 * owning list's rankType picks which score block is shown, and its atlas supplies the medal
 * sprites. The dan icon is loaded from a web asset bundle, and clicking the row opens the stored
 * player's personal info.
 */
using System;
using protocol.v2;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static SystemSettingConfig;

public class RankingItemClick : MonoBehaviour
{
    Transform Comp_dan;
    Transform Lbl_dan;
    Transform Lbl_credits;
    Transform Img_miniDanIcon;
    Transform Comp_winNum;
    Transform Lbl_winNum;
    Transform Lbl_name;
    Image Img_num;
    Transform Lbl_num;
    Transform Lbl_myRank;
    Transform Comp_equipsVipBox;
    Transform Comp_equipsBox;
    CustomizableCharacter customizableCharacter;

    /// <summary>
    /// Owning list, read for its rankType and atlasCollection; both this and remotePlayerInfo must
    /// be set by SetData before UpdateUI runs or the row is clicked.
    /// </summary>
    RankinglistUI rankinglistUI;
    RemotePlayerInfo remotePlayerInfo;

    void Awake()
    {
        Comp_dan = transform.Find("Comp_dan");
        Lbl_dan = transform.Find("Comp_dan/Lbl_dan");
        Lbl_credits = transform.Find("Comp_dan/Lbl_credits");
        Img_miniDanIcon = transform.Find("Comp_dan/Img_miniDanIcon");
        Comp_winNum = transform.Find("Comp_winNum");
        Lbl_winNum = transform.Find("Comp_winNum/Lbl_winNum");
        Lbl_name = transform.Find("Lbl_name");
        Img_num = transform.Find("Img_num").GetComponent<Image>();
        Lbl_num = transform.Find("Lbl_num");
        Lbl_myRank = transform.Find("Lbl_myRank");
        Comp_equipsVipBox = transform.Find("Comp_equipsVipBox");
        Comp_equipsBox = transform.Find("Comp_equipsVipBox/Comp_equipsBox");
        transform.GetOrAdd<uEventListener>().PointerClicked += OnTransformClick;
    }

    private void OnTransformClick(PointerEventData obj)
    {
        PersionalInfoUI.ShowUI(remotePlayerInfo.uid, true, remotePlayerInfo.equips, remotePlayerInfo.vipLevel);
    }

    private void UpdateUI(int index)
    {
        if (rankinglistUI.rankType == RankinglistUI.RankType.RankDan
            || rankinglistUI.rankType == RankinglistUI.RankType.RankFriend)
        {
            Comp_dan.SetActive(true);

            // Both dan entries are looked up from rankingVal; nextRankDanInfo is null at the
            // highest dan, where only the points above that dan's floor are shown.
            SystemSettingConfig.RankSeasonConfig.RankDanInfo rankDanInfo = GameManager.Instance.ConfigManager.SystemSettingConfig.rankSeasonConfig.GetCurrentRankDanInfo(remotePlayerInfo.rankingVal);
            SystemSettingConfig.RankSeasonConfig.RankDanInfo nextRankDanInfo = GameManager.Instance.ConfigManager.SystemSettingConfig.rankSeasonConfig.GetNextRankDanInfo(remotePlayerInfo.rankingVal);
            if (nextRankDanInfo == null)
            {
                int credits = remotePlayerInfo.rankingVal - rankDanInfo.rankScore;
                Lbl_credits.SetText(string.Format("{0}", credits));
            }
            else
            {
                // For example, rankingVal 1350 in a dan starting at 1200 whose next dan starts at
                // 1500 shows "150/300"; a dan with key 0 overwrites this with "0".
                int credits = remotePlayerInfo.rankingVal - rankDanInfo.rankScore;
                int total = nextRankDanInfo.rankScore - rankDanInfo.rankScore;
                Lbl_credits.SetText(string.Format("{0}/{1}", credits, total));
                if (rankDanInfo.key == 0)
                {
                    Lbl_credits.SetText("0");
                }
            }
            Lbl_dan.SetText(rankDanInfo.name);
            GradingShow(rankDanInfo);
        }
        else
        {
            Comp_winNum.SetActive(true);
            Lbl_winNum.SetText(remotePlayerInfo.rankingVal.ToString());
        }

        if (DataPool.Instance.IsSelf(remotePlayerInfo.uid))
        {
            Lbl_name.SetText(string.Format("<color=#EAD382FF>{0}</color>", remotePlayerInfo.name));
        }
        else
        {
            Lbl_name.SetText(string.Format("<color=#EAD382FF>{0}</color>", remotePlayerInfo.name));
        }
        // index is zero-based: 0 to 2 use sprites paiwei1 to paiwei3, a negative index such as
        // selfRank 0 minus one shows "--", and index 5 shows "6".
        if (index == 0 || index == 1 || index == 2)
        {
            Img_num.transform.SetActive(true);
            Lbl_num.SetActive(false);
            rankinglistUI.atlasCollection.ChangeSprite(Img_num, string.Format("paiwei{0}", index + 1));
        }
        else if (index < 0)
        {
            Img_num.transform.SetActive(false);
            Lbl_num.SetActive(true);
            Lbl_num.SetText("--");
        }
        else
        {
            Img_num.transform.SetActive(false);
            Lbl_num.SetActive(true);
            Lbl_num.SetText((index + 1).ToString());
        }

        // The character is created once per row under Comp_equipsBox and only redressed on later
        // updates.
        if (customizableCharacter == null)
        {
            customizableCharacter = CustomizableCharacter.CreateEquips(Comp_equipsBox);
        }
        DressHelper.ChangeDress(remotePlayerInfo.equips, customizableCharacter);
    }

    public void GradingShow(SystemSettingConfig.RankSeasonConfig.RankDanInfo rankDanInfo)
    {
        // iconMin holds two parts split on '@': the bundle to request and the prefab name inside
        // it.
        string iconUrl = rankDanInfo.iconMin;
        if (!string.IsNullOrEmpty(iconUrl))
        {
            string[] iconArray = iconUrl.Split('@');
            if (Img_miniDanIcon.childCount > 0)
            {
                Transform child = Img_miniDanIcon.GetChild(0);
                // Instantiated copies carry a "(Clone)" suffix, so it is removed before comparing;
                // an icon that already matches is kept and no request is made.
                if (child.name.Replace("(Clone)",string.Empty).Equals(iconArray[1]))
                {
                    return;
                }
                Destroy(child.gameObject);
            }

            // The load is asynchronous; on failure the old icon is already gone and nothing
            // replaces it.
            PriteNor.WebAssetManager.RequestWebAsset(iconArray[0], typeof(AssetBundle), (ok, asset) =>
            {
                if (ok)
                {
                    AssetBundle ab = (AssetBundle)asset.Asset;
                    GameObject img = ab.LoadAsset<GameObject>(iconArray[1]);
                    StaticFuntion.CreatePrefabSetZero(img, Img_miniDanIcon);
                }
            }, null);
        }
    }

    public void SetData(RemotePlayerInfo _remotePlayerInfo,RankinglistUI _rankinglistUI, int index)
    {
        remotePlayerInfo = _remotePlayerInfo;
        rankinglistUI = _rankinglistUI;
        UpdateUI(index);
    }

    public void SetData(SelfRankInfo selfRankInfo, RankinglistUI _rankinglistUI)
    {
        // The self row is built from the local player: the dan form for dan and friend lists, and
        // otherwise the tournament form for the list's type.
        if (_rankinglistUI.rankType == RankinglistUI.RankType.RankDan
            || _rankinglistUI.rankType == RankinglistUI.RankType.RankFriend)
        {
            remotePlayerInfo = DataPool.Instance.LocalPlayerToRemotePlayerInfoForDanRank();
        }
        else
        {
            remotePlayerInfo = DataPool.Instance.LocalPlayerToRemotePlayerInfoForTournamentRank(_rankinglistUI.rankType);
        }

        rankinglistUI = _rankinglistUI;
        // selfRank is one-based, so 1 becomes index 0 and a first-place medal.
        UpdateUI(selfRankInfo.selfRank - 1);
    }
}
