/*
 * Ranking row for a couple entry. The base row shows the first player, and this class adds the
 * female partner's face, name, VIP icon and sex icon. RefreshData fills the partner fields before
 * calling the base, which then makes the row visible.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankCoupleItem : RankBaseItem
{
    [SerializeField]
    private FaceItem m_FemaleFaceItem;
    [SerializeField]
    private Text m_TxtFemaleName;
    [SerializeField]
    private Image m_ImgFemaleVip;
    [SerializeField]
    private Image m_ImgFemaleSex;

    public override void RefreshData(RankBaseInfo rankInfo)
    {
        RankCoupleInfo couple = rankInfo as RankCoupleInfo;
        m_TxtFemaleName.text = couple.FemalePlayerName;
        m_FemaleFaceItem.InitImageItem(couple.FemalePlayerID, couple.FemaleSex, couple.FemaleHeadURL,couple.FemaleHeadFrameID);
        m_ImgFemaleVip.gameObject.SetActive(couple.FemaleIsVIP);
        m_ImgFemaleVip.sprite = CommonUI.Instance.GetVipSmallSprite(couple.FemaleIsVIP, couple.FemaleVIPLevel);
        m_ImgFemaleVip.SetNativeSize();
        m_ImgFemaleSex.sprite = CommonUI.Instance.GetSexSmallSprite(couple.FemaleSex);
        m_ImgFemaleSex.SetNativeSize();
        base.RefreshData(rankInfo);
    }

    /// <summary>
    /// Opens the operation panel for the female partner, looking the entry up again by the base
    /// row's period, type and id. Nothing opens if the partner is the local player. The invite
    /// option is added only when the player has invite authority, and its action captures the
    /// partner's id.
    /// </summary>
    public void OnShowSecondOperatePanel()
    {
        RankCoupleInfo info = RankLogic.Instance.GetRankInfo(RankPeriodType, RankType, RankId) as RankCoupleInfo;
        if (info != null)
        {
            if (info.FemalePlayerID == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
            {
                return;
            }
            FriendInfo playInfo = new FriendInfo();
            playInfo.id = info.FemalePlayerID;
            playInfo.isVIP = info.FemaleIsVIP;
            playInfo.vipLevel = info.FemaleLevel;
            playInfo.level = info.FemaleLevel;
            playInfo.sex = ESex.Female;
            playInfo.name = info.FemalePlayerName;
            playInfo.headIcon = info.FemaleHeadURL;
            playInfo.headFrameID = info.HeadFrameID;

            List<EOperateBtnId> opBtnIdList = new List<EOperateBtnId>();
            if (MyDanceGroupData.s_MyDanceGroupData.GetMyAuthority().Contains(Protocols.EDGJobAuthority.CanInvite))
            {
                opBtnIdList.Add(EOperateBtnId.InviteDanceGroup);
                CommonUI.Instance.OperatePanel.OnInviteJoinDanceGroupAction = () =>
                {
                    GuildLogic.Instance.InviteJoinDanceGroup(playInfo.id);
                };
            }

            CommonUI.Instance.OperatePanel.InitView(EOperateFromType.None, opBtnIdList, playInfo.id);
        }
    }
}
