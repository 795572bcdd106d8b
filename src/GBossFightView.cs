/*
 * Drives the panel for one guild boss stage, built from the server's open-stage response and
 * GuildBossLogic. It shows the boss, its stars, dance mode and difficulty, remaining blood, stage
 * rewards, damage ranking and battle reports. It also sends the fight, change-mode, upgrade and
 * open-reward requests. RegisterParent must run before ShowView, because the countdown in Update
 * and the blood display both read the GuildBossControl parent. ShowView stores the stage state and
 * refreshes the three pooled item lists, then activates the object. The listeners added in
 * OnEnable apply later responses and pushed reports, matched through m_StageId.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Protocols;

public class GBossFightView : MonoBehaviour
{
    [SerializeField]
    private Text m_CountDownText = null;

    [SerializeField]
    private Text m_BossNameText = null;

    [SerializeField]
    private GameObject[] m_BossStars = null;

    [SerializeField]
    private Toggle m_RewardToggle = null;

    [SerializeField]
    private Toggle m_RankToggle = null;

    [SerializeField]
    private Toggle m_ReportToggle = null;

    [SerializeField]
    private GameObject[] m_Difficults = null;

    [SerializeField]
    private Text m_DanceModeText = null;

    [SerializeField]
    private Text m_ChangeDanceNumText = null;

    [SerializeField]
    private Slider m_BossBlood = null;

    [SerializeField]
    private Button m_StartFightBtn = null;

    [SerializeField]
    private Button m_ChangeBtn = null;

    [SerializeField]
    private Button m_UpgradeBtn = null;

    //通关奖励界面
    [SerializeField]
    private GameObject m_ChallengeRewardPrefab = null;

    /// <summary>
    /// 普通信息面板
    /// </summary>
    [SerializeField]
    private GameObject m_RewardInfo = null;

    [SerializeField]
    private GameObject m_RankInfo = null;

    [SerializeField]
    private GameObject m_ReportInfo = null;

    [SerializeField]
    private RankModelView m_RankModelView = null;

    [SerializeField]
    private GameObject m_RewardItemPreb = null;

    [SerializeField]
    private GameObject m_DamageBaseItemPreb = null;

    [SerializeField]
    private GameObject m_ReportItemPreb = null;

    [SerializeField]
    private RectTransform m_RewardContainer = null;

    [SerializeField]
    private RectTransform m_RankContainer = null;

    [SerializeField]
    private RectTransform m_ReportContainer = null;

    [SerializeField]
    private Text m_BossBloodText = null;

    [SerializeField]
    private GBossRandomMusic m_RandomMusic = null;

    private GuildBossControl m_Parent = null;

    private string m_BossName;

    private GBossChallengeRewardView m_BossChallengeRewardView = null;

    /// <summary>
    /// Free mode changes allowed in the current phase, copied from the phase config on each
    /// ShowView; it keeps its old value (initially 0) when no config is found.
    /// </summary>
    private int m_MaxFreeChangeModTimes = 0;

    /// <summary>
    /// Free changes used so far; it comes from the server in ShowView and is incremented locally
    /// after each successful change response.
    /// </summary>
    private int m_AlreayUseFeeChangeModTimes = 0;

    /// <summary>
    /// Current stage id; it is sent in the fight, change-mode and reward requests, selects stage
    /// config and blood, and filters pushed reports.
    /// </summary>
    private int m_StageId = 0;

    //闯关伤害
    private int m_TotalDamageValue = 0;

    /// <summary>
    /// Rewards for the player's sex; LoadAtlas and ReleaseAtlas index m_StageRewardItems by this
    /// list's count, so the two must stay in step.
    /// </summary>
    private List<GameItemBase> m_StageRewards = new List<GameItemBase>();

    /// <summary>
    /// The item lists are pools reused across ShowView calls: surplus items are only deactivated,
    /// never destroyed.
    /// </summary>
    private List<GameObject> m_StageRewardItems = new List<GameObject>();

    private List<GameObject> m_RankItems = new List<GameObject>();

    private List<GameObject> m_ReportItems = new List<GameObject>();

    #region 属性
    /// <summary>
    /// Creates the challenge reward view on first access and caches it as a child of this panel, so
    /// later reward responses reuse the same instance.
    /// </summary>
    private GBossChallengeRewardView BossChallengeRewardView
    {
        get
        {
            if (m_BossChallengeRewardView == null)
            {
                GameObject view = Instantiate(m_ChallengeRewardPrefab);
                view.transform.SetParent(transform);
                RectTransform rt = view.GetComponent<RectTransform>();
                if (rt != null)
                {
                    rt.offsetMin = new Vector2(0f, 0f);
                    rt.offsetMax = new Vector2(1f, 1f);
                    GlobalFunc.InitialRectTransform(rt);
                }
                m_BossChallengeRewardView = view.GetComponent<GBossChallengeRewardView>();
            }
            return m_BossChallengeRewardView;
        }
    }
    #endregion
    #region 接口
    private void OnEnable()
    {
        // Handlers are live only while the panel is enabled; OnDisable removes the same four, so
        // responses that arrive while hidden are not applied here.
        EventManager.AddL2UEventListener<GuildBossPlayerOpenStageRewardRsp>("L2U_GuildBoss_PlayerOpenStageRewardRsp", OnHandleGuildBossPlayerOpenStageRewardRsp);
        EventManager.AddL2UEventListener("L2U_GuildBoss_PlayerUpGradeRsp", OnHandleGuildBossPlayerUpGradeRsp);
        EventManager.AddL2UEventListener<GuildBossPlayerChangeModRsp>("L2U_GuildBoss_PlayerChangeModRsp", OnHandleGuildBossPlayerChangeModRsp);
        EventManager.AddL2UEventListener<GuildBossReportNtf>("L2U_GuildBoss_ReportNtf", OnHandleGuildBossReportNtf);
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener<GuildBossPlayerOpenStageRewardRsp>("L2U_GuildBoss_PlayerOpenStageRewardRsp", OnHandleGuildBossPlayerOpenStageRewardRsp);
        EventManager.RemoveL2UEventListener("L2U_GuildBoss_PlayerUpGradeRsp", OnHandleGuildBossPlayerUpGradeRsp);
        EventManager.RemoveL2UEventListener<GuildBossPlayerChangeModRsp>("L2U_GuildBoss_PlayerChangeModRsp", OnHandleGuildBossPlayerChangeModRsp);
        EventManager.RemoveL2UEventListener<GuildBossReportNtf>("L2U_GuildBoss_ReportNtf", OnHandleGuildBossReportNtf);

    }

    /// <summary>
    /// Rebuilds the countdown text every frame, but only in the Start phase; in any other phase the
    /// text is cleared.
    /// </summary>
    private void Update()
    {
        if (GuildBossLogic.Instance.State == GuildBossPhase.Start)
        {
            m_CountDownText.text = SystemTips.GetTipsContent("GuildBoss_ChallengeOver") + m_Parent.GetLeftTime(GuildBossLogic.Instance.GuildBossPhaseNtf.StartEndTime);
        }
        else
        {
            m_CountDownText.text = string.Empty;
        }
    }
    #endregion
    /// <summary>
    /// 注册父类
    /// </summary>
    /// <param name="parent"></param>
    public void RegisterParent(GuildBossControl parent)
    {
        m_Parent = parent;
    }
    /// <summary>
    /// 根据StageID的值显示界面
    /// </summary>
    /// <param name="rsp"></param>
    public void ShowView(GuildBossPlayerOpenBossStageUiRsp rsp)
    {
        //伤害
        m_TotalDamageValue = rsp.TotalDamgeValue;

        //刷新boss相关
        var phaseConf = GuildBossLogic.Instance.GetBossFightPhaseConf();
        // Without a phase config, m_MaxFreeChangeModTimes keeps its previous value.
        if (phaseConf != null)
        {
            m_MaxFreeChangeModTimes = phaseConf.MaxFeeChangeModTimes;
        }
        //已使用免费替换次数
        m_AlreayUseFeeChangeModTimes = rsp.AlreayUseFeeChangeModTimes;

        m_StageId = rsp.StageId;
        var bossConf = GuildBossLogic.Instance.BossConf;

        if (bossConf != null)
        {
            m_BossName = bossConf.Name;
            m_BossNameText.text = m_BossName;

            // Lights the first Star markers; for example, Star = 3 with five markers shows markers
            // 0 to 2 and hides 3 and 4.
            for (int i = 0; i < m_BossStars.Length; i++)
            {
                m_BossStars[i].SetActive((i < bossConf.Star));
            }
            m_RandomMusic.SetMusicDifficulty(bossConf.Star);
        }
        // Fight and change are allowed only in the Start phase; upgrade additionally requires that
        // the response does not report the stage as already upgraded.
        m_StartFightBtn.interactable = GuildBossLogic.Instance.State == GuildBossPhase.Start;
        m_ChangeBtn.interactable = GuildBossLogic.Instance.State == GuildBossPhase.Start;
        m_UpgradeBtn.interactable = (GuildBossLogic.Instance.State == GuildBossPhase.Start) && !rsp.IsUpGrade;

        RefreshDanceMod(rsp.Boss.Mod, rsp.Boss.Difficulty);
        // RefreshRewardInfo must run before LoadAtlas, because LoadAtlas reads the pooled reward
        // items that this call creates and parents.
        RefreshRewardInfo();
        RefreshRankInfo(rsp.DamageRank);
        RefreshReportInfo();

        // The reward tab is selected by default each time the panel is shown.
        m_RankToggle.isOn = false;
        m_RewardToggle.isOn = true;
        m_ReportToggle.isOn = false;
        RefreshBlood();
        LoadAtlas();
        gameObject.SetActive(true);

        // Passes BossAttrData to the model view; HideView removes the models again.
        m_RankModelView.ShowModels(GuildBossLogic.Instance.BossAttrData, null);
    }

    public void RefreshBlood()
    {
        // The parent returns the remaining blood as a percentage from 0 to 100; for example, 40
        // becomes a slider value of 0.4.
        m_BossBlood.value = m_Parent.GetLeftBloodPerByStageId(m_StageId) / 100f;
        var stageConf = GuildBossLogic.Instance.GetBossStageConfByStageId(m_StageId);
        if (stageConf != null)
        {
            // Blood text is the truncated share of the stage's total blood; for example, Blood 999
            // at 50% gives 499.5, shown as "499/999".
            m_BossBloodText.text = ((int)(stageConf.Blood * m_Parent.GetLeftBloodPerByStageId(m_StageId) / 100f)) + "/" + stageConf.Blood;
        }
    }

    private void RefreshDanceMod(EDanceMode mode, EDifficulty difficulty)
    {
        // Clamped at zero because paid changes can push the used count past the maximum; for
        // example, max 3 and used 5 shows 0 of 3.
        int leftTimes = Mathf.Max(0, m_MaxFreeChangeModTimes - m_AlreayUseFeeChangeModTimes);
        m_ChangeDanceNumText.text = SystemTips.GetTipsContent("GuildBoss_FreeChangeTimes", new string[]{leftTimes.ToString(), m_MaxFreeChangeModTimes.ToString()});
        // The tip key is built from the enum name, so every EDanceMode value needs a matching
        // "DanceMode_" entry.
        m_DanceModeText.text = SystemTips.GetTipsContent("DanceMode_" + mode.ToString());
        // Shows the first (int)difficulty markers, using the same pattern as the boss stars.
        for (int i = 0; i < m_Difficults.Length; i++)
        {
            m_Difficults[i].SetActive((i < (int)difficulty));
        }
    }

    private void RefreshRewardInfo()
    {
        var confReward = GuildBossLogic.Instance.GetBossStageConfByStageId(m_StageId);
        if (confReward != null)
        {
            // Chooses the male or female reward list according to the main player's sex.
            m_StageRewards = RewardItem.CreateAndFill(confReward.MaleRewared, confReward.FemaleRewared).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
            CheckCreateStageRewardItem(m_RewardContainer);
        }
    }

    private void RefreshRankInfo(List<Damager> rankInfos)
    {
        // A null ranking is treated as empty, which hides every pooled rank item.
        if (rankInfos == null)
        {
            rankInfos = new List<Damager>();
        }
        CheckCreateRankItem(rankInfos, m_RankContainer);
    }

    private void RefreshReportInfo()
    {
        CheckCreateReportItem(GuildBossLogic.Instance.GetReportsByStageId(m_StageId));
    }

    /*倒序的战报显示*/
    private void CheckCreateExtraReportItem(List<BossReport> bossReports)
    {
        // Appends reports pushed during the stage without touching items already shown: only
        // inactive pooled items are reused, and new ones are created when there are too few.
        List<GameObject> extraItems = new List<GameObject>();
        for (int i = 0; i < m_ReportItems.Count; i++)
        {
            if (!m_ReportItems[i].activeSelf)
            {
                extraItems.Add(m_ReportItems[i]);
            }
        }
        if (extraItems.Count > bossReports.Count)
        {
            // With too many spares, the extra spares at the front are left out and stay inactive;
            // for example, 5 spares and 2 reports keep the last 2.
            extraItems.RemoveRange(0, extraItems.Count - bossReports.Count);
        }
        else
        {
            var existItemCount = extraItems.Count;
            for (int i = 0; i < bossReports.Count; i++)
            {
                if (i < existItemCount)
                {
                    extraItems[i].SetActive(true);
                }
                else
                {
                    GameObject item = Instantiate(m_ReportItemPreb.gameObject);
                    m_ReportItems.Add(item);
                    extraItems.Add(item);
                }
            }
        }
        // Each item is moved to first sibling in turn, so for reports [a, b], b ends above a and
        // both end above older reports.
        for (int i = 0; i < bossReports.Count; i++)
        {
            extraItems[i].SetActive(true);
            var tran = extraItems[i].transform;
            tran.SetParent(m_ReportContainer);
            GlobalFunc.InitialTransform(tran);
            tran.SetAsFirstSibling();
            extraItems[i].GetComponent<GBossReportItem>().ShowView(bossReports[i], 442);
        }
    }

    /*新战报之前的实现*/
    private void CheckCreateReportItem(List<BossReport> bossReports)
    {
        // Matches the pool to the report count: items past the count are hidden, existing ones are
        // reactivated and missing ones are instantiated.
        if (m_ReportItems.Count > bossReports.Count)
        {
            for (int i = bossReports.Count; i < m_ReportItems.Count; i++)
            {
                m_ReportItems[i].SetActive(false);
            }
        }
        else
        {
            var existItemCount = m_ReportItems.Count;
            for (int i = 0; i < bossReports.Count; i++)
            {
                if (i < existItemCount)
                {
                    m_ReportItems[i].SetActive(true);
                }
                else
                {
                    GameObject item = Instantiate(m_ReportItemPreb.gameObject);
                    m_ReportItems.Add(item);
                }
            }
        }
        // Each report is moved to first sibling in turn, so the last report in the list appears at
        // the top of the container.
        for (int i = 0; i < bossReports.Count; i++)
        {
            var tran = m_ReportItems[i].transform;
            tran.SetParent(m_ReportContainer);
            GlobalFunc.InitialTransform(tran);
            tran.SetAsFirstSibling();
            m_ReportItems[i].GetComponent<GBossReportItem>().ShowView(bossReports[i], 442);
        }
    }

    /// <summary>
    /// Same pooling as the reports, but when the pool is larger, every item has its active state
    /// set from whether its index is within the ranking.
    /// </summary>
    private void CheckCreateRankItem(List<Damager> rankInfos, RectTransform elemsParent)
    {
        if (m_RankItems.Count > rankInfos.Count)
        {
            for (int i = 0; i < m_RankItems.Count; i++)
            {
                m_RankItems[i].SetActive(i < rankInfos.Count);
            }
        }
        else
        {
            var existItemCount = m_RankItems.Count;
            for (int i = 0; i < rankInfos.Count; i++)
            {
                if (i < existItemCount)
                {
                    m_RankItems[i].SetActive(true);
                }
                else
                {
                    GameObject item = Instantiate(m_DamageBaseItemPreb);
                    m_RankItems.Add(item);
                }
            }
        }
        // Only active items are filled, with rankInfos[i] and its index i. This relies on the
        // active items being exactly those below rankInfos.Count.
        for (int i = 0; i < m_RankItems.Count; i++)
        {
            if (m_RankItems[i].activeSelf)
            {
                var baseItem = m_RankItems[i].GetComponent<GBossRankBaseItem>();
                baseItem.InitElem(i, rankInfos[i]);
                var tran = baseItem.gameObject.transform;
                tran.SetParent(elemsParent);
                GlobalFunc.InitialTransform(tran);
            }
        }
    }

    /// <summary>
    /// Only sizes and parents the reward items; their content is filled afterwards by LoadAtlas.
    /// </summary>
    private void CheckCreateStageRewardItem(RectTransform elemsParent)
    {
        if (m_StageRewardItems.Count > m_StageRewards.Count)
        {
            for (int i = m_StageRewards.Count; i < m_StageRewardItems.Count; i++)
            {
                m_StageRewardItems[i].SetActive(false);
            }
        }
        else
        {
            var existItemCount = m_StageRewardItems.Count;
            for (int i = 0; i < m_StageRewards.Count; i++)
            {
                if (i < existItemCount)
                {
                    m_StageRewardItems[i].SetActive(true);
                }
                else
                {
                    GameObject item = Instantiate(m_RewardItemPreb);
                    m_StageRewardItems.Add(item);
                }
            }
        }
        for (int i = 0; i < m_StageRewardItems.Count; i++)
        {
            if (m_StageRewardItems[i].activeSelf)
            {
                CommonItemBrief commonItem = m_StageRewardItems[i].GetComponent<CommonItemBrief>();
                var tran = commonItem.gameObject.transform;
                tran.SetParent(elemsParent);
                GlobalFunc.InitialTransform(tran);
            }
        }
    }

    /// <summary>
    /// Clears the reward item views and the models before deactivating; deactivation then triggers
    /// OnDisable, which drops the event listeners.
    /// </summary>
    public void HideView()
    {
        ReleaseAtlas();
        m_RankModelView.RemoveModels();
        gameObject.SetActive(false);
    }

    public void OnClickCloseBtn()
    {
        HideView();
    }

    //加载图集
    private void LoadAtlas()
    {
        // Reward i is shown on pooled item i. Only the Normal and Resource catalogs are filled,
        // and the cast for each depends on that catalog check.
        for (int i = 0; i < m_StageRewards.Count; i++)
        {
            CommonItemBrief commonItem = m_StageRewardItems[i].GetComponent<CommonItemBrief>();

            if (m_StageRewards[i].catalog == EItemCatalogues.Normal)
            {
                GameNormalItem normalItem = (GameNormalItem)m_StageRewards[i];

                commonItem.InitItem(new CommonItemInfo()
                {
                    ItemId = normalItem.ItemId,
                    Count = normalItem.ItemCount,
                    LeftTime = normalItem.ItemDuration
                }, false, true);

                commonItem.SetViewVisible(true);
            }
            else if (m_StageRewards[i].catalog == EItemCatalogues.Resource)
            {
                GameResourceItem resourceItem = (GameResourceItem)m_StageRewards[i];

                commonItem.InitItem(new CommonItemInfo()
                {
                    ItemId = resourceItem.ItemId,
                    Count = resourceItem.ItemCount,
                    LeftTime = resourceItem.ItemDuration
                }, false, true);

                commonItem.SetViewVisible(true);
            }
        }
    }

    private void ReleaseAtlas()
    {
        // Hides the views of as many items as there are current rewards; any surplus pooled items
        // were already deactivated.
        for (int i = 0; i < m_StageRewards.Count; i++)
        {
            CommonItemBrief commonItem = m_StageRewardItems[i].GetComponent<CommonItemBrief>();
            commonItem.SetViewVisible(false);
        }
    }

    public void OnClickTipsBtn()
    {
        m_Parent.ShowSystemIntro(SystemTips.GetIntroContent("GuildBoss_UpgradeTips"));
    }

    /// <summary>
    /// 打开下一个阶段的奖励界面
    /// </summary>
    public void OnClickRewardBtn()
    {
        // Shows the network wait for the matching response id; the reply arrives through the
        // open-stage-reward listener.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_PLAYER_OPEN_STAGE_REWARD_RSP);
        GuildBossPlayerOpenStageRewardReq req = new GuildBossPlayerOpenStageRewardReq();
        req.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        req.StageId = m_StageId;
        ClientNet.SendMessage(req);
    }
    /// <summary>
    /// 开始挑战
    /// </summary>
    public void OnClickStartFightBtn()
    {
        // Fights allowed are free, bought and VIP times added together; for example, 3 + 1 + 0 = 4
        // > used 3 sends the request, while used 4 shows the insufficient-times tip.
        if (GuildBossLogic.Instance.FeeFightTimes + GuildBossLogic.Instance.AlreayBuyFightTimes
            + GuildBossLogic.Instance.VipFairyTimes > GuildBossLogic.Instance.AlreayUseFightTimes)
        {
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_PLAYER_FIGHT_RSP);
            GuildBossPlayerFightReq req = new GuildBossPlayerFightReq();
            req.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
            req.StageId = m_StageId;
            ClientNet.SendMessage(req);
        }
        else
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("GuildBoss_ChallengeTimesInsufficient"));
        }
    }
    /// <summary>
    /// 替换BossMod
    /// </summary>
    public void OnClickChangeBtn()
    {
        //剩余免费次数
        if (m_AlreayUseFeeChangeModTimes < m_MaxFreeChangeModTimes)
        {
            // Free changes go straight to the request; paid changes first need a confirmation, and
            // nothing happens if the phase config or the currency resource is missing.
            StartToChangeMod();
        }
        else
        {
            var phaseConf = GuildBossLogic.Instance.GetBossFightPhaseConf();
            if (phaseConf != null)
            {
                var moneyRes = StaticData.StaticDataVisitor.Instance.GetDataById<StaticData.SpecialItemResStaticData>(phaseConf.ChangeModCostMoneyType);
                if (moneyRes != null)
                {
                    // The tip argument joins the cost number to the resource's Res text, for
                    // example 50 followed by that text.
                    var message = SystemTips.GetTipsContent("GuildBoss_CheckChangeMod", new string[] { phaseConf.ChangeModCostMoneyNum + moneyRes.Res });
                    CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(message), ChangeModYes);
                }
            }
        }
    }

    /// <summary>
    /// Runs after confirmation and reads the config and balance again at that moment, so the
    /// request is sent only if the player can pay.
    /// </summary>
    private void ChangeModYes()
    {
        var phaseConf = GuildBossLogic.Instance.GetBossFightPhaseConf();
        if (phaseConf != null)
        {
            //钱不够
            if (ItemBagLogic.Instance.GetResCount(phaseConf.ChangeModCostMoneyType) < phaseConf.ChangeModCostMoneyNum)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("NotEnoughCurrency"));
            }
            else
            {
                StartToChangeMod();
            }
        }
    }

    /// <summary>
    /// The used-change counter is not changed here; it is incremented only when the change-mode
    /// response arrives.
    /// </summary>
    private void StartToChangeMod()
    {
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_PLAYER_CHANGE_MOD_RSP);
        GuildBossPlayerChangeModReq req = new GuildBossPlayerChangeModReq();
        req.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        req.StageId = m_StageId;
        ClientNet.SendMessage(req);
    }

    /// <summary>
    /// 活动难度升级
    /// </summary>
    public void OnClickUpgradeBtn()
    {
        // Upgrading has no free path and always asks the player to confirm the cost.
        var phaseConf = GuildBossLogic.Instance.GetBossFightPhaseConf();
        if (phaseConf != null)
        {
            var moneyRes = StaticData.StaticDataVisitor.Instance.GetDataById<StaticData.SpecialItemResStaticData>(phaseConf.UpGradeCostMoneyType);
            if (moneyRes != null)
            {
                var message = SystemTips.GetTipsContent("GuildBoss_CheckUpgrade", new string[] { phaseConf.UpGradeCostMoneyNum + moneyRes.Res });
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(message), UpgradeYes);
            }
        }
    }

    private void UpgradeYes()
    {
        var phaseConf = GuildBossLogic.Instance.GetBossFightPhaseConf();
        if (phaseConf != null)
        {
            //钱不够
            if (ItemBagLogic.Instance.GetResCount(phaseConf.UpGradeCostMoneyType) < phaseConf.UpGradeCostMoneyNum)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("NotEnoughCurrency"));
            }
            else
            {
                // Unlike the other requests, the upgrade request carries only the role id and no
                // stage id.
                CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_PLAYER_UP_GRADE_RSP);
                GuildBossPlayerUpGradeReq req = new GuildBossPlayerUpGradeReq();
                req.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
                ClientNet.SendMessage(req);
            }
        }
    }

    public void OnToggleChange(Toggle toggle)
    {
        // Events for toggles being switched off are ignored, so only the toggle turned on decides
        // which of the three panels is shown.
        if(toggle.isOn)
        {
            m_RewardInfo.SetActive(toggle == m_RewardToggle);
            m_RankInfo.SetActive(toggle == m_RankToggle);
            m_ReportInfo.SetActive(toggle == m_ReportToggle);
        }
    }

    private void OnHandleGuildBossPlayerOpenStageRewardRsp(GuildBossPlayerOpenStageRewardRsp rsp)
    {
        // The last argument is true when the stage's remaining blood percentage is at or below
        // zero.
        BossChallengeRewardView.ShowView(m_BossName, rsp, m_TotalDamageValue,(m_Parent.GetLeftBloodPerByStageId(m_StageId) <= 0) ? true : false);
    }

    private void OnHandleGuildBossPlayerUpGradeRsp()
    {
        // After a successful upgrade the button stays disabled until the next ShowView recomputes
        // it.
        m_UpgradeBtn.interactable = false;
    }

    private void OnHandleGuildBossPlayerChangeModRsp(GuildBossPlayerChangeModRsp rsp)
    {
        // Every change response counts one free change, paid ones included, so the used count can
        // exceed the maximum; RefreshDanceMod clamps the shown remainder at zero.
        m_AlreayUseFeeChangeModTimes++;
        RefreshDanceMod(rsp.mode, rsp.difficulty);
    }

    //战报继续推送
    private void OnHandleGuildBossReportNtf(GuildBossReportNtf ntf)
    {
        // Reports for other stages and null report lists are ignored.
        if (ntf.StageIndex == m_StageId && ntf.report != null)
        {
            CheckCreateExtraReportItem(ntf.report);
        }
    }
}

/// <summary>
/// Pairs a fragment exchange config with a remaining-times count.
/// </summary>
public class BossExchangeUIData
{
    public StaticData.GuildBossFragmentExchangedConf conf;
    public int leftTimes;
}
