/*
 * Fills one row of the guild member list from a DGMemberInfo: face, sex icon, name, level, job,
 * status, contribution, VIP badge, online or last-seen text, and a background sprite. Online state
 * comes from the friend list when the member is a friend, otherwise from the info itself. Turning
 * the row's toggle on refreshes MemberInfo from the group data and reports the row to
 * MyGuildControl.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class MyGuildMemberItem : MonoBehaviour
{
    [SerializeField]
    private FaceItem m_FaceItem;
    [SerializeField]
    private Image m_SexImage;
    [SerializeField]
    private Image m_BG;
    [SerializeField]
    private Text m_PlayerName;
    [SerializeField]
    private Text m_PlayerLevel;
    [SerializeField]
    private Text m_PlayerJob;
    [SerializeField]
    private Text m_PlayerStatus;
    [SerializeField]
    private Text m_Contribution;
    [SerializeField]
    private Text m_OnlineSituation;
    [SerializeField]
    private Sprite[] m_BgSprite;
    [SerializeField]
    private Image m_VipImg;
    private MyGuildControl m_MyGuildControl;

    public void InitMemberInfoElem(DGMemberInfo info, MyGuildControl control)
    {
        // The control is stored so OnToggleValueChange can report clicks back to it.
        this.m_MyGuildControl = control;
        this.MemberInfo = info;
        this.m_FaceItem.InitImageItem(info.id, !info.isMale ? ESex.FEMALE : ESex.MALE, info.headIcon, info.headFrameID);
        this.m_SexImage.sprite = CommonUI.Instance.GetSexSmallSprite(!info.isMale ? ESex.FEMALE : ESex.MALE);
        this.m_SexImage.SetNativeSize();
        this.m_SexImage.SetNativeSize();
        this.m_PlayerName.text = info.name;
        this.m_PlayerLevel.text = SystemTips.GetTipsContent("All_Level") + info.level;
        this.m_PlayerJob.text = MyDanceGroupData.s_MyDanceGroupData.GetDGJobName(info.job);
        this.m_PlayerStatus.text = info.statusName;
        this.m_Contribution.text = info.contribution.ToString();
        this.m_VipImg.sprite = CommonUI.Instance.GetVipSmallSprite(info.isVIP, info.vipLevel);
        this.m_VipImg.SetNativeSize();
        this.m_VipImg.gameObject.SetActive(info.isVIP);
        bool isOnline = false;
        // For a friend, WrapFriends is indexed by the id directly, so a friend relation must mean
        // an entry exists there.
        if (FriendLogic.Instance.GetRelationById(info.id) == ERelationType.Friend)
        {
            WrapFriendInfo wrapFriend = FriendLogic.Instance.WrapFriends[info.id];
            isOnline = wrapFriend.friendInfo.isOnline;
        }
        else
        {
            isOnline = info.isOnline;
        }
        if (isOnline)
        {
            this.m_OnlineSituation.text = SystemTips.GetTipsContent("Guild_MemberInfoOnline");
        }
        else
        {
            this.SetTimeToShow(info.logoutTime, this.m_OnlineSituation);
        }
        // Background index 0 marks the local player's own row, 1 an online member and 2 an offline
        // one, so m_BgSprite needs at least three sprites.
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId == info.id)
        {
            this.m_BG.sprite = this.m_BgSprite[0];
        }
        else
        {
            this.m_BG.sprite = !isOnline ? this.m_BgSprite[2] : this.m_BgSprite[1];
        }
    }

    /// <summary>
    /// Time is in seconds. Up to 60 (including zero and negatives) shows seconds, up to 3600 shows
    /// minutes, up to 86400 shows hours, up to 604800 shows days, and anything beyond shows the
    /// long-ago text. For example, 7300 shows 2 hours, truncated rather than rounded.
    /// </summary>
    private void SetTimeToShow(int time, Text UIText)
    {
        if (time <= 60)
        {
            UIText.text = time + SystemTips.GetTipsContent("Guild_MemberInfoSecondsAgo");
        }
        else if ((time <= 0xe10) && (time > 60))
        {
            int minute = this.GetMinute(time);
            UIText.text = minute + SystemTips.GetTipsContent("Guild_MemberInfoMinutesAgo");
        }
        else if ((time <= 0x15180) && (time > 0xe10))
        {
            int hour = this.GetHour(time);
            UIText.text = hour + SystemTips.GetTipsContent("Guild_MemberInfoHoursAgo");
        }
        else if ((time <= 0x93a80) && (time > 0x15180))
        {
            int day = this.GetDay(time);
            UIText.text = day + SystemTips.GetTipsContent("Guild_MemberInfoDaysAgo");
        }
        else if (time > 0x93a80)
        {
            UIText.text = SystemTips.GetTipsContent("Guild_MemberInfoLongTimeAgo");
        }
    }

    public void OnToggleValueChange(Toggle toggle)
    {
        if (toggle.isOn)
        {
            // Rows match by id. Each match replaces MemberInfo with the group data's entry and
            // calls OnMemberClick.
            for (int i = 0; i < MyDanceGroupData.s_MyDanceGroupData.GetCurMemberInfoList().Count; i++)
            {
                if (this.MemberInfo.id == MyDanceGroupData.s_MyDanceGroupData.m_DGMemberInfoList[i].id)
                {
                    this.MemberInfo = MyDanceGroupData.s_MyDanceGroupData.m_DGMemberInfoList[i];
                    this.m_MyGuildControl.OnMemberClick(this);
                }
            }
        }
    }

    /// <summary>
    /// Subtracting the remainder before dividing gives the whole count. For example, GetDay(200000)
    /// is 2.
    /// </summary>
    private int GetDay(int time)
    {
        return ((time - (time % 0x15180)) / 0x15180);
    }

    private int GetHour(int time)
    {
        return ((time - (time % 0xe10)) / 0xe10);
    }

    private int GetMinute(int time)
    {
        return ((time - (time % 60)) / 60);
    }

    public DGMemberInfo MemberInfo { get; set; }
}
