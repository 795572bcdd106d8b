/*
 * Shows one row of the guild invitation list. InitItem fills in the name, level, face, sex, VIP
 * badge and a scene-status icon from a FriendInfo, and keeps the owning GuildInvitationView. An
 * invite goes through that view, which applies a per-player cooldown before GuildLogic sends the
 * request.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class GuildInvitationItem : MonoBehaviour
{

    [SerializeField] FaceItem m_FaceItem;       //头像

    [SerializeField] Text m_NameText;           //昵称
    [SerializeField] Text m_LevelText;          //等级
    [SerializeField] Image m_VipLevelImg;       //Vip
    [SerializeField] Image m_SexImg;            //性别
    [SerializeField] Image m_StatusImage;       //邀请状态


    /// <summary>
    /// Index 0 is shown for inSceneState 2 and index 1 for inSceneState 4.
    /// </summary>
    public Sprite[] m_StatusSprites = new Sprite[2];

    private GuildInvitationView m_InvitationView;

    private Protocols.FriendInfo m_PlayerInfo;

    /************************************************************************/
    /* 机能函数                                                             */
    /************************************************************************/

    public void InitItem(int index, Protocols.FriendInfo playerInfo, GuildInvitationView invitationView)
    {
        m_PlayerInfo = playerInfo;
        m_InvitationView = invitationView;

        m_NameText.text = playerInfo.name;
        m_LevelText.text = SystemTips.GetTipsContent("All_Level") + playerInfo.level;
        m_FaceItem.InitImageItem(playerInfo.id, playerInfo.sex, playerInfo.headIcon, playerInfo.headFrameID);
        m_SexImg.sprite = CommonUI.Instance.GetSexSmallSprite(playerInfo.sex);
        m_SexImg.SetNativeSize();
        // The VIP image is shown only for VIP players; for everyone else it is hidden.
        if (playerInfo.isVIP)
        {
            m_VipLevelImg.gameObject.SetActive(true);
            m_VipLevelImg.sprite = CommonUI.Instance.GetVipBigSprite(playerInfo.isVIP, playerInfo.vipLevel);
        }
        else
        {
            m_VipLevelImg.gameObject.SetActive(false);
        }
        //judge if player is in a scene
        if(playerInfo.position.sceneIndex != 0)
        {
            m_StatusImage.gameObject.SetActive(true);
            // A scene index of 0 hides the status icon. Inside a scene, only states 2 and 4 show
            // an icon, and any other state hides it.
            if (playerInfo.position.inSceneState == 2)
            {
                m_StatusImage.sprite = m_StatusSprites[0];
            }
            else if (playerInfo.position.inSceneState == 4)
            {
                m_StatusImage.sprite = m_StatusSprites[1];
            }
            else
            {
                m_StatusImage.gameObject.SetActive(false);
            }
        }
        else
        {
            m_StatusImage.gameObject.SetActive(false);
        }
    }

    public void OnExpandBtnClick()
    {
        
        Protocols.FriendInfo friendInfo = new Protocols.FriendInfo
        {
            id = m_PlayerInfo.id
            , name = m_PlayerInfo.name
            , headIcon = m_PlayerInfo.headIcon
            , sex = m_PlayerInfo.sex
            , isVIP = m_PlayerInfo.isVIP
            , vipLevel = m_PlayerInfo.vipLevel
            , level = m_PlayerInfo.level
            , headFrameID = m_PlayerInfo.headFrameID
        };

        // Opens the shared operate panel for this player and sends its invite action back to this
        // row, so the cooldown check in OnInviteBtnClick applies there too.
        CommonUI.Instance.OperatePanel.InitView(EOperateFromType.Invitation, null, friendInfo.id);
        CommonUI.Instance.OperatePanel.OnInviteJoinSceneAction = OnInviteBtnClick;
    }

    public void OnInviteBtnClick()
    {
        // The player is marked before the invite is sent. A second click within m_InviteInterval
        // seconds then shows the time-limit bubble instead of sending again.
        if (m_InvitationView.CanInvite(m_PlayerInfo.id))
        {
            m_InvitationView.MarkPlayerInvited(m_PlayerInfo.id);
            GuildLogic.Instance.InviteJoinDanceGroup(m_PlayerInfo.id);
        }
        else
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("InviteSceneTimeLimit"));
    }

    /// <summary>
    /// 刷新当前Item是否显示
    /// </summary>
    /// <param name="flag"></param>
    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
        if (visible == false)
        {
            // A hidden row releases its face image, and InitItem loads it again when the row is
            // reused.
            m_FaceItem.RelaseImage();
        }
    }
}
