/*
 * Row for one friend in the auction friend list. InitItem fills the name, level, face, sex and VIP
 * badge from a FriendInfo, and clicking the row hands that friend to the parent set by Attahch,
 * which must be called first. Hiding the row releases its face image, and the operate board offers
 * a dance-group invite only when the player's group authority allows inviting.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class AuctionFriendItem : MonoBehaviour {
    [SerializeField]
    private FaceItem m_FaceItem;
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Text m_LevelText;
    [SerializeField]
    private Image m_VipLevelImg;
    [SerializeField]
    private Image m_SexImg;

    private FriendInfo m_PlayerInfo;
    private AuctionFriendView m_Parent;

    public FriendInfo PlayerInfo {
        get { return m_PlayerInfo; }
    }

    public void OnClickOk() {
        m_Parent.SelectPlayer(m_PlayerInfo);
    }

    public void Attahch(AuctionFriendView parent) {
        m_Parent = parent;
    }

    public void InitItem(FriendInfo playerInfo) {
        m_PlayerInfo = playerInfo;
        m_NameText.text = playerInfo.name;
        // The level number is appended straight after the localized level prefix.
        m_LevelText.text = SystemTips.GetTipsContent("All_Level") + playerInfo.level;
        m_FaceItem.InitImageItem(playerInfo.id, playerInfo.sex, playerInfo.headIcon, playerInfo.headFrameID);
        m_SexImg.sprite = CommonUI.Instance.GetSexSmallSprite(playerInfo.sex);
        m_SexImg.SetNativeSize();
        if (playerInfo.isVIP) {
            m_VipLevelImg.gameObject.SetActive(true);
            m_VipLevelImg.sprite = CommonUI.Instance.GetVipBigSprite(playerInfo.isVIP, playerInfo.vipLevel);
        } else {
            m_VipLevelImg.gameObject.SetActive(false);
        }
    }

    public void SetViewVisible(bool visible) {
        gameObject.SetActive(visible);
        if (!visible) {
            m_FaceItem.RelaseImage();
        }
    }

    public void OnShowOperateBoard() {
        List<EOperateBtnId> btnIds = new List<EOperateBtnId>();
        if (MyDanceGroupData.s_MyDanceGroupData.GetMyAuthority().Contains(EDGJobAuthority.CanInvite)) {
            btnIds.Add(EOperateBtnId.InviteDanceGroup);
            // The action reads m_PlayerInfo when it runs, not when it is assigned.
            CommonUI.Instance.OperatePanel.OnInviteJoinDanceGroupAction = () => {
                GuildLogic.Instance.InviteJoinDanceGroup(m_PlayerInfo.id);
            };
        }
        // Change remark name is offered whether or not invite is.
        btnIds.Add(EOperateBtnId.ChangeRemarkName);
        CommonUI.Instance.OperatePanel.InitView(EOperateFromType.Friend, btnIds, m_PlayerInfo.id);
    }
}
