/*
 * Displays a guild boss report panel: a feed of boss reports for one stage, a damage ranking, the
 * player's own damage summary, and a button that shares that summary to the dance group chat.
 * GBossReportView listens to three events while enabled. An open-report response rebuilds the
 * whole panel for the chosen stage, a report notification adds entries for the stage being shown,
 * and a phase notification turns the share button on or off. Report and ranking rows are pooled in
 * lists, reused, hidden when there are too many, and created from prefabs when there are too few.
 * Each report row builds its text from localized tip templates and sets its layout size one frame
 * later.
 */
using Protocols;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One report row. It turns a BossReport into localized text and sets its layout size after the
/// text has been laid out.
/// </summary>
public class GBossReportItem : MonoBehaviour
{
    [SerializeField]
    private Text m_ReportText;

    [SerializeField]
    private LayoutElement m_LayoutElement;

    /// <summary>
    /// Handle of the pending resize coroutine. It runs on GameMain.maingame, so it must also be
    /// stopped there.
    /// </summary>
    private Coroutine m_Coroutine;

    /// <summary>
    /// Sets the text and width right away, but delays the layout size to LateShowView. Calling it
    /// again on a reused row cancels the earlier pending resize first, so an older resize cannot
    /// overwrite the new size.
    /// </summary>
    public void ShowView(BossReport bossReport, float width)
    {
        m_ReportText.text = GetReportStr(bossReport);
        m_ReportText.rectTransform.sizeDelta = new Vector2(width, m_ReportText.rectTransform.sizeDelta.y);
        base.gameObject.SetActive(true);
        if (this.m_Coroutine != null)
        {
            GameMain.maingame.StopCoroutine(this.m_Coroutine);
            this.m_Coroutine = null;
        }
        this.m_Coroutine = GameMain.maingame.StartCoroutine(LateShowView(width));
    }

    public void HideView()
    {
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits one frame so the Text has laid out its new content at the new width. Only then is
    /// preferredHeight correct to copy into the LayoutElement.
    /// </summary>
    private IEnumerator LateShowView(float width)
    {
        yield return null;
        m_LayoutElement.preferredWidth = width;
        m_LayoutElement.preferredHeight = m_ReportText.preferredHeight;
    }

    /// <summary>
    /// Chooses a tip template by report type and fills it with arguments in the order that template
    /// expects. The time is always the first argument, formatted as 24-hour HH:mm:ss. Unknown types
    /// give an empty string.
    /// </summary>
    private string GetReportStr(BossReport bossReport)
    {
        switch (bossReport.type)
        {
            case ReportType.Damage:
                // The difficulty part can be null, for example when the star value is 0. C# string
                // concatenation treats null as empty, so the argument then starts with two spaces
                // followed by the music name.
                return SystemTips.GetTipsContent("GuildBoss_ReportDamage", new string[] { bossReport.dt.ToString("HH:mm:ss"), bossReport.RoleName, GetGuildBossDifficultPart(bossReport.Difficult, (int)bossReport.Difficult) + "  " + bossReport.MusicName, GuildBossLogic.Instance.BossConf.Name, GetBossDifficultStr(bossReport.StageIndex), bossReport.DamageVaule.ToString() });
            case ReportType.FirstFight:
                return SystemTips.GetTipsContent("GuildBoss_ReportFirstFight", new string[] { bossReport.dt.ToString("HH:mm:ss"), bossReport.RoleName, GuildBossLogic.Instance.BossConf.Name, GetBossDifficultStr(bossReport.StageIndex) });
            case ReportType.KillBoss:
                return SystemTips.GetTipsContent("GuildBoss_ReportKillBoss", new string[] { bossReport.dt.ToString("HH:mm:ss"), GuildBossLogic.Instance.BossConf.Name, GetBossDifficultStr(bossReport.StageIndex), bossReport.RoleName });
            case ReportType.OpenNewStage:
                return SystemTips.GetTipsContent("GuildBoss_ReportOpenNewStage", new string[] { bossReport.dt.ToString("HH:mm:ss"), GuildBossLogic.Instance.BossConf.Name, GetBossDifficultStr(bossReport.StageIndex) });
            case ReportType.PassAllStage:
                return SystemTips.GetTipsContent("GuildBoss_ReportPassAllStage", new string[] { bossReport.dt.ToString("HH:mm:ss"), GuildBossLogic.Instance.BossConf.Name });
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Returns a localized "difficulty plus star" fragment. It returns null when the difficulty is
    /// not Easy, Normal or Hard, or when star is 0. The only caller passes the difficulty's own
    /// integer value as star.
    /// </summary>
    private string GetGuildBossDifficultPart(EDifficulty difficulty, int star)
    {
        string difficultStr = null;
        switch (difficulty)
        {
            case EDifficulty.Easy:
                difficultStr = SystemTips.GetTipsContent("All_Easy");
                break;
            case EDifficulty.Normal:
                difficultStr = SystemTips.GetTipsContent("All_Normal");
                break;
            case EDifficulty.Hard:
                difficultStr = SystemTips.GetTipsContent("All_Hard");
                break;
        }
        if (difficultStr != null && star != 0) return SystemTips.GetTipsContent("GuildBoss_PartReportInfo", new string[] { difficultStr, star.ToString() });
        return null;
    }

    /// <summary>
    /// Maps a stage index from 1 to 5 to a tier name, from Common up to King. Any other index gives
    /// an empty string. The view also calls it for its confirmation and chat texts.
    /// </summary>
    public static string GetBossDifficultStr(int stageIndex)
    {
        switch (stageIndex)
        {
            case 1:
                return SystemTips.GetTipsContent("GuildBoss_Common");
            case 2:
                return SystemTips.GetTipsContent("GuildBoss_Elite");
            case 3:
                return SystemTips.GetTipsContent("GuildBoss_Brave");
            case 4:
                return SystemTips.GetTipsContent("GuildBoss_Hero");
            case 5:
                return SystemTips.GetTipsContent("GuildBoss_King");
            default:
                return string.Empty;
        }
    }
}

/// <summary>
/// Report panel for one guild boss stage. The parent must be registered through RegisterParent
/// before ShowView or any response that calls RefreshBossInfo.
/// </summary>
public class GBossReportView : MonoBehaviour
{
    [SerializeField]
    private GBossMapStageItem m_BossInfo;

    [SerializeField]
    private GBossReportItem m_ReportItemPrefab;

    [SerializeField]
    private GBossReportRankItem m_ReportRankItemPrefab;

    [SerializeField]
    private RectTransform m_ReportItemContainer;

    [SerializeField]
    private RectTransform m_ReportRankItemContainer;

    [SerializeField]
    private Text m_DamageText;

    [SerializeField]
    private Text m_DamageRateText;

    [SerializeField]
    private Text m_DamageRankText;

    [SerializeField]
    private Toggle[] m_Toggles;

    [SerializeField]
    private Button m_SendReportBtn;

    private GuildBossControl m_Parent;

    /// <summary>
    /// Last open-report response. Later notifications and the share action read the stage index and
    /// the player's figures from it.
    /// </summary>
    private GuildBossOpenReportUiRsp m_GuildBossOpenReportUiRsp;
    private List<GameObject> m_ReportItems = new List<GameObject>();

    private List<GameObject> m_ReportRankItems = new List<GameObject>();

    /// <summary>
    /// Cooldown flag for sharing. It is cleared on a send and set again 10 seconds later by
    /// RecoverySendReport.
    /// </summary>
    private bool m_bSendReportReady = true;

    private void OnEnable()
    {
        EventManager.AddL2UEventListener<GuildBossOpenReportUiRsp>("L2U_GuildBoss_PlayerOpenReportUiRsp", new Callback<GuildBossOpenReportUiRsp>(OnHandleGuildBossPlayerOpenReportUiRsp));
        EventManager.AddL2UEventListener<GuildBossReportNtf>("L2U_GuildBoss_ReportNtf", new Callback<GuildBossReportNtf>(OnHandleGuildBossReportNtf));
		EventManager.AddL2UEventListener<GuildBossPhaseNtf>("L2U_GuildBoss_PhaseNtf", new Callback<GuildBossPhaseNtf>(OnHandleGuildBossPhaseNtf));
    }

    /// <summary>
    /// The removals build new delegates, but C# delegates compare equal when target and method
    /// match, so these still remove the handlers added in OnEnable.
    /// </summary>
    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener<GuildBossOpenReportUiRsp>("L2U_GuildBoss_PlayerOpenReportUiRsp", new Callback<GuildBossOpenReportUiRsp>(OnHandleGuildBossPlayerOpenReportUiRsp));
        EventManager.RemoveL2UEventListener<GuildBossReportNtf>("L2U_GuildBoss_ReportNtf", new Callback<GuildBossReportNtf>(OnHandleGuildBossReportNtf));
		EventManager.RemoveL2UEventListener<GuildBossPhaseNtf>("L2U_GuildBoss_PhaseNtf", new Callback<GuildBossPhaseNtf>(OnHandleGuildBossPhaseNtf));
    }

	private void OnHandleGuildBossPhaseNtf(GuildBossPhaseNtf ntf)
	{
		// Sharing is allowed only in the Start or Idle phase. The same rule is applied when a
		// response arrives.
		m_SendReportBtn.interactable = ntf.Phase == GuildBossPhase.Start || ntf.Phase == GuildBossPhase.Idle;
	}

    private void OnHandleGuildBossReportNtf(GuildBossReportNtf ntf)
    {
        // Ignores reports for any stage other than the one currently shown.
        if (ntf.StageIndex == m_GuildBossOpenReportUiRsp.StageIndex && ntf.report != null)
        {
            CheckCreateExtraReportItem(ntf.report);
        }
    }

    private void OnHandleGuildBossPlayerOpenReportUiRsp(GuildBossOpenReportUiRsp rsp)
    {
        m_GuildBossOpenReportUiRsp = rsp;

        RefreshBossInfo();
        // The report feed comes from GuildBossLogic's stored reports for the stage, not from the
        // response. The ranking comes from the response.
        CheckCreateReportItem(GuildBossLogic.Instance.GetReportsByStageId(rsp.StageIndex));
        CheckCreateReportRankItem(rsp.rank);
        m_DamageText.text = rsp.MyTotalDamgeValue.ToString();
        // Cuts the rate to two decimals without rounding: 12.3456 becomes 1234, then 12.34, shown
        // as "12.34%".
        m_DamageRateText.text = (int)(rsp.MyTotalDamgeRate * 100) / 100f + "%";
        // A negative rank means the player is not ranked, so a localized "none" text is shown
        // instead.
        m_DamageRankText.text = rsp.MyRank >= 0 ? rsp.MyRank.ToString() : SystemTips.GetTipsContent("All_HasNot");
		m_SendReportBtn.interactable = GuildBossLogic.Instance.State == GuildBossPhase.Start || GuildBossLogic.Instance.State == GuildBossPhase.Idle;
    }

    public void RegisterParent(GuildBossControl parent)
    {
        m_Parent = parent;
    }

    public void RefreshBossInfo()
    {
        m_BossInfo.ShowView(m_GuildBossOpenReportUiRsp.StageIndex, m_Parent.GetLeftBloodPerByStageId(m_GuildBossOpenReportUiRsp.StageIndex), m_Parent.GetFightingStageId());
    }

    public void ShowView()
    {
        for (int i = 0; i < m_Toggles.Length; i++) m_Toggles[i].isOn = false;
        // Selects the toggle for the stage being fought, clamped into range. With 5 toggles, stage
        // 0 selects the first toggle and stage 7 selects the last.
        m_Toggles[Mathf.Clamp(m_Parent.GetFightingStageId(), 1, m_Toggles.Length) - 1].isOn = true;

        base.gameObject.SetActive(true);
    }

    public void HideView()
    {
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the toggle being turned on sends a request. Its array index plus one is the stage
    /// index, so the first toggle asks for stage 1. A wait indicator covers the time until the
    /// matching response arrives.
    /// </summary>
    public void OnToggleChange(Toggle toggle)
    {
        if (toggle.isOn)
        {
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_OPEN_REPORT_UI_RSP);

            GuildBossOpenReportUiReq req = new GuildBossOpenReportUiReq();
            req.StageIndex = new List<Toggle>(m_Toggles).IndexOf(toggle) + 1;
            ClientNet.SendMessage(req);
        }
    }

    public void OnClickSendReportBtn()
    {
        // Asks for confirmation first. On yes, it sends the player's name, boss, tier, damage,
        // rate and rank from the last response to the dance group chat.
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("GuildBoss_ReportDesc", new string[]{GuildBossLogic.Instance.BossConf.Name, GBossReportItem.GetBossDifficultStr(m_GuildBossOpenReportUiRsp.StageIndex)}), string.Empty, null, false), new TipsBoxControl.CallBKNoData(() => {
            if (m_bSendReportReady)
            {
                ChatLogic.Instance.SendPlayerChatReq(EChatChannel.DanceGroup, false, 0ul, SystemTips.GetTipsContent("GuildBoss_DanceGroupReportDesc", new string[] { GamePlayer.MainPlayer.PlayerAttr.AttrData.Name, GuildBossLogic.Instance.BossConf.Name, GBossReportItem.GetBossDifficultStr(m_GuildBossOpenReportUiRsp.StageIndex), m_GuildBossOpenReportUiRsp.MyTotalDamgeValue.ToString(), (int)(m_GuildBossOpenReportUiRsp.MyTotalDamgeRate * 100) / 100f + "%", m_GuildBossOpenReportUiRsp.MyRank >= 0 ? m_GuildBossOpenReportUiRsp.MyRank.ToString() : SystemTips.GetTipsContent("All_HasNot") }), string.Empty, 0);
                m_bSendReportReady = false;
                // Invoke finds the method by its name string, so renaming RecoverySendReport would
                // silently stop the cooldown from ending.
                Invoke("RecoverySendReport", 10f);
            }
            else
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("GuildBoss_WarReportsFrequently"), false);
            }        }), null, false);
    }

    public void OnClickCloseBtn()
    {
        HideView();
    }

    /// <summary>
    /// Adds new reports to the feed. It reuses inactive rows first and creates more rows only when
    /// there are not enough. Already visible rows are left unchanged.
    /// </summary>
    private void CheckCreateExtraReportItem(List<BossReport> bossReports)
    {
        List<GameObject> unactiveItems = new List<GameObject>();
        for (int i = 0; i < m_ReportItems.Count; i++)
        {
            if (!m_ReportItems[i].activeSelf) unactiveItems.Add(m_ReportItems[i]);
        }

        // When there are more inactive rows than new reports, the surplus is dropped from the
        // front of the candidate list. The rows kept are activated later by
        // GBossReportItem.ShowView.
        if (unactiveItems.Count > bossReports.Count) unactiveItems.RemoveRange(0, unactiveItems.Count - bossReports.Count);
        else
        {
            int unactiveOffset = unactiveItems.Count;
            for (int i = 0; i < bossReports.Count; i++)
            {
                if (i < unactiveOffset)
                {
                    unactiveItems[i].SetActive(true);
                }
                else
                {
                    GameObject newReportItem = Instantiate(m_ReportItemPrefab.gameObject);
                    m_ReportItems.Add(newReportItem);
                    unactiveItems.Add(newReportItem);
                }
            }
        }

        for (int i = 0; i < bossReports.Count; i++)
        {
            Transform tran = unactiveItems[i].transform;
            tran.SetParent(m_ReportItemContainer);
            GlobalFunc.InitialTransform(tran);
            // Each row is moved to the top in turn, so the last report ends up first. Reports A,
            // B, C are placed in the order C, B, A.
            tran.SetAsFirstSibling();
            unactiveItems[i].GetComponent<GBossReportItem>().ShowView(bossReports[i], 396);
        }
    }

    /// <summary>
    /// Rebuilds the full feed from the pool. Rows past the report count are hidden, and new rows
    /// are created when the pool is too small. Rows 0 to n-1 are then filled in order.
    /// </summary>
    private void CheckCreateReportItem(List<BossReport> bossReports)
    {
        if (m_ReportItems.Count > bossReports.Count)
        {
            for (int i = bossReports.Count; i < m_ReportItems.Count; i++)
            {
                m_ReportItems[i].SetActive(false);
            }
        }
        else
        {
            int currentCount = m_ReportItems.Count;
            for (int i = 0; i < bossReports.Count; i++)
            {
                if (i < currentCount)
                {
                    m_ReportItems[i].SetActive(true);
                }
                else
                {
                    GameObject newReportItem = Instantiate(m_ReportItemPrefab.gameObject);
                    m_ReportItems.Add(newReportItem);
                }
            }
        }

        for (int i = 0; i < bossReports.Count; i++)
        {
            Transform tran = m_ReportItems[i].transform;
            tran.SetParent(m_ReportItemContainer);
            GlobalFunc.InitialTransform(tran);
            // Because each row is moved to the top in turn, the newest report in the list is
            // displayed first.
            tran.SetAsFirstSibling();
            m_ReportItems[i].GetComponent<GBossReportItem>().ShowView(bossReports[i], 396);
        }
    }

    /// <summary>
    /// Same pooling rule as the report feed, applied to the ranking rows. The position i is passed
    /// to each row together with its damager.
    /// </summary>
    private void CheckCreateReportRankItem(List<Damager> damagers)
    {
        if (m_ReportRankItems.Count > damagers.Count)
        {
            for (int i = damagers.Count; i < m_ReportRankItems.Count; i++)
            {
                m_ReportRankItems[i].SetActive(false);
            }
        }
        else
        {
            int currentCount = m_ReportRankItems.Count;
            for (int i = 0; i < damagers.Count; i++)
            {
                if (i < currentCount)
                {
                    m_ReportRankItems[i].SetActive(true);
                }
                else
                {
                    GameObject newReportRankItem = Instantiate(m_ReportRankItemPrefab.gameObject);
                    m_ReportRankItems.Add(newReportRankItem);
                }
            }
        }

        // Unlike the report feed, the sibling order is not changed here, so rows keep their
        // original order in the container.
        for (int i = 0; i < damagers.Count; i++)
        {
            m_ReportRankItems[i].GetComponent<GBossReportRankItem>().ShowView(damagers[i], i);
            Transform tran = m_ReportRankItems[i].transform;
            tran.SetParent(m_ReportRankItemContainer);
            GlobalFunc.InitialTransform(tran);
        }
    }

    /// <summary>
    /// Called by the Invoke in the share callback to end the 10 second cooldown.
    /// </summary>
    private void RecoverySendReport()
    {
        m_bSendReportReady = true;
    }
}
