/*
 * One row in the party guest list. InitTemplate parents a hidden copy under the list and keeps the
 * status popup controller, and RefreshData fills the business card and status text and shows the
 * row. Clicking the status opens PartyGuestStatusControl docked at m_DockTransform, so the host
 * can change another guest's role. Clicking the card opens the shared operate panel with the kick
 * and dance group invite actions the local player is allowed.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using System.Collections.Generic;

public class PartyGuestItem : MonoBehaviour
{
    [SerializeField]
    private Text m_TxtGuestStatus;
    [SerializeField]
    private Transform m_DockTransform;
    [SerializeField]
    private BusinessCardItem m_BusinessCardItem;
    [SerializeField]
    private Text m_AtmosphereValue;
    [SerializeField]
    private Text m_CutDownTime;

    private PartyGuestStatusControl m_GuestStatusControl;
    private UIPartyGuestManager m_GuestControl;
    private PartyPlayerInfor m_PlayerInfo;

    public PartyPlayerInfor PlayerInfo
    {
        get { return m_PlayerInfo; }
        set { m_PlayerInfo = value; }
    }

    public void InitTemplate(Transform pTrans, PartyGuestStatusControl guestStatusControl, UIPartyGuestManager guestControl)
    {
        this.gameObject.SetActive(false);
        RectTransform rect = this.GetComponent<RectTransform>();
        rect.SetParent(pTrans);
        rect.localPosition = Vector3.zero;
        rect.localRotation = Quaternion.identity;
        rect.localScale = Vector3.one;

        m_GuestStatusControl = guestStatusControl;
        m_GuestControl = guestControl;
    }

    public void RefreshData(PartyPlayerInfor info)
    {
        m_PlayerInfo = info;
        m_BusinessCardItem.RefreshUI(info.ConverToBusinessCardInfo());
        // The label is looked up by the key "Party_" followed by the status enum name.
        m_TxtGuestStatus.text = SystemTips.GetTipsContent("Party_" + info.m_PlayerStatus);
        this.gameObject.SetActive(true);
    }

    public void HideSelf()
    {
        this.gameObject.SetActive(false);
    }


    /// <summary>
    /// The popup opens only when the local player is Host, the row belongs to someone else, and
    /// that player is not Audiance. The option list from GetList holds just Host.
    /// </summary>
    public void OnShowStustsList()
    {
        if (PartyLogic.partyLogic.GetPlayerInfoById(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId).m_PlayerStatus == EPartyScenePlayerStatus.Host
            && m_PlayerInfo.m_RoleId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId
            && m_PlayerInfo.m_PlayerStatus != EPartyScenePlayerStatus.Audiance)
        {
            List<EPartyScenePlayerStatus> statusList = GetList();
            m_GuestStatusControl.OnShowStatusList(statusList, m_DockTransform, this);
        }
    }

    /// <summary>
    /// Nothing opens for the local player's own row or for a row with no player.
    /// </summary>
    public void OnShowFriendItems()
    {
        if (m_PlayerInfo != null && m_PlayerInfo.m_RoleId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            FriendInfo _info = new FriendInfo();
            _info.id = m_PlayerInfo.m_RoleId;
            _info.isVIP = m_PlayerInfo.m_IsVip;
            _info.vipLevel = m_PlayerInfo.m_VipLevel;
            _info.level = m_PlayerInfo.m_Level;
            _info.sex = m_PlayerInfo.m_RoleSex;
            _info.name = m_PlayerInfo.m_RoleName;
            _info.headIcon = m_PlayerInfo.m_HeadUrl;

            List<EOperateBtnId> _idList = new List<EOperateBtnId>();

            // Kicking is offered only to the bride or groom recorded in WeddingRoomLogic, and
            // inviting only when the local player's dance group authority includes CanInvite. Both
            // callbacks are stored on the shared operate panel, so the last row opened decides who
            // is acted on.
            if (GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId == WeddingRoomLogic.Instance.m_BrideId
                || GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId == WeddingRoomLogic.Instance.m_GroomId)
            {
                _idList.Add(EOperateBtnId.KickWaitRoom);
                CommonUI.Instance.OperatePanel.OnKickWaitRoomAction = KickWaitRoom;
            }
            
            if (MyDanceGroupData.s_MyDanceGroupData.GetMyAuthority().Contains(EDGJobAuthority.CanInvite))
            {
                _idList.Add(EOperateBtnId.InviteDanceGroup);
                CommonUI.Instance.OperatePanel.OnInviteJoinDanceGroupAction = () =>
                {
                    GuildLogic.Instance.InviteJoinDanceGroup(_info.id);
                };
            }

            CommonUI.Instance.OperatePanel.InitView(EOperateFromType.WeddingRoom, _idList, _info.id);
        }
    }

    public void KickWaitRoom()
    {
        // A host is not kicked; a tip is shown instead and nothing is sent.
        if (m_PlayerInfo.m_PlayerStatus == EPartyScenePlayerStatus.Host)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Party_CannotKick"));
            return;
        }

        PlayerKickPlayerInSceneReq futsal = new PlayerKickPlayerInSceneReq();
        futsal.kickedPlayerId = m_PlayerInfo.m_RoleId;
        ClientNet.SendMessage(futsal);

        // The wait ends on either the kick failure reply or the notice that the player was kicked.
        CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[] { ProtoID.CMD_SCENE_KICKPLAYER_INSCENE_FAIL_RSP, ProtoID.CMD_SCENE_PLAYER_ISKICKED_INSCENE_NTF });
    }

    private List<EPartyScenePlayerStatus> GetList()
    {
        List<EPartyScenePlayerStatus> list = new List<EPartyScenePlayerStatus>();
        list.Add(EPartyScenePlayerStatus.Host);

        return list;
    }
}
