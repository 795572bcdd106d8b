/*
 * Shows one nearby player. InitItem fills the widgets from a NearPlayerInfo, marks players who are
 * already friends, stores the info, and activates the row even when userInfo is null.
 * OnClickExpend later uses the stored info to open the shared operate panel. It adds a dance-group
 * invite button when the local player holds the CanInvite authority. OnDisable releases the face
 * image.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 附近的人条目
/// </summary>

public class NearPlayerItem : MonoBehaviour
{
    [SerializeField]
    private FaceItem m_FaceItem;         // 头像

    [SerializeField]
    private Text m_RemarksName;          // 备注姓名

    [SerializeField]
    private Text m_Level;                // 等级

    [SerializeField]
    private Image m_ImgVip;                 // VIP

    [SerializeField]
    private Image m_ImgSex;

    [SerializeField]
    private Text m_TxtDistance;

    [SerializeField]
    private Image m_FriendNotice;

    private NearPlayerInfo m_NearPlayerInfo;

    public void InitItem(NearPlayerInfo playerInfo)
    {
        // With a null userInfo the stored info is cleared, so OnClickExpend returns early. The row
        // is still activated below, showing whatever the widgets last held.
        if(playerInfo.userInfo != null)
        {
            m_NearPlayerInfo = playerInfo;
            m_RemarksName.text = playerInfo.userInfo.name;
            m_Level.text = SystemTips.GetTipsContent("All_Level") + playerInfo.userInfo.level;
            // Sex and VIP arrive as raw numbers and are converted here: sex is cast to ESex, and
            // VIP counts as true only when isvip equals 1.
            m_ImgSex.sprite = CommonUI.Instance.GetSexSmallSprite((ESex)playerInfo.userInfo.sex);
            m_ImgSex.SetNativeSize();
            m_ImgVip.sprite = CommonUI.Instance.GetVipSmallSprite(playerInfo.userInfo.isvip==1, playerInfo.userInfo.viplevel);
            m_ImgVip.SetNativeSize();
            m_ImgVip.gameObject.SetActive(playerInfo.userInfo.isvip == 1);
            m_FaceItem.InitImageItem(playerInfo.userInfo.roleid, (ESex)playerInfo.userInfo.sex, playerInfo.userInfo.headicon, playerInfo.userInfo.headFrameID);
            // Distances of 1000 and above are shown in km without rounding, e.g. 1500 becomes
            // 1.5km. Smaller values keep the raw number with m, e.g. 850m.
            if (playerInfo.Distance >= 1000)
            {
                m_TxtDistance.text = (playerInfo.Distance / 1000f).ToString()+"km";
            }
            else
            {
                m_TxtDistance.text = playerInfo.Distance.ToString()+"m";
            }

            // The friend notice marks only players already in the Friend relation; strangers and
            // blacklisted players hide it.
            ERelationType relationType = FriendLogic.Instance.GetRelationById(playerInfo.userInfo.roleid);

            if (relationType == ERelationType.Friend)
            {
              m_FriendNotice.gameObject.SetActive(true);
            }
            else {
            
              m_FriendNotice.gameObject.SetActive(false);
            }
        }
        else
        {
            m_NearPlayerInfo = null;
            GlobalFunc.LogError("userinfo is null");
        }
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 点击邀请会打开操作菜单
    /// </summary>

    public void OnClickExpend()
    {
        if (m_NearPlayerInfo == null || m_NearPlayerInfo.userInfo == null)
        {
            return;
        }
        FriendInfo friendinfo = new FriendInfo();

        friendinfo.headIcon = m_NearPlayerInfo.userInfo.headicon;
        friendinfo.id = m_NearPlayerInfo.userInfo.roleid;
        friendinfo.isVIP = m_NearPlayerInfo.userInfo.isvip==1;
        friendinfo.vipLevel = m_NearPlayerInfo.userInfo.viplevel ;
        friendinfo.sex = (ESex)m_NearPlayerInfo.userInfo.sex;
        friendinfo.level= m_NearPlayerInfo.userInfo.level;
        friendinfo.name = m_NearPlayerInfo.userInfo.name;
        friendinfo.headFrameID = m_NearPlayerInfo.userInfo.headFrameID;
        
        // No ChangeRemarkName button is added here. A player without invite authority therefore
        // passes an empty list, not null, to InitView.
        var operates = new System.Collections.Generic.List<EOperateBtnId>{};
        if (MyDanceGroupData.s_MyDanceGroupData.GetMyAuthority().Contains(EDGJobAuthority.CanInvite))
        {
            operates.Add(EOperateBtnId.InviteDanceGroup);

            // The callback captures friendinfo.id, which holds the nearby player's roleid.
            CommonUI.Instance.OperatePanel.OnInviteJoinDanceGroupAction = () =>
            {
                GuildLogic.Instance.InviteJoinDanceGroup(friendinfo.id);
            };
        }

            CommonUI.Instance.OperatePanel.InitView(EOperateFromType.Friend, operates, friendinfo.id);
    }
    private void OnDisable()
    {
        // The face image is released whenever the row is hidden, and InitItem sets it up again
        // through InitImageItem.
        m_FaceItem.RelaseImage();
    }
}
