/*
 * Fills one row of a ranking list from a RankBaseInfo. RefreshData draws the rank, picks a
 * background and either a special or a simple card by rank, shows the VIP badge and the key value,
 * then activates the row. The rank is drawn as one medal sprite for ranks up to 3, or as tens and
 * units digit images otherwise. The info is kept in m_RankInfo so that a later OnShowOperatePanel
 * opens the operate menu for that row's player. HideSelf deactivates the row and has the special
 * card release its image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 剧情排行榜 动效模式下 通用排行榜数据展示类
/// </summary>
public class DramaRankItem : MonoBehaviour
{
    /// <summary>
    /// 背景图片
    /// </summary>
    [SerializeField]
    Image m_BackGroundImage;

    /// <summary>
    /// 背景图片
    /// </summary>
    [SerializeField]
    Sprite[] m_BackGroundSprites;


    /// <summary>
    /// 特殊排名卡牌
    /// </summary>
    [SerializeField]
    SpecialCardItem m_SpecialCardItem;

    /// <summary>
    /// 简单排名卡牌
    /// </summary>
    [SerializeField]
    SimpleCardItem m_SimpleCardItem;

    /// <summary>
    /// vip图片
    /// </summary>
    [SerializeField]
    Image m_VipImage;

    /// <summary>
    /// 数字排名
    /// </summary>
    [SerializeField]
    GameObject m_ImgRankTxt;

    /// <summary>
    /// 数字排名
    /// </summary>
    [SerializeField]
    Image[] m_RankImgs;

    /// <summary>
    /// 单个排名
    /// </summary>
    [SerializeField]
    Image m_RankImg;

    /// <summary>
    /// 排名图片
    /// </summary>
    [SerializeField]
    Sprite[] m_SprRanks;

    /// <summary>
    /// 数字图片
    /// </summary>
    [SerializeField]
    Sprite[] m_SprNums;

    [SerializeField]
    Text m_CampDegreeText;


    /// <summary>
    /// RefreshData replaces this with an `as` cast, so it becomes null whenever the passed info is
    /// not a RankContributeInfo; OnShowOperatePanel checks for that null.
    /// </summary>
    RankContributeInfo m_RankInfo = new RankContributeInfo();

    public void RefreshData(RankBaseInfo rankInfo)
    {
        m_RankInfo = rankInfo as RankContributeInfo;

        SetRankValue(rankInfo.RankID);

        if (rankInfo.IsVIP)
        {
            m_VipImage.sprite = CommonUI.Instance.GetVipSmallSprite(rankInfo.IsVIP, rankInfo.VIPLevel);
            m_VipImage.SetNativeSize();
            m_VipImage.gameObject.SetActive(true);
        }
        else
        {
            m_VipImage.gameObject.SetActive(false);
        }

        // Ranks 1 to 3 use background sprites 0 to 2 and the special card; every rank from 4 up
        // shares background sprite 3 and the simple card. A rank of 0 or below matches neither
        // branch, so background and cards keep whatever the previous data set.
        if (rankInfo.RankID >= 1 && rankInfo.RankID < 4)
        {
            // 背景
            m_BackGroundImage.sprite = m_BackGroundSprites[rankInfo.RankID - 1];

            // 特殊卡牌
            m_SpecialCardItem.InitCardInfo(m_RankInfo);
            m_SpecialCardItem.gameObject.SetActive(true);
            m_SimpleCardItem.gameObject.SetActive(false);
        }
        else if (rankInfo.RankID >= 4)
        {
            // 背景
            m_BackGroundImage.sprite = m_BackGroundSprites[3];

            // 普通卡牌
            m_SimpleCardItem.InitCardInfo(m_RankInfo);
            m_SimpleCardItem.gameObject.SetActive(true);
            m_SpecialCardItem.gameObject.SetActive(false);
        }

        // Shows the row's key value as a plain number.
        m_CampDegreeText.text = rankInfo.KeyValue.ToString();

        this.gameObject.SetActive(true);
    }

    void SetRankValue(int rankId)
    {
        // Ranks up to 3 hide the digit group and show a single medal sprite, resized to its native
        // size.
        if (rankId <= 3)
        {
            m_ImgRankTxt.SetActive(false);

            // 单个
            m_RankImg.sprite = GetRankSprite(rankId);
            m_RankImg.gameObject.SetActive(true);
            m_RankImg.SetNativeSize();

        }
        else
        {
            // 多个
            m_ImgRankTxt.SetActive(true);

            // Example: rank 47 gives ten = 4 and single = 7; rank 5 gives ten = 0, so the tens
            // image is hidden and only 5 shows. Only the last two digits reach the images.
            int ten = (rankId / 10) % 10;

            if (rankId >= 10)
                m_RankImgs[0].gameObject.SetActive(true);
            else
                m_RankImgs[0].gameObject.SetActive(false);

            // The tens sprite is assigned even when its image is hidden.
            m_RankImgs[0].sprite = GetRankNumSpr(ten);

            int single = rankId % 10;
            m_RankImgs[1].sprite = GetRankNumSpr(single);

            m_RankImg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rank 1 to 3 maps to m_SprRanks[0] to [2]; anything above 3 logs an error and returns null.
    /// </summary>
    Sprite GetRankSprite(int index)
    {
        if (index <= 3)
        {
            return m_SprRanks[index - 1];
        }
        else
        {
            GlobalFunc.LogError("index is not available: " + index);
        }

        return null;
    }

    /// <summary>
    /// Digits 0 to 9 index m_SprNums directly; 10 or more logs an error and returns null.
    /// </summary>
    Sprite GetRankNumSpr(int index)
    {
        if (index < 10)
        {
            return m_SprNums[index];
        }
        else
        {
            GlobalFunc.LogError("index is not available: " + index);
        }

        return null;
    }

    public void HideSelf()
    {
        this.gameObject.SetActive(false);
        // Release is only requested from the special card, not the simple one.
        m_SpecialCardItem.RelaseImage();
    }

    /// <summary>
    /// 显示操作菜单
    /// </summary>
    public void OnShowOperatePanel()
    {
        // Nothing opens when the stored info was not a RankContributeInfo.
        if (m_RankInfo == null)
            return;

        // Nothing opens for the main player's own row.
        if (m_RankInfo.PlayerID == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
            return;

        List<EOperateBtnId> opBtnList = new List<EOperateBtnId>();

        // The invite button is offered only when the local player's dance group authority includes
        // CanInvite.
        if (MyDanceGroupData.s_MyDanceGroupData.GetMyAuthority().Contains(Protocols.EDGJobAuthority.CanInvite))
        {
            opBtnList.Add(EOperateBtnId.InviteDanceGroup);
            CommonUI.Instance.OperatePanel.OnInviteJoinDanceGroupAction = () =>
           {
               // The lambda reads m_RankInfo when the button is pressed, so a RefreshData in
               // between changes which player is invited.
               GuildLogic.Instance.InviteJoinDanceGroup(m_RankInfo.PlayerID);
           };            
        }

        // The panel is still initialised, with an empty button list, when the authority is
        // missing.
        CommonUI.Instance.OperatePanel.InitView(EOperateFromType.None, opBtnList, m_RankInfo.PlayerID);
    }
}
