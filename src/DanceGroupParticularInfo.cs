/*
 * Shows the detail panel for one dance group and decides which join control the player sees.
 * InitDanceGroupParticlar fills every field and caches the group's base info, which OnChatDGleader
 * reads later, so it must run before that handler. RefrechDGParticlar updates only the apply and
 * cancel buttons after the applied state changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class DanceGroupParticularInfo : MonoBehaviour 
{
    [SerializeField]
    Image m_DGBadge = null;
    [SerializeField]
    Text m_DGName = null;
    [SerializeField]
    Text m_DGID = null;
    [SerializeField]
    Text m_DGLevel = null;
    [SerializeField]
    Text m_DGLeaderName = null;
    [SerializeField]
    Text m_CreateTime = null;
    [SerializeField]
    Text m_DGCount = null;
    [SerializeField]
    Text m_DGHonor = null;
    [SerializeField]
    Text m_DGRankText = null;
    [SerializeField]
    Image m_DGRankImage = null;
    [SerializeField]
    Text m_LastWeekBoom = null;
    [SerializeField]
    Text m_Summary = null;


    [SerializeField]
    GameObject m_ApplyDGButton = null;
    [SerializeField]
    GameObject m_CancelApplyButton = null;
    [SerializeField]
    GameObject m_GrayApplyBtn = null; //已有舞团时  灰色不可用的加入按钮
    [SerializeField]
    Image m_VipState = null; //vip标志
    /// <summary>
    /// Cached by InitDanceGroupParticlar for the leader check and the chat target.
    /// </summary>
    private DanceGroupBaseInfo m_Info;
    public Sprite[] m_BadgeSprites = new Sprite[3];
    public Sprite[] m_RankSprites = new Sprite[3];

    public void InitDanceGroupParticlar(BasicDanceGroup info)
    {
        m_Info = info.DanceGroupInfo;  
        m_DGName.text = info.DanceGroupInfo.name;
        // badgeIndex is 1-based, so badge 1 uses sprite entry 0.
        m_DGBadge.sprite = m_BadgeSprites[info.DanceGroupInfo.badgeIndex - 1];
        m_DGID.text = info.DanceGroupInfo.id.ToString();
        m_DGLevel.text = info.DanceGroupInfo.level.ToString();
        m_DGLeaderName.text = info.DanceGroupInfo.leaderName;
        // The label text comes first. The creation date's year, month and day are then passed as
        // arguments to the All_YYYYMMDD tip text.
        m_CreateTime.text = SystemTips.GetTipsContent("Guild_CreateTimeLabel") + SystemTips.GetTipsContent("All_YYYYMMDD", new string[] { info.DanceGroupInfo.createTime.Year.ToString(),info.DanceGroupInfo.createTime.Month.ToString(),info.DanceGroupInfo.createTime.Day.ToString() });
        m_DGCount.text = info.DanceGroupInfo.memberCount.ToString() + '/' + info.DanceGroupInfo.MaxMemberCount.ToString();
        m_DGHonor.text = info.DanceGroupInfo.curHonor.ToString(); ;
        int rank = info.DanceGroupInfo.rank;
        // Ranks 1 to 3 show sprite rank - 1 at native size, and any other rank is shown as text.
        if (rank <= 3)
        {
            m_DGRankImage.enabled = true;
            m_DGRankImage.sprite = m_RankSprites[rank-1];
            m_DGRankImage.SetNativeSize();
            m_DGRankText.enabled = false;
        }
        else
        {
            m_DGRankImage.enabled = false;
            m_DGRankText.enabled = true;
            m_DGRankText.text = rank.ToString();
        }
        m_LastWeekBoom.text = info.DanceGroupInfo.lastWeekBoom.ToString();
        m_Summary.text = info.DanceGroupInfo.summary;
        // When the player already belongs to a group, only the gray button is turned on. The apply
        // and cancel buttons are left in whatever state they were in.
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
        {
            m_GrayApplyBtn.SetActive(true);
        }
        else
        {
            m_GrayApplyBtn.SetActive(false);
            if (info.m_IsApplied)
            {
                m_ApplyDGButton.SetActive(false);
                m_CancelApplyButton.SetActive(true);
            }
            else
            {
                m_ApplyDGButton.SetActive(true);
                m_CancelApplyButton.SetActive(false);
            }
        }
        // Whether the VIP icon shows depends only on the leader's VIP flag. Its sprite comes from
        // CommonUI, chosen by VIP level.
        if(info.DanceGroupInfo.leaderIsVip)
        {
            m_VipState.sprite = CommonUI.Instance.GetVipBigSprite(info.DanceGroupInfo.leaderIsVip, info.DanceGroupInfo.leaderVipLevel);
            m_VipState.gameObject.SetActive(true);
        }
        else
        {
            m_VipState.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Does not touch the gray button, so the state set by InitDanceGroupParticlar still holds for
    /// it.
    /// </summary>
    public void RefrechDGParticlar(BasicDanceGroup info)
    {
        if (info.m_IsApplied)
        {
            m_ApplyDGButton.SetActive(false);
            m_CancelApplyButton.SetActive(true);
        }
        else
        {
            m_ApplyDGButton.SetActive(true);
            m_CancelApplyButton.SetActive(false);
        }
    }

    public void OnChatDGleader()
    {
        // A player who leads this group gets a tip instead of opening a chat with themselves.
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId == m_Info.leaderId)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Guild_YouAreTheLeader"), false);
            return;
        }
        FriendInfo info = new FriendInfo();
        info.id = m_Info.leaderId;
        info.name = m_Info.leaderName;
        info.sex = (ESex)m_Info.leaderSex;
        info.isVIP = m_Info.leaderIsVip;
        info.vipLevel = m_Info.leaderVipLevel;

        // An active FriendControl is retargeted in place. An inactive or missing one leads to
        // opening the friend window synchronously.
        FriendControl friendShow = FindObjectOfType<FriendControl>();
        if (friendShow != null)
        {
            if (friendShow.gameObject.activeSelf)
                friendShow.RefreshUI(info);
            else
                UIManager.ShowUISync(EWndID.UI_Friend, info, GlobalFunc.GetCurSceneWndID() );
        }
        else
        {
            UIManager.ShowUISync(EWndID.UI_Friend, info, GlobalFunc.GetCurSceneWndID());
        }
    }
}
