/*
 * BusinessCardInfo carries a player's display data, and BusinessCardItem draws it as a card. When
 * the card is clicked, it builds the operation buttons allowed against that player and opens the
 * shared operate panel with them. Each button added is paired with a callback assigned on
 * CommonUI.Instance.OperatePanel, and most of these callbacks are methods of this card that read
 * m_CardInfo when they run. RefreshUI must therefore be called before a click. ClearData empties
 * the card for reuse.
 */
using System;
using Protocols;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BusinessCardInfo
{
    public ulong RoleId { get; set; }
    public bool IsVIP { get; set; }
    public int Level { get; set; }

    public string RoleName { get; set; }

    public Protocols.ESex Sex { get; set; }

    public int VIPLevel { get; set; }

    public string HeadIcon { get; set; }

    public uint HeadFrameID { get; set; }

    /// <summary>
    /// Copies each property by value into a new instance, so the card keeps its own record that
    /// later edits to the caller's object do not change.
    /// </summary>
    public BusinessCardInfo CloneSelf()
    {
        BusinessCardInfo clone = new BusinessCardInfo();
        clone.RoleId = this.RoleId;
        clone.IsVIP = this.IsVIP;
        clone.Level = this.Level;
        clone.RoleName = this.RoleName;
        clone.Sex = this.Sex;
        clone.VIPLevel = this.VIPLevel;
        clone.HeadIcon = this.HeadIcon;
        clone.HeadFrameID = this.HeadFrameID;
        return clone;
    }
}

public class BusinessCardItem : MonoBehaviour
{
    [SerializeField] private Text m_PlayerLvText;
    [SerializeField] private Text m_RoleNameText;
    [SerializeField] private Image m_PlayerVip;
    [SerializeField] private FaceItem m_FaceItem;
    [SerializeField] private Sprite[] m_BGSprList;
    [SerializeField] private Image m_BGImg;
    [SerializeField] private Button m_BtnExpand;
    [SerializeField] private Image m_SexImg;

    private BusinessCardInfo m_CardInfo { get; set; }

    public void InitTemplate(RectTransform pTrans)
    {
        RectTransform rectTrans = GetComponent<RectTransform>();
        rectTrans.SetParent(pTrans);
        rectTrans.anchoredPosition3D = Vector3.zero;
        rectTrans.localRotation = Quaternion.identity;
        rectTrans.localScale = Vector3.one;
    }

    public void RefreshUI(BusinessCardInfo cardInfo)
    {
        // A copy is stored because the click handlers and panel callbacks read m_CardInfo later,
        // not the caller's object.
        this.m_CardInfo = cardInfo.CloneSelf();
        this.m_RoleNameText.text = cardInfo.RoleName;
        this.m_PlayerLvText.text = SystemTips.GetTipsContent("All_Level") + cardInfo.Level;

        if (m_CardInfo.IsVIP)
        {
            this.m_PlayerVip.gameObject.SetActive(true);
            this.m_PlayerVip.sprite = CommonUI.Instance.GetVipSmallSprite(m_CardInfo.IsVIP, m_CardInfo.VIPLevel);
            this.m_PlayerVip.SetNativeSize();
        }
        else
        {
            this.m_PlayerVip.gameObject.SetActive(false);
        }
        m_FaceItem.InitImageItem(cardInfo.RoleId, cardInfo.Sex, cardInfo.HeadIcon, cardInfo.HeadFrameID);
        m_SexImg.sprite = CommonUI.Instance.GetSexSmallSprite(cardInfo.Sex);
        m_SexImg.SetNativeSize();
        // The card for the local player uses the first background sprite and hides the expand
        // button, while any other player gets the second sprite. m_BGSprList needs at least two
        // entries.
        if (m_CardInfo.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            this.m_BtnExpand.gameObject.SetActive(false);
            this.m_BGImg.sprite = m_BGSprList[0];
        }
        else
        {
            this.m_BtnExpand.gameObject.SetActive(true);
            this.m_BGImg.sprite = m_BGSprList[1];
        }
    }

    public void OnClickPlayerInfo()
    {
        // Clicking your own card does nothing.
        if (m_CardInfo.RoleId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            List<EOperateBtnId> operateBtns = new List<EOperateBtnId>();
            WaitRoomPlayerInfo waitRoomInfo = WaitRoomLogic.waitRoomlogic.GetPlayerById(m_CardInfo.RoleId);
            WeddingRoomPlayer weddingRoomInfo = WeddingRoomLogic.Instance.GetPlayerById(m_CardInfo.RoleId);
            // The lambda reads m_CardInfo when the invite is chosen, so it targets whoever this
            // card shows at that moment.
            if (MyDanceGroupData.s_MyDanceGroupData.GetMyAuthority().Contains(EDGJobAuthority.CanInvite))
            {
                operateBtns.Add(EOperateBtnId.InviteDanceGroup);
                CommonUI.Instance.OperatePanel.OnInviteJoinDanceGroupAction = () =>
                {
                    GuildLogic.Instance.InviteJoinDanceGroup(m_CardInfo.RoleId);
                };
            }

            // Only the current scene adds scene-specific buttons. Outside the wait room and
            // wedding room, only the invite button can appear.
            if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCEWAITROOM)
            {
                operateBtns.AddRange(GetWaitRoomEOperateBtns());
            }
            else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WEDDINGROOM)
            {
                operateBtns.AddRange(GetWeddingRoomEOperateBtns());
            }

            FriendInfo friendInfo = new FriendInfo();
            friendInfo.id = m_CardInfo.RoleId;
            friendInfo.isLover = CoupleLogic.Instance.IsMyLover(m_CardInfo.RoleId);
            friendInfo.isVIP = m_CardInfo.IsVIP;
            friendInfo.level = m_CardInfo.Level;
            friendInfo.name = m_CardInfo.RoleName;
            friendInfo.sex = m_CardInfo.Sex;
            friendInfo.vipLevel = m_CardInfo.VIPLevel;
            friendInfo.headIcon = m_CardInfo.HeadIcon;
            friendInfo.headFrameID = m_CardInfo.HeadFrameID;           

            // The panel source type comes from which room logic knows the player, checked in the
            // order wait room, then wedding room. If neither lists the player, the type is None.
            if (waitRoomInfo != null)
            {
                CommonUI.Instance.OperatePanel.InitView(EOperateFromType.WaitingRoom, operateBtns, friendInfo.id);
            }
            else if (weddingRoomInfo != null)
            {
                CommonUI.Instance.OperatePanel.InitView(EOperateFromType.WeddingRoom, operateBtns, friendInfo.id);
            }
            else
            {
                CommonUI.Instance.OperatePanel.InitView(EOperateFromType.None, operateBtns, friendInfo.id);
            }
        }
    }

    /// <summary>
    /// Returns an empty list unless both the target and the local player are found in the wait
    /// room.
    /// </summary>
    private List<EOperateBtnId> GetWaitRoomEOperateBtns()
    {
        List<EOperateBtnId> operateBtns = new List<EOperateBtnId>();
        WaitRoomPlayerInfo waitRoomInfo = WaitRoomLogic.waitRoomlogic.GetPlayerById(m_CardInfo.RoleId);
        WaitRoomPlayerInfo selfInfo = WaitRoomLogic.waitRoomlogic.MyInfo;
        if (waitRoomInfo != null && selfInfo != null)
        {
            // A host can appoint the target to any status the target does not already have, kick
            // them, or make them host.
            if (selfInfo.PlayerInfo.bHost)
            {
                if (!waitRoomInfo.IsStatus(EDanceScenePlayerStatus.Judge))
                {
                    operateBtns.Add(EOperateBtnId.AppintJudge);
                    CommonUI.Instance.OperatePanel.OnAppointJudgeAction = AppiontJudge;
                }
                if (!waitRoomInfo.IsStatus(EDanceScenePlayerStatus.Audiance))
                {
                    operateBtns.Add(EOperateBtnId.AppintAudiance);
                    CommonUI.Instance.OperatePanel.OnAppiontAudianceAction = AppiontAudiance;
                }
                if (!waitRoomInfo.IsStatus(EDanceScenePlayerStatus.Dancer))
                {
                    operateBtns.Add(EOperateBtnId.AppointDancer);
                    CommonUI.Instance.OperatePanel.OnAppiontDancerAction = AppointDancer;
                }

                operateBtns.Add(EOperateBtnId.KickWaitRoom);
                CommonUI.Instance.OperatePanel.OnKickWaitRoomAction = KickWaitRoom;

                operateBtns.Add(EOperateBtnId.AppointHost);
                CommonUI.Instance.OperatePanel.OnAppointHostAction = OnAppointHost;
            }

            PlayerAttrData mySelfAttrData = new PlayerAttrData();
            mySelfAttrData.Merge(selfInfo.PlayerInfo.attrs.AttrsDict);

            PlayerAttrData targetAttrData = new PlayerAttrData();
            targetAttrData.Merge(waitRoomInfo.PlayerInfo.attrs.AttrsDict);

            // A non-host can still kick if they are VIP level 10 or higher and at least two levels
            // above the target. For example, level 12 against level 10 gives 12 - 10 = 2, so the
            // kick is offered, but against level 11 the gap is 1, so it is not.
            if (mySelfAttrData.IsVip && mySelfAttrData.VipLevel >= 10 && mySelfAttrData.VipLevel - targetAttrData.VipLevel >= 2)
            {
                // The Contains check stops a host from getting a second kick button, and a host
                // target is never offered to be kicked this way.
                if (!operateBtns.Contains(EOperateBtnId.KickWaitRoom) && !waitRoomInfo.PlayerInfo.bHost)
                {
                    operateBtns.Add(EOperateBtnId.KickWaitRoom);
                    CommonUI.Instance.OperatePanel.OnKickWaitRoomAction = KickWaitRoom;
                }
            }
        }

        return operateBtns;
    }

    private List<EOperateBtnId> GetWeddingRoomEOperateBtns()
    {
        List<EOperateBtnId> operateBtns = new List<EOperateBtnId>();

        // Only the bride or groom may kick other players from the wedding room.
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId == WeddingRoomLogic.Instance.m_BrideId ||
            GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId == WeddingRoomLogic.Instance.m_GroomId)
        {
            operateBtns.Add(EOperateBtnId.KickWaitRoom);
            CommonUI.Instance.OperatePanel.OnKickWaitRoomAction = KickWaitRoom;
        }

        return operateBtns;
    }

    void AppiontJudge()
    {
        SceneLogic.Instance.PlayerChangeStatusReq(m_CardInfo.RoleId, (int)EDanceScenePlayerStatus.Judge, true);
    }

    void AppiontAudiance()
    {
        SceneLogic.Instance.PlayerChangeStatusReq(m_CardInfo.RoleId, (int)EDanceScenePlayerStatus.Audiance, true);
    }

    void AppointDancer()
    {
        SceneLogic.Instance.PlayerChangeStatusReq(m_CardInfo.RoleId, (int)EDanceScenePlayerStatus.Dancer, true);
    }

    void KickWaitRoom()
    {
        PlayerKickPlayerInSceneReq kickPlayerInSceneReq = new PlayerKickPlayerInSceneReq();
        kickPlayerInSceneReq.kickedPlayerId = m_CardInfo.RoleId;
        ClientNet.SendMessage(kickPlayerInSceneReq);

        // Shows the network wait indicator until a reply arrives with either the kick-failure or
        // the player-kicked message.
        CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[] { ProtoID.CMD_SCENE_KICKPLAYER_INSCENE_FAIL_RSP, 
                ProtoID.CMD_SCENE_PLAYER_ISKICKED_INSCENE_NTF }, false);
    }
    void OnAppointHost()
    {
        WaitRoomPlayerInfo waitRoomInfo = WaitRoomLogic.waitRoomlogic.GetPlayerById(m_CardInfo.RoleId);

        // An audience member cannot become host, so a tip is shown and no request is sent.
        if (waitRoomInfo.IsStatus(EDanceScenePlayerStatus.Audiance))
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("AudianceCanNotAppointHost"), false);
        }
        else
        {
            SceneLogic.Instance.PlayerChangeStatusReq(m_CardInfo.RoleId, (int)EDanceScenePlayerStatus.SceneMaster, true);
        }
    }

    public void ClearData()
    {
        // Hides the card and drops its data. After this, a panel callback still bound to this card
        // would read a null m_CardInfo.
        gameObject.SetActive(false);

        this.m_CardInfo = null;
        this.m_FaceItem.RelaseImage();
    }
}
