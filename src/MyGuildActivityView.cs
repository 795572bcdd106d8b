/*
 * Fills the guild activity panel from the cached guild data and turns its clicks into server
 * requests or into calls to callbacks that an owner supplies. SetGuildActivity is the full
 * refresh. It shows either a done image or progress text for each activity and updates the battle
 * and boss buttons and the player's own guild figures. It then applies the feature switches, so a
 * disabled feature stays hidden whatever its data says. Entries that open detail views only send a
 * request carrying the player's guild id, and no reply is read here.
 */
using Protocols;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MyGuildActivityView : MonoBehaviour
{
    /// <summary>
    /// Enabled only after SetGuildActivity finds that the role has signed in today.
    /// </summary>
    [SerializeField] private Image m_SginInImage;
    [SerializeField] private Text m_SginInText;
    [SerializeField] private Text m_ActivityText;
    [SerializeField] private Image m_ActivityImage;
    [SerializeField] private Text m_MissionText;
    [SerializeField] private Image m_MissionImage;
    [SerializeField] private Text m_TaskText;
    [SerializeField] private Image m_TaskImage;
    [SerializeField] private Text m_DoodlePercentText;
    [SerializeField] private Image m_DoodleImage;
    /// <summary>
    /// Badge on the doodle entry, driven by RefreshDoodleRedPoint.
    /// </summary>
    [SerializeField] private GameObject m_DoodleImageNew;


    [SerializeField] private Text m_StatusName;
    [SerializeField] private Text m_MyContribution;
    [SerializeField] private Text m_TotalExploit;
    [SerializeField] private Text m_DailyExploit;

    [SerializeField]
    private Button m_DonateBtn;

    [SerializeField]
    private GuildBattleMenuButton m_GuildBattleBtn;
    [SerializeField]
    private GuildBossMenuButton m_GuildBossBtn;

    [SerializeField]
    private GameObject m_SignObj;
    [SerializeField]
    private GameObject m_DoodleObj;
    [SerializeField]
    private GameObject m_TaskObj;
    [SerializeField]
    private GameObject m_MissionObj;
    [SerializeField]
    private GameObject m_ActivityObj;
    [SerializeField]
    private GameObject m_EnvelopeObj;
    [SerializeField]
    private GameObject m_GuildBattleObj;
    [SerializeField]
    private GameObject m_GuildBossObj;
    [SerializeField]
    private Image m_DonateBtnImg;

    /// <summary>
    /// Callbacks stay null until the matching Set method is called, and every click handler that
    /// uses one does nothing while it is null.
    /// </summary>
    Action<string> m_IntroAction;
    Action m_GBWarAction;
    Action m_GBossAction;

    /// <summary>
    /// OnDonateBtnClick calls this with (true, EDonateType.Resource), and only when the donate
    /// feature switch is on.
    /// </summary>
    Action<bool, EDonateType> m_DonateBtnAction { get; set; }

    /// <summary>
    /// Looks up the intro text for the peerage key and hands it to the intro callback, which does
    /// the display.
    /// </summary>
    public void OnClickPeerageTipBtn()
    {
        if (null != this.m_IntroAction)
        {
            this.m_IntroAction(SystemTips.GetIntroContent("Guild_Peerage"));
        }
    }

    public void SetDonateAction(Action<bool, EDonateType> DonateAction)
    {
        this.m_DonateBtnAction = DonateAction;
    }

    public void SetIntroAction(Action<string> introAciton)
    {
        this.m_IntroAction = introAciton;
    }

    public void SetGBWarAction(Action GBWarAction)
    {
        this.m_GBWarAction = GBWarAction;
    }

    public void SetGBossAction(Action GBossAction)
    {
        this.m_GBossAction = GBossAction;
    }

    public void OnClickExploitTipBtn()
    {
        if (null != this.m_IntroAction)
        {
            this.m_IntroAction(SystemTips.GetIntroContent("Guild_Exploit"));
        }
    }

    public void OnClickContributionTipBtn()
    {
        if (null != this.m_IntroAction)
        {
            this.m_IntroAction(SystemTips.GetIntroContent("Guild_Contribution"));
        }
    }

    /// <summary>
    /// Each section below either shows its completion image or shows its progress as text. After
    /// the sections, the nested buttons, the self info, the feature switches and the doodle badge
    /// are refreshed in turn.
    /// </summary>
    public void SetGuildActivity()
    {
        //签到
        DanceGroupActivityBriefSignInBody ab = MyDanceGroupData.s_MyDanceGroupData.GetDGSignInBody();
        if (ab.IsRoleSignIn)
        {
            m_SginInImage.enabled = true;
            m_SginInText.text = SystemTips.GetTipsContent("SignIn_SignInBtnTextSigned");
        }
        else
        {
            m_SginInImage.enabled = false;
            m_SginInText.text = SystemTips.GetTipsContent("SignIn_SignInBtnTextNotSign");
        }

        //繁荣度
        DanceGroupActivityBriefBoomBody bb = MyDanceGroupData.s_MyDanceGroupData.GetDGProsperousBody();
        if (null != bb)
        {
            // The image needs a positive cap. With 50 points and a cap of 0 the text "50" is
            // shown, and with 120 points against a cap of 100 the image is shown instead.
            if (bb.WeeklyBoomPoints >= bb.maxWeeklyBoomPoints && 0 < bb.maxWeeklyBoomPoints)
            {
                m_ActivityImage.gameObject.SetActive(true);
                m_ActivityText.gameObject.SetActive(false);
            }
            else
            {
                m_ActivityText.gameObject.SetActive(true);
                m_ActivityText.text = bb.WeeklyBoomPoints.ToString();
                m_ActivityImage.gameObject.SetActive(false);
            }
        }

        //任务
        DanceGroupActivityBriefMissionBody cb = MyDanceGroupData.s_MyDanceGroupData.GetDGMissionBody();
        if (null != cb)
        {
            // With 3 done out of 5 the text reads "3/5", and at 5 of 5 the image replaces it. A
            // total of 0 never counts as done and shows "0/0".
            if (cb.CompletedCount >= cb.TotalCount && 0 < cb.TotalCount)
            {
                m_MissionImage.gameObject.SetActive(true);
                m_MissionText.gameObject.SetActive(false);
            }
            else
            {
                m_MissionImage.gameObject.SetActive(false);
                m_MissionText.gameObject.SetActive(true);
                m_MissionText.text = cb.CompletedCount + "/" + cb.TotalCount;
            }
        }
        else
        {
            // Only the Image component is switched off here, and the mission text keeps whatever
            // value it had before.
            m_MissionImage.enabled = false;
            GlobalFunc.LogError("DGMissionBody is Null!");
        }
        //涂鸦
        DanceGroupActivityBriefDoodleBody db = MyDanceGroupData.s_MyDanceGroupData.GetDoodleBody();
        if (null != db)
        {
            // The percent is shown as it comes, so 40 becomes "40%", and m_DoodleImage is hidden
            // in every case.
            m_DoodlePercentText.text = db.CompletedPercent + "%";
            m_DoodleImage.gameObject.SetActive(false);
        }
        else
        {
            GlobalFunc.LogError("DGDoodleBody is Null!");
        }

        //日常
        DanceGroupActivityBriefQuestBody gb = MyDanceGroupData.s_MyDanceGroupData.GetBriefQuestBody();
        if (null != gb)
        {
            if (gb.CompletedCount >= gb.TotalCount && 0 < gb.TotalCount)
            {
                m_TaskImage.gameObject.SetActive(true);
                m_TaskText.gameObject.SetActive(false);
            }
            else
            {
                m_TaskImage.gameObject.SetActive(false);
                m_TaskText.gameObject.SetActive(true);
                m_TaskText.text = gb.CompletedCount + "/" + gb.TotalCount;
            }
        }
        else
        {
            GlobalFunc.LogError("DGQuestBody is Null!");
        }

        RefreshGBWarObj();

        OnSetGuildSelfInfo();

        RefreshGBossBtn();

        // Runs after the data sections so that the switches decide the final visibility of each
        // entry.
        SetSystemOnOff();
        RefreshDoodleRedPoint();
    }

    /// <summary>
    /// Each entry's container is active only while its switch is on. The donate button stays
    /// active, and only its image material is changed when the donate switch is off.
    /// </summary>
    public void SetSystemOnOff()
    {
        m_SignObj.SetActive(SystemOnOffData.IsOn(SystemOnOffType.GuildSign));
        m_DoodleObj.SetActive(SystemOnOffData.IsOn(SystemOnOffType.GuildDoodle));
        m_TaskObj.SetActive(SystemOnOffData.IsOn(SystemOnOffType.GuildTask));
        m_MissionObj.SetActive(SystemOnOffData.IsOn(SystemOnOffType.GuildMission));
        m_ActivityObj.SetActive(SystemOnOffData.IsOn(SystemOnOffType.GuildActivty));
        m_EnvelopeObj.SetActive(SystemOnOffData.IsOn(SystemOnOffType.GuildRedEnvelopes));
        m_GuildBattleObj.SetActive(SystemOnOffData.IsOn(SystemOnOffType.GuildBattle));
        m_GuildBossObj.SetActive(SystemOnOffData.IsOn(SystemOnOffType.GuildBoss));

        // The second argument is true when the donate feature is switched off.
        GlobalFunc.SetImgMaterial(m_DonateBtnImg, !SystemOnOffData.IsOn(SystemOnOffType.GuildDonateRes));
    }

    /// <summary>
    /// Contribution, merits and status come from the player's member record. The daily figure comes
    /// from the group data instead.
    /// </summary>
    public void OnSetGuildSelfInfo()
    {
        DGMemberInfo myDGMemberInfo = MyDanceGroupData.s_MyDanceGroupData.GetMyDGMemberInfo();
        this.m_StatusName.text = myDGMemberInfo.statusName;
        this.m_DailyExploit.text = MyDanceGroupData.s_MyDanceGroupData.DailyExploit.ToString();
        this.m_MyContribution.text = myDGMemberInfo.contribution.ToString();
        this.m_TotalExploit.text = myDGMemberInfo.merits.ToString();
    }

    /// <summary>
    /// Asks for the first page of sign-in records for the player's current guild.
    /// </summary>
    public void OnShowSignInBox()
    {
        GetDGActivitySignInInfoReq req = new GetDGActivitySignInInfoReq();
        req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        req.PageIndex = 1;
        ClientNet.SendMessage(req);
    }

    public void OnShowActivityBox()
    {
        GetDGActivityBoomInfoReq req = new GetDGActivityBoomInfoReq();
        req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        ClientNet.SendMessage(req);
    }

    public void OnShowMission()
    {
        GetDGActivityMissionInfoReq req = new GetDGActivityMissionInfoReq();
        req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        ClientNet.SendMessage(req);

    }

    public void OnShowDoodle()
    {
        GetDGActivityDoodleInfoReq req = new GetDGActivityDoodleInfoReq();
        req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        ClientNet.SendMessage(req);
    }

    public void OnShowGBWar()
    {
        if (null != m_GBWarAction)
            m_GBWarAction();
    }

    public void OnShowGBoss()
    {
        if (null != m_GBossAction)
            m_GBossAction();
    }

    public void OnShowEnvelopeView()
    {
        // The flag and index are fixed at false and 0. Because no listener is required, the
        // broadcast still goes through quietly when nothing is subscribed.
        EventManager.BroadcastU2UEvent<bool, int>("U2U_Guild_OnShowEnveopeView", false, 0, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void OnShowQuest()
    {
        // Opens the quest window with the daily filter applied.
        UIManager.ShowUISync(EWndID.UI_Quest, EQuestFIlterType.Daily);
    }

    public void OnDonateBtnClick()
    {
        // The button can still be clicked while the feature is off, so the switch is checked again
        // here and a tip is shown instead of calling the callback.
        if (!SystemOnOffData.IsOn(SystemOnOffType.GuildDonateRes))
        {
            SystemOnOffData.NotAvailableTip();
            return;
        }

        if (null != this.m_DonateBtnAction)
            this.m_DonateBtnAction(true, EDonateType.Resource);
    }

    /// <summary>
    /// Copies the logic's state into the button whenever the two differ. It also copies it when the
    /// button is in Prepare or None, even if the states match.
    /// </summary>
    void RefreshGBWarObj()
    {
        //新状态
        if (this.m_GuildBattleBtn.GuildBattleState == DanceGroupWarPhase.Prepare
            || this.m_GuildBattleBtn.GuildBattleState == DanceGroupWarPhase.None
            || this.m_GuildBattleBtn.GuildBattleState != GuildBattleLogic.Instance.State)
        {
            this.m_GuildBattleBtn.GuildBattleState = GuildBattleLogic.Instance.State;
        }
        //倒计时
        if (GuildBattleLogic.Instance.State == DanceGroupWarPhase.Start)
        {
            // The seconds left are the time until StartEndTime on the server clock, cut to a whole
            // number and floored at zero. For example, 90.7 seconds left shows 90, and a passed
            // end time shows 0.
            this.m_GuildBattleBtn.SetTimeText(Mathf.Max((int)(GuildBattleLogic.Instance.StartEndTime.Subtract(ServerTime.Instance.CurServerTime).TotalSeconds), 0));
        }
    }

    /// <summary>
    /// Follows the same rule as the battle button, with SelectBoss and None always taking the
    /// logic's state. No countdown is set here.
    /// </summary>
    void RefreshGBossBtn()
    {
        //新状态
        if (this.m_GuildBossBtn.GuildBossState == GuildBossPhase.SelectBoss
            || this.m_GuildBossBtn.GuildBossState == GuildBossPhase.None
            || this.m_GuildBossBtn.GuildBossState != GuildBossLogic.Instance.State)
        {
            this.m_GuildBossBtn.GuildBossState = GuildBossLogic.Instance.State;
        }
    }

    public void RefreshDoodleRedPoint()
    {
        // The badge is shown exactly when the group data reports a drawable doodle reward.
        this.m_DoodleImageNew.SetActive(MyDanceGroupData.s_MyDanceGroupData.HaveDrawReward());
    }
}
