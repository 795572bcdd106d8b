/*
 * Fills the guild information panel from the shared dance-group data and keeps its controls in
 * step with the local member's authority. InitGuildInfo needs both the group info and the member's
 * own info; if either is missing, it logs and returns, leaving whatever the panel showed before.
 * It greys out disabled systems, sets the battle auto-apply control, writes the text fields, picks
 * the badge and etiquette sprites, sizes the honor bar and shows or hides the edit and dismiss
 * buttons. Public setters let other code update the summary, announcement and dismiss buttons
 * without a full refresh. While enabled, it also listens for guild-battle setting responses to
 * keep the auto-apply control current.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class MyGuildInfoView : MonoBehaviour {
    [SerializeField]
    private Image m_GuildBadge;
    [SerializeField]
    private Text m_GuildName;
    [SerializeField]
    private Text m_GuildID;
    [SerializeField]
    private Text m_GuildLevel;
    [SerializeField]
    private Text m_GuildLeaderName;
    [SerializeField]
    private Text m_CreateTime;
    [SerializeField]
    private Text m_GuildMemberCount;
    [SerializeField]
    private Text m_GuildResource;
    [SerializeField]
    private Text m_GuildRankText;
    [SerializeField]
    private Text m_GuildActivity;
    [SerializeField]
    private Text m_Summary;
    [SerializeField]
    private Text m_Announcement;
    [SerializeField]
    private Text m_HonorPecent;
    [SerializeField]
    private GameObject m_ModifyBadgeButton;
    [SerializeField]
    private GameObject m_ModifySummaryButton;
    [SerializeField]
    private GameObject m_ModifyAnnouncementButton;
    [SerializeField]
    private Button m_MangerJobButton;
    [SerializeField]
    private GameObject m_DissmissGuild;
    [SerializeField]
    private GameObject m_CancelDismiss;
    [SerializeField]
    private GameObject m_ExitGuild;
    [SerializeField]
    private ModifyTextView m_ModifyTextView;
    [SerializeField]
    private RectTransform m_ProgressMask;
    [SerializeField]
    private Sprite[] m_BadgeSprites;
    [SerializeField]
    private Text m_Etiquette;
    [SerializeField]
    private Image m_EtiquetteImg;
    [SerializeField]
    private Sprite[] m_EtiquetteSprites;
    [SerializeField]
    private GuildBattleApplyGroup m_GuildBattleApplyGroup;
    [SerializeField]
    private Image[] m_DonateImg;
    [SerializeField]
    private Image m_GuildMallImg;


    public void InitGuildInfo() {
        var guildInfo = MyDanceGroupData.s_MyDanceGroupData.GetMyDGInfo();

        if (guildInfo == null) {
            GlobalFunc.LogError("init guild info fail");
            return;
        }

        var memberInfo = MyDanceGroupData.s_MyDanceGroupData.GetMyDGMemberInfo();
        if (memberInfo == null) {
            GlobalFunc.LogError("my memberInfo is null");
            return;
        }

        SetSystemOnOff();

        m_GuildBattleApplyGroup.Init(memberInfo.WarAutoApplication);

        m_GuildName.text = guildInfo.DanceGroupInfo.name;
        // badgeIndex is treated as 1-based: index 1 selects the first sprite. An index of 0, or
        // one past the array length, fails here.
        m_GuildBadge.sprite = m_BadgeSprites[guildInfo.DanceGroupInfo.badgeIndex - 1];
        m_GuildID.text = guildInfo.DanceGroupInfo.id.ToString();
        m_GuildLevel.text = guildInfo.DanceGroupInfo.level.ToString();
        m_GuildLeaderName.text = guildInfo.DanceGroupInfo.leaderName;
        // The creation time is shown as year-month-day only.
        m_CreateTime.text = guildInfo.DanceGroupInfo.createTime.ToString("yyyy-MM-dd");
        m_GuildMemberCount.text = guildInfo.DanceGroupInfo.memberCount + "/"
                                  + guildInfo.DanceGroupInfo.MaxMemberCount;
        m_GuildResource.text = guildInfo.DanceGroupInfo.resource.ToString();
        m_Etiquette.text = guildInfo.DanceGroupInfo.etiquette.ToString();

        // Out-of-range etiquette levels fall back to level 1. With 5 sprites, level 0 or 6 shows
        // the first sprite, and level 3 shows the third.
        var showEtiquetteLevel = guildInfo.DanceGroupInfo.etiquetteLevel <= 0
                                        || guildInfo.DanceGroupInfo.etiquetteLevel > m_EtiquetteSprites.Length ? 1
                                            : guildInfo.DanceGroupInfo.etiquetteLevel;
        m_EtiquetteImg.sprite = m_EtiquetteSprites[showEtiquetteLevel - 1];

        m_HonorPecent.text = guildInfo.DanceGroupInfo.curHonor + "/" + guildInfo.DanceGroupInfo.maxHonor;
        var honorPercent = 0f;
        // A zero maximum leaves the bar empty instead of dividing by zero.
        if (guildInfo.DanceGroupInfo.maxHonor != 0) {
            honorPercent = guildInfo.DanceGroupInfo.curHonor
                                / (float)guildInfo.DanceGroupInfo.maxHonor;
        }
        // Only the width changes, and it scales linearly. For example, 50 of 200 honor gives 0.25,
        // and 312 * 0.25 is 78. The height is kept.
        m_ProgressMask.sizeDelta = new Vector2(312 * honorPercent, m_ProgressMask.sizeDelta.y);

        var showRank = guildInfo.DanceGroupInfo.rank;
        m_GuildRankText.text = showRank.ToString();
        m_GuildActivity.text = guildInfo.DanceGroupInfo.lastWeekBoom.ToString();
        m_Summary.text = guildInfo.DanceGroupInfo.summary;
        m_Announcement.text = guildInfo.DanceGroupInfo.announcement;
        // Only the leader can use the job management button. All other jobs see it disabled.
        m_MangerJobButton.interactable = MyDanceGroupData.s_MyDanceGroupData.GetMyDGMemberInfo().job == EDGJob.Leader;

        // Members with dismiss authority see either dismiss or cancel-dismiss, depending on the
        // group status, and never the exit button. Any status other than Normal or Dismissing
        // leaves these buttons as they were.
        if (MyDanceGroupData.s_MyDanceGroupData.GetMyAuthority().Contains(EDGJobAuthority.DismissDanceGroup)) {
            if (MyDanceGroupData.s_MyDanceGroupData.GetMyDGInfo().DanceGroupInfo.GroupStatus
                == DanceGroupStatus.Normal) {
                m_DissmissGuild.SetActive(true);
                m_ExitGuild.SetActive(false);
                m_CancelDismiss.SetActive(false);
            }
            else if (MyDanceGroupData.s_MyDanceGroupData.GetMyDGInfo().DanceGroupInfo.GroupStatus
                     == DanceGroupStatus.Dismissing) {
                m_DissmissGuild.SetActive(false);
                m_ExitGuild.SetActive(false);
                m_CancelDismiss.SetActive(true);
            }
        }
        else {
            // Members without that authority get the exit button. The cancel-dismiss button is not
            // touched in this branch.
            m_DissmissGuild.SetActive(false);
            m_ExitGuild.SetActive(true);
        }

        // Each edit button is shown only when the member's authority list holds the matching
        // right.
        SetModifyBadge();
        SetModifySummary();
        SetModifyAnnouncement();
    }


    /// <summary>
    /// Passes true to SetImgMaterial for each system that is switched off. The donate array must
    /// hold at least two images: resource donation first, then etiquette donation.
    /// </summary>
    public void SetSystemOnOff() {
        GlobalFunc.SetImgMaterial(m_DonateImg[0], !SystemOnOffData.IsOn(SystemOnOffType.GuildDonateRes));
        GlobalFunc.SetImgMaterial(m_DonateImg[1], !SystemOnOffData.IsOn(SystemOnOffType.GuildDonateEtiquette));
        GlobalFunc.SetImgMaterial(m_GuildMallImg, !SystemOnOffData.IsOn(SystemOnOffType.GuildMall));
    }

    public void SetModifyBadge() {
        m_ModifyBadgeButton.SetActive(MyDanceGroupData.s_MyDanceGroupData.GetMyAuthority()
                                                      .Contains(EDGJobAuthority.ModifyBadge));
    }

    /// <summary>
    /// Swaps to cancel-dismiss without reloading group data and without touching the exit button.
    /// </summary>
    public void SetDismissDGButton() {
        m_DissmissGuild.SetActive(false);
        m_CancelDismiss.SetActive(true);
    }

    public void SetCanleDismissDGButton() {
        m_DissmissGuild.SetActive(true);
        m_CancelDismiss.SetActive(false);
    }

    public void SetModifySummary() {
        m_ModifySummaryButton.SetActive(MyDanceGroupData.s_MyDanceGroupData.GetMyAuthority()
                                                        .Contains(EDGJobAuthority.ModifySummary));
    }

    public void SetModifyAnnouncement() {
        m_ModifyAnnouncementButton.SetActive(MyDanceGroupData.s_MyDanceGroupData.GetMyAuthority()
                                                             .Contains(EDGJobAuthority.ModifyAnnouncement));
    }

    /// <summary>
    /// Changes only the displayed text, not the stored group info. The next InitGuildInfo rewrites
    /// it from the data.
    /// </summary>
    public void SetDGSummary(string contact) {
        m_Summary.text = contact;
    }

    public void SetAnnouncement(string contact) {
        m_Announcement.text = contact;
    }


    public void OnClickModifySummary() {
        m_ModifyTextView.ShowView(EModifyType.DGModifySummary);
    }

    public void OnClickModifyAnnouncement() {
        m_ModifyTextView.ShowView(EModifyType.DGModifyAnnouncement);
    }

    private void OnHandleWarSettingRsp(DanceGroupWarSettingRsp rsp) {
        // Only the Auto setting type carries the auto-apply value. Other setting responses are
        // ignored here.
        if (rsp.settingType == EDanceGroupWarSettingType.Auto) {
            m_GuildBattleApplyGroup.Init(rsp.settting);
        }
    }


    private void OnEnable() {
        EventManager.AddL2UEventListener<DanceGroupWarSettingRsp>("L2U_GuildBattle_WarSettingRsp",
                                                                  OnHandleWarSettingRsp);
    }

    private void OnDisable() {
        EventManager.RemoveL2UEventListener<DanceGroupWarSettingRsp>("L2U_GuildBattle_WarSettingRsp",
                                                                     OnHandleWarSettingRsp);
    }
}
