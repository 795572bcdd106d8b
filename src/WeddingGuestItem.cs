/*
 * One row in the wedding guest list, showing a guest's business card and status. InitTemplate must
 * run first: it parents the row and creates the card once, and RefreshData then fills both for a
 * player. Clicking the status opens the list of roles the bride or groom can assign. Clicking the
 * guest opens the operate panel, with kick and dance-group invite buttons when the local player
 * may use them. Kicking sends a request and then waits for one of two server replies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class WeddingGuestItem : MonoBehaviour
{

    #region Editor property
    [SerializeField]
    private Text m_TxtGuestStatus=null;
    [SerializeField]
    private BusinessCardItem m_PreBusinessCardItem=null;
    [SerializeField]
    private RectTransform m_CardParentRTrans=null;
    [SerializeField]
    private Transform m_DockTransform;
    #endregion

    #region fields
    private GuestStatusControl m_GuestStatusControl;

    /// <summary>
    /// Set by RefreshData; the status list, kick and operate actions all read from it.
    /// </summary>
    private WeddingRoomPlayer m_PlayerInfo;

    private BusinessCardItem m_BusinessCardItem;
    #endregion

    #region property
    /// <summary>
    /// 宾客信息
    /// </summary>
    public WeddingRoomPlayer PlayerInfo
    {
        get { return m_PlayerInfo; }
        set { m_PlayerInfo = value; }
    }
    #endregion

    #region public
    /// <summary>
    /// 初始化模板
    /// </summary>
    public void InitTemplate(Transform pTrans, GuestStatusControl guestStatusControl, GuestControl guestControl)
    {
        // The row stays hidden until RefreshData fills it.
        this.gameObject.SetActive(false);

        RectTransform rt = this.GetComponent<RectTransform>();
        rt.SetParent(pTrans);
        rt.localPosition = Vector3.zero;
        rt.localRotation = Quaternion.identity;
        rt.localScale = Vector3.one;
        m_GuestStatusControl = guestStatusControl;
        // Repeat calls keep the existing card rather than creating a new one.
        if (m_BusinessCardItem == null)
        {
            GameObject go = Instantiate(m_PreBusinessCardItem.gameObject);
            m_BusinessCardItem = go.GetComponent<BusinessCardItem>();
            m_BusinessCardItem.InitTemplate(m_CardParentRTrans);
        }
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    public void RefreshData(WeddingRoomPlayer info)
    {
        this.m_PlayerInfo = info;
        m_BusinessCardItem.RefreshUI(info.ConverToBusinessCardInfo());
        // The tips key is "Wedding_" plus the status name, for example "Wedding_Guest".
        m_TxtGuestStatus.text = SystemTips.GetTipsContent("Wedding_" + info.m_PlayerStatus.ToString());
        this.gameObject.SetActive(true);
    }
    /// <summary>
    /// 隐藏自己
    /// </summary>
    public void HideSelf()
    {
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// 打开状态列表
    /// </summary>
    public void OnShowStustsList()
    {
        // Only a local bride or groom can open the list, and never for a row that is itself a
        // bride or groom.
        if (WeddingRoomLogic.Instance.m_PlayerStatus == EWeddingScenePlayerStatus.Bride || WeddingRoomLogic.Instance.m_PlayerStatus == EWeddingScenePlayerStatus.Groom)
        {
            if (m_PlayerInfo.m_PlayerStatus != EWeddingScenePlayerStatus.Bride && m_PlayerInfo.m_PlayerStatus != EWeddingScenePlayerStatus.Groom)
            {
                List<EWeddingScenePlayerStatus> statusList = GetList();
                m_GuestStatusControl.OnShowStatusList(statusList, m_DockTransform, this);
            }
        }
    }
    /// <summary>
    /// 弹出此宾客的操作按钮
    /// </summary>
    public void OnShowFriendItems()
    {
        // Nothing happens for an empty row or for the local player's own row.
        if (m_PlayerInfo != null && m_PlayerInfo.m_RoleId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            FriendInfo friend = new Protocols.FriendInfo();
            friend.id = m_PlayerInfo.m_RoleId;
            friend.isVIP = m_PlayerInfo.m_IsVip;
            friend.vipLevel = m_PlayerInfo.m_VipLevel;
            friend.level = m_PlayerInfo.m_Level;
            friend.sex = m_PlayerInfo.m_RoleSex;
            friend.name = m_PlayerInfo.m_RoleName;
            friend.headIcon = m_PlayerInfo.m_HeadUrl;
            friend.headFrameID = m_PlayerInfo.m_HeadFrameID;
            
            List<EOperateBtnId> btns = new List<EOperateBtnId>();
            // The kick button is offered only when the local role id matches the bride's or
            // groom's id.
            if (GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId == WeddingRoomLogic.Instance.m_BrideId || GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId == WeddingRoomLogic.Instance.m_GroomId)
            {
                btns.Add(EOperateBtnId.KickWaitRoom);
                CommonUI.Instance.OperatePanel.OnKickWaitRoomAction = KickWaitRoom;
            }
            
            // The invite button appears only if the local player's dance-group authority includes
            // CanInvite; its action captures this guest's id.
            if (MyDanceGroupData.s_MyDanceGroupData.GetMyAuthority().Contains(EDGJobAuthority.CanInvite))
            {
                btns.Add(EOperateBtnId.InviteDanceGroup);
                CommonUI.Instance.OperatePanel.OnInviteJoinDanceGroupAction = () => { GuildLogic.Instance.InviteJoinDanceGroup(friend.id); };
            }
            CommonUI.Instance.OperatePanel.InitView(EOperateFromType.WeddingRoom, btns, friend.id);
        }
    }
    /// <summary>
    /// 踢出等候室
    /// </summary>
    public void KickWaitRoom()
    {
        // A bride or groom cannot be kicked, and a bubble tip says so.
        if (m_PlayerInfo.m_PlayerStatus == EWeddingScenePlayerStatus.Bride || m_PlayerInfo.m_PlayerStatus == EWeddingScenePlayerStatus.Groom)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Wedding_CannotKick"));
        }
        else
        {
            PlayerKickPlayerInSceneReq req = new Protocols.PlayerKickPlayerInSceneReq();
            req.kickedPlayerId = m_PlayerInfo.m_RoleId;
            ClientNet.SendMessage(req);
            // Starts the common network wait, passing the failure reply and the kicked notice as
            // the two protocols to wait for.
            CommonUI.Instance.NetWaitControl.StartWaiting(new Protocols.ProtoID[] { ProtoID.CMD_SCENE_KICKPLAYER_INSCENE_FAIL_RSP, ProtoID.CMD_SCENE_PLAYER_ISKICKED_INSCENE_NTF });
        }
    }
    #endregion

    #region others
    /// <summary>
    /// 初始化身份下拉列表
    /// </summary>
    /// <returns></returns>
    List<EWeddingScenePlayerStatus> GetList()
    {
        List<EWeddingScenePlayerStatus> result = new List<EWeddingScenePlayerStatus>();
        EWeddingScenePlayerStatus role = EWeddingScenePlayerStatus.None;
        // Males are offered Groomsman and everyone else Bridesmaid; Guest and Audiance always
        // follow.
        if (m_PlayerInfo.m_RoleSex == ESex.Male)
        {
            role = EWeddingScenePlayerStatus.Groomsman;
        }
        else
        {
            role = EWeddingScenePlayerStatus.Bridesmaid;
        }
        result.Add(role);
        result.Add(EWeddingScenePlayerStatus.Guest);
        result.Add(EWeddingScenePlayerStatus.Audiance);


        // The current status moves to the front, so a male Guest gets Guest, Groomsman, Audiance.
        // A status outside the list is logged and the order is left as built.
        if (result.Contains(m_PlayerInfo.m_PlayerStatus))
        {
            result.Remove(m_PlayerInfo.m_PlayerStatus);
            result.Insert(0, m_PlayerInfo.m_PlayerStatus);
        }
        else
        {
            GlobalFunc.LogError("status error " + m_PlayerInfo.m_PlayerStatus);
        }

        return result;
    }
    #endregion
}
