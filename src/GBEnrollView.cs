/*
 * Runs the guild battle enrollment panel inside a GBBox parent. ShowView picks one of three
 * states. A player without a dance group gets the expired view and a tip that opens the guild
 * lobby. A guild that missed enrollment once the Prepare phase has begun also gets the expired
 * view. Otherwise the panel shows a countdown with sign-up and urge buttons. Update ticks that
 * countdown every frame and either switches to the expired view or moves the phase to Prepare and
 * closes. SetParent has to be called before closing, urging or opening tips, because those calls
 * go through m_Parent.
 */
using System;
using UnityEngine;
using Protocols;
using UnityEngine.UI;

public class GBEnrollView : MonoBehaviour
{
    [SerializeField]
    Image m_SignUpButtonImg;
    [SerializeField]
    Button m_SignUpButton;
    [SerializeField]
    Button m_UrgeButton;
    [SerializeField]
    Text m_SignUpText;
    [SerializeField]
    Text m_UrgeButtonText;
    [SerializeField]
    Text m_TimeObj;
    [SerializeField]
    Text m_Time;
    [SerializeField]
    private GameObject m_ExpiredObj;

    /// <summary>
    /// When false, HideView neither sends the enroll-UI request nor deactivates this object; it
    /// only hides the parent.
    /// </summary>
    bool m_IsNeedNet = true;
    GBBox m_Parent;

    public void ShowView(bool isNeedNet = true)
    {
        m_IsNeedNet = isNeedNet;
        if (!GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
        {
            SetExpired();
            // The tip's OK callback opens the guild lobby over the world window.
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("GuildBattle_NoGuildTip"), String.Empty), delegate
            {
                UIManager.ShowUISync(EWndID.UI_GuildLobby, null, EWndID.UI_World);
            });
            gameObject.SetActive(true);
            return;
        }
        // This relies on the enum order: Prepare and every later phase count as past enrollment.
        if (GuildBattleLogic.Instance.State >= DanceGroupWarPhase.Prepare && !GuildBattleLogic.Instance.IsEnroll)
        {
            SetExpired();
            gameObject.SetActive(true);
            return;
        }
        m_SignUpButton.gameObject.SetActive(true);
        m_TimeObj.gameObject.SetActive(true);
        if (GuildBattleLogic.Instance.IsEnroll)
        {
            m_ExpiredObj.SetActive(false);
            // Once the guild is enrolled, the urge button is reused to open the dispatch member
            // list; OnClickUgreBtn checks IsEnroll the same way.
            m_UrgeButton.gameObject.SetActive(true);
            m_SignUpButton.interactable = false;
            m_SignUpText.text = SystemTips.GetTipsContent("GuildBattle_MenuButtonText_Enrolled");
            m_UrgeButtonText.text = SystemTips.GetTipsContent("GuildBattle_DispatchList");
            m_TimeObj.text = SystemTips.GetTipsContent("GuildBattle_LeftTimeTillPrepare");
        }
        else
        {
            m_ExpiredObj.SetActive(false);
            m_SignUpText.text = SystemTips.GetTipsContent("GuildBattle_GuildToEnroll");
            m_UrgeButtonText.text = SystemTips.GetTipsContent("GuildBattle_UrgeLeader");
            m_TimeObj.text = SystemTips.GetTipsContent("GuildBattle_LeftTimeTillEnrollEnd");
            // Only the leader or vice leader can press sign-up. Other members get the urge button
            // in its place.
            if (GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupJobPosition == EDGJob.Leader || GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupJobPosition == EDGJob.ViceLeader)
            {
                m_SignUpButton.interactable = true;
                m_UrgeButton.gameObject.SetActive(false);
            }
            else
            {
                m_SignUpButton.interactable = false;
                m_UrgeButton.gameObject.SetActive(true);
            }
        }
        // The return value is ignored here. If the time has already run out, the next Update
        // applies the expired or closing path.
        RefreshTime();
        gameObject.SetActive(true);
    }
    public void SetParent( GBBox parent)
    {
        m_Parent = parent;
    }
    public void OnClickEnrollBtn()
    {
        DanceGroupWarEnrollReq req = new DanceGroupWarEnrollReq();
        ClientNet.SendMessage(req);
    }

    public void OnClickUgreBtn()
    {
        if (GuildBattleLogic.Instance.IsEnroll)
        {
            m_Parent.OpenMemberListBox();
        }
        else
        {
            // The urge is posted as a chat link of type UgreGuildLeader to the dance group
            // channel, then a success tip is shown.
            var textInfo = ChatLinkData.GenLinkStr(EChatLinkType.UgreGuildLeader, SystemTips.GetTipsContent("GuildBattle_UrgeLeaderEnrollTip"), String.Empty);
            ChatLogic.Instance.SendPlayerChatReq(EChatChannel.DanceGroup, false, 0ul, textInfo, String.Empty, 0);
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("GuildBattle_UrgeSendSuccessTip"), String.Empty));
        }
    }
    public void OnClickCloseBtn()
    {
        HideView();
    }
    public void HideView()
    {
        if (m_IsNeedNet)
        {
            ClientNet.SendMessage(new DanceGroupWarOpenEnrollUIReq());
            gameObject.SetActive(false);
        }
        m_Parent.HideView();
    }

    public void OnClickTipsBtn()
    {
        m_Parent.OpenTipBox( SystemTips.GetIntroContent("GuildBattle_EnrollView"));
    }
    public void SetExpired()
    {
        m_SignUpButton.gameObject.SetActive(false);
        m_UrgeButton.gameObject.SetActive(false);
        m_TimeObj.gameObject.SetActive(false);
        m_ExpiredObj.SetActive(true);
    }
    void Update()
    {
        if (!GuildBattleLogic.Instance.IsEnroll)
        {
            // After enrollment ends without sign-up, this keeps reapplying the expired view every
            // frame.
            if (!RefreshTime())
            {
                SetExpired();
            }
        }
        else
        {
            if (!RefreshTime())
            {
                // The phase is advanced locally before closing, so the next ShowView takes the
                // expired-or-prepare check.
                GuildBattleLogic.Instance.State = DanceGroupWarPhase.Prepare;
                HideView();
            }
        }
    }
    bool RefreshTime()
    {
        // The countdown target is the prepare start for an enrolled guild and the enrollment end
        // otherwise.
        DateTime dt = GuildBattleLogic.Instance.IsEnroll ? GuildBattleLogic.Instance.PrepareBeginTime : GuildBattleLogic.Instance.EnrollEndTime;
        TimeSpan span = dt - ServerTime.Instance.CurServerTime;
        double totalSeconds = span.TotalSeconds;
        if (totalSeconds > 0)
        {

            // For 3725 seconds left, hour is 1, minute is (3725 - 3600) / 60 = 2 and second is 5,
            // giving "01:02:05". The int casts drop fractions, so 0.4 seconds shows 00:00:00 yet
            // still returns true.
            int hour = (int)totalSeconds / (60 * 60);
            int minute = ((int)totalSeconds - hour * 3600) / 60;
            int second = (int)totalSeconds - hour * 3600 - minute * 60;
            m_Time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
            return true;
        }
        return false;
    }
}
