/*
 * Runs the guild boss preparation panel. ShowView fills in the boss name and stars, enables the
 * scout buttons only during the scout phase and calls RefreshScoutInfo, which updates the guild
 * and player experience bars, the scout rank list and both reward lists from one ScoutInfo. Reward
 * and rank rows are pooled prefab copies: CheckCreate methods grow or hide them to match the data
 * count, and LoadAtlas then fills the shown rows. RegisterParent must run before Update or any
 * close path, because both call the parent box. Button handlers send network requests, and the
 * replies come back through listeners that exist only while this object is enabled.
 */
using Protocols;
using StaticData;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GBossPrepareView : MonoBehaviour
{
    [SerializeField]
    private Text m_CountDownText;
    [SerializeField]
    private Text m_BossName;
    [SerializeField]
    private GameObject[] m_BossStars;
    /// <summary>
    /// Pooled row objects. They are created on demand and never destroyed here; rows beyond the
    /// current data count are deactivated and reused on a later refresh.
    /// </summary>
    private List<GameObject> m_StageRewardItems = new List<GameObject>(); 
    private List<GameObject> m_GroupScoutRewardItems = new List<GameObject>();
    [SerializeField]
    private Slider m_DanceGroupScoutBar;
    [SerializeField]
    private Slider m_MyScoutBar;
    [SerializeField]
    private Text m_DanceGroupScoutLevel;
    [SerializeField]
    private Text m_MyScoutLevel;
    [SerializeField]
    private Toggle m_ScoutRewardToggle;
    [SerializeField]
    private Toggle m_ScoutRankToggle;
    [SerializeField]
    private Button[] m_ScoutBtns;
    [SerializeField]
    private Text m_GroupExpText;
    [SerializeField]
    private Text m_PlayerExpText;
    [SerializeField]
    private GBossRconRewardView m_BossRconRewardViewPreb;
    [SerializeField]
    private GameObject m_RewardInfo;
    [SerializeField]
    private GameObject m_RankInfo;
    [SerializeField]
    private RectTransform m_LevelDropRewardContainer;
    [SerializeField]
    private RectTransform m_GroupRewardContainer;
    [SerializeField]
    private RectTransform m_RankInfoTransform;
    [SerializeField]
    private GameObject m_PreCommonRewardItem;
    [SerializeField]
    private GameObject m_RankBaseItem;
    [SerializeField]
    private RankModelView m_RankModelView;
    [SerializeField]
    private Text[] m_ScoutTexts;
    [SerializeField]
    private CommonItemBrief[] m_ScoutIcons;

    [SerializeField]
    private BatchScoutView m_BatchScoutViewPrefab;

    private GBossBox m_Parent = null;
    private GBossRconRewardView m_BossRconRewardView;
    private BatchScoutView m_BatchScoutView;

    /// <summary>
    /// Filled by RefreshRewardInfo for the main player's sex. ShowView reads it only after
    /// RefreshScoutInfo has run.
    /// </summary>
    private List<Protocols.GameItemBase> m_StageRewards = null;
    private List<Protocols.GameItemBase> m_GroupScoutRewards = null;
    private List<GameObject> m_RankItems = new List<GameObject>();
    /// <summary>
    /// Levels from the previous refresh, compared with the new ones to decide whether to push a
    /// level-up tip. Both start at 0.
    /// </summary>
    private int m_LastPlayerScoutLevel;
    private int m_LastGroupScoutLevel;

    /// <summary>
    /// Created from the prefab on first access and cached afterwards, so repeated reward replies
    /// reuse one instance.
    /// </summary>
    private GBossRconRewardView BossRconRewardView
    {
        get
        {
            if (m_BossRconRewardView == null)
            {
                // The copy is parented under this view, and its RectTransform offsets are set
                // before GlobalFunc.InitialRectTransform runs.
                GameObject rconRewardObj = GameObject.Instantiate(m_BossRconRewardViewPreb.gameObject);
                rconRewardObj.transform.SetParent(this.transform);

                RectTransform rconRewardTrans = rconRewardObj.GetComponent<RectTransform>();
                if (rconRewardTrans != null)
                {
                    rconRewardTrans.offsetMin = new Vector2(0, 0);
                    rconRewardTrans.offsetMax = new Vector2(1, 1);
                    GlobalFunc.InitialRectTransform(rconRewardTrans);
                }

                m_BossRconRewardView = rconRewardObj.GetComponent<GBossRconRewardView>();
            }

            return m_BossRconRewardView;
        }
    }

    /// <summary>
    /// Same create-once-and-cache pattern as BossRconRewardView, used for the batch scout dialog.
    /// </summary>
    private BatchScoutView BatchScoutView
    {
        get
        {
            if (null == m_BatchScoutView)
            {
                GameObject batchViewObj = GameObject.Instantiate(m_BatchScoutViewPrefab.gameObject);
                batchViewObj.transform.SetParent(this.transform);

                RectTransform batchViewTrans = batchViewObj.GetComponent<RectTransform>();
                if (null != batchViewTrans)
                {
                    batchViewTrans.offsetMin = new Vector2(0, 0);
                    batchViewTrans.offsetMax = new Vector2(1, 1);
                    GlobalFunc.InitialRectTransform(batchViewTrans);
                }

                m_BatchScoutView = batchViewObj.GetComponent<BatchScoutView>();
            }

            return m_BatchScoutView;
        }
    }

    /// <summary>
    /// Listeners are added here and removed in OnDisable, so replies are handled only while the
    /// panel is shown. HideView deactivates the object, and that removes them.
    /// </summary>
    void OnEnable()
    {
        EventManager.AddL2UEventListener<GuildBossPlayerOpenBossMapUiRsp>("L2U_GuildBoss_PlayerOpenBossMapUiRsp", OnHandlePlayerOpenBossMapUiRsp);
        EventManager.AddL2UEventListener<GuildBossPlayerOpenRewardUiRsp>("L2U_GuildBoss_PlayerOpenRewardUiRsp", OnHandlePlayerOpenRewardUIRsp);
        EventManager.AddL2UEventListener("L2U_DanceGroup_PlayerKickMemberNtf", HandleKickDGMemberNtf);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<GuildBossPlayerOpenBossMapUiRsp>("L2U_GuildBoss_PlayerOpenBossMapUiRsp", OnHandlePlayerOpenBossMapUiRsp);
        EventManager.RemoveL2UEventListener<GuildBossPlayerOpenRewardUiRsp>("L2U_GuildBoss_PlayerOpenRewardUiRsp", OnHandlePlayerOpenRewardUIRsp);
        EventManager.RemoveL2UEventListener("L2U_DanceGroup_PlayerKickMemberNtf", HandleKickDGMemberNtf);
    }

    void Update()
    {
        // Rebuilt every frame. The scout phase counts down to PrepareEndTime, the start phase
        // counts down to StartEndTime, and any other phase clears the text. m_Parent must already
        // be registered.
        if (GuildBossLogic.Instance.State == GuildBossPhase.Scount)
            m_CountDownText.text = SystemTips.GetTipsContent("GuildBoss_PrepareRemainingTime") + m_Parent.GetLeftTime(GuildBossLogic.Instance.GuildBossPhaseNtf.PrepareEndTime);
        else if (GuildBossLogic.Instance.State == GuildBossPhase.Start)
            m_CountDownText.text = SystemTips.GetTipsContent("GuildBoss_ChallengeRemainingTime") + m_Parent.GetLeftTime(GuildBossLogic.Instance.GuildBossPhaseNtf.StartEndTime);
        else
            m_CountDownText.text = string.Empty;
    }

    public void RegisterParent(GBossBox parent)
    {
        m_Parent = parent;
    }

    public void ShowView(GuildBossPrepareOpenUiRsp rsp)
    {
        StaticData.GuildBossBossRewardConf bossConf = GuildBossLogic.Instance.BossConf;
        if (null != bossConf)
        {
            m_BossName.text = bossConf.Name;
            for (int i = 0; i < m_BossStars.Length; ++i)
            {
                m_BossStars[i].SetActive(i < bossConf.Star);
            }
        }

        for (int i = 0; i < m_ScoutBtns.Length; ++i)
        {
            // Buttons are enabled only in the scout phase, as judged when the panel opens; they
            // are not re-evaluated if the phase changes while it stays open.
            m_ScoutBtns[i].interactable = GuildBossLogic.Instance.State == GuildBossPhase.Scount;
        }

        // Reward tab on, rank tab off, so each opening starts on the reward info.
        m_ScoutRankToggle.isOn = false;
        m_ScoutRewardToggle.isOn = true;

        // RefreshScoutInfo must come before LoadAtlas, because RefreshRewardInfo is what fills
        // m_StageRewards and sizes m_StageRewardItems to match.
        RefreshScoutInfo(rsp.Scount, false);
        LoadAtlas(m_StageRewards, m_StageRewardItems);
        LoadScoutAtlas();
        this.gameObject.SetActive(true);

        m_RankModelView.ShowModels(GuildBossLogic.Instance.BossAttrData, null);

        // Paired with the false broadcast at the start of HideView.
        EventManager.BroadcastU2UEvent("U2U_HideCamera", true);
    }

    public void HideView(bool bCloseParent)
    {
        EventManager.BroadcastU2UEvent("U2U_HideCamera", false);

        // Hides the item views before deactivation; the pooled rows themselves are kept for the
        // next ShowView.
        ReleaseAtlas();

        m_RankModelView.RemoveModels();

        this.gameObject.SetActive(false);

        // Only the close button, the kick notice and the boss map reply close the parent as well.
        if (bCloseParent)
            m_Parent.HideView();
    }

    private void HandleKickDGMemberNtf()
    {
        HideView(true);
    }

    /// <summary>
    /// Index i of datas fills pooled row i, so items must hold at least datas.Count rows; the
    /// CheckCreate methods guarantee that.
    /// </summary>
    private void LoadAtlas(List<Protocols.GameItemBase> datas, List<GameObject> items)
    {
        for (int i = 0; i < datas.Count; ++i)
        {
            CommonItemBrief itemBrief = items[i].GetComponent<CommonItemBrief>();

            // Rows for any other catalog are not initialized here and keep their previous content.
            if (datas[i].catalog == EItemCatalogues.Normal)
            {
                Protocols.GameNormalItem normalItem = (Protocols.GameNormalItem)datas[i];
                itemBrief.InitItem(new CommonItemInfo() { ItemId = normalItem.ItemId, Count = normalItem.ItemCount, LeftTime = normalItem.ItemDuration }, false, true);
                itemBrief.SetViewVisible(true);
            }
            else if (datas[i].catalog == EItemCatalogues.Resource)
            {
                Protocols.GameResourceItem resourceItem = (Protocols.GameResourceItem)datas[i];
                itemBrief.InitItem(new CommonItemInfo() { ItemId = resourceItem.ItemId, Count = resourceItem.ItemCount, LeftTime = resourceItem.ItemDuration }, false, true);
                itemBrief.SetViewVisible(true);
            }
        }
    }

    private void LoadScoutAtlas()
    {
        // Scout tiers 1 to 3 map to UI slots 0 to 2, so m_ScoutTexts and m_ScoutIcons need at
        // least three entries. A tier without a conf leaves its slot unchanged.
        for (int i = 0; i < 3; ++i)
        {
            StaticData.GuildBossScountPhaseConf data = GuildBossLogic.Instance.GetScoutPhaseConf(i + 1);
            if (null != data)
            {
                List<Protocols.GameResourceItem> resItems = data.GetRewardGameResourceItem();
                if (resItems.Count > 0)
                {
                    // Shows only the first resource reward's amount, followed by how many scout
                    // points the tier adds.
                    m_ScoutTexts[i].text = "+" + resItems[0].amount + SystemTips.GetTipsContent("GuildBoss_Detection") + "+" + data.AddScountNum;
                    m_ScoutIcons[i].InitItem(new CommonItemInfo() { ItemId = resItems[0].ItemId }, false, true);
                    m_ScoutIcons[i].SetViewVisible(true);
                }
                else
                {
                    m_ScoutTexts[i].text = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Only rows that are currently active are hidden; inactive surplus rows were never shown.
    /// </summary>
    private void ReleaseAtlas()
    {
        for (int i = 0; i < m_StageRewardItems.Count; ++i)
        {
            if (m_StageRewardItems[i].activeSelf)
            {
                CommonItemBrief itemBrief = m_StageRewardItems[i].GetComponent<CommonItemBrief>();
                itemBrief.SetViewVisible(false);
            }
        }

        for (int i = 0; i < m_GroupScoutRewardItems.Count; ++i)
        {
            if (m_GroupScoutRewardItems[i].activeSelf)
            {
                CommonItemBrief itemBrief = m_GroupScoutRewardItems[i].GetComponent<CommonItemBrief>();
                itemBrief.SetViewVisible(false);
            }
        }

        for (int i = 0; i < m_ScoutIcons.Length; ++i) { m_ScoutIcons[i].SetViewVisible(false); }
    }

    /// <summary>
    /// Rebuilds both reward lists for the main player's sex and then resizes their row pools.
    /// </summary>
    private void RefreshRewardInfo(int bossId, int scountLevel)
    {
        StaticData.GuildBossBossRewardConf bossRewardConf = GuildBossLogic.Instance.BossConf;
        Protocols.RewardItem rewardItems = null;
        if (null != bossRewardConf)
        {
            rewardItems = Protocols.RewardItem.CreateAndFill(bossRewardConf.MaleRewareItem, bossRewardConf.FemaleRewareItem);
            m_StageRewards = rewardItems.GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
            CheckCreateStageRewardItem(m_LevelDropRewardContainer);
        }

        StaticData.GuildBossGroupScountConf groupScountConf = GuildBossLogic.Instance.GetGroupScoutConfByLevel(scountLevel);
        if (null != groupScountConf)
        {
            rewardItems = Protocols.RewardItem.CreateAndFill(groupScountConf.MaleRewareItem, groupScountConf.FemaleRewareItem);
            m_GroupScoutRewards = rewardItems.GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
            CheckCreateGroupScoutRewardItem(m_GroupRewardContainer);
        }
        else
        {
            // With no conf for this guild level, the list is empty, so every pooled group row is
            // deactivated.
            m_GroupScoutRewards = new List<Protocols.GameItemBase>();
            CheckCreateGroupScoutRewardItem(m_GroupRewardContainer);
        }
    }

    /// <summary>
    /// Example: with 5 pooled rows and 3 rewards, rows 3 and 4 are deactivated. With 2 rows and 4
    /// rewards, rows 0 and 1 are activated and two new copies are added.
    /// </summary>
    private void CheckCreateStageRewardItem(RectTransform elemsParent)
    {
        if (m_StageRewardItems.Count > m_StageRewards.Count)
        {
            for (int i = m_StageRewards.Count; i < m_StageRewardItems.Count; ++i)
            {
                m_StageRewardItems[i].SetActive(false);
            }
        }
        else
        {
            int nActiveElems = m_StageRewardItems.Count;
            for (int i = 0; i < m_StageRewards.Count; ++i)
            {
                if (i < nActiveElems)
                {
                    m_StageRewardItems[i].SetActive(true);
                }
                else
                {
                    GameObject newElem = GameObject.Instantiate(m_PreCommonRewardItem);
                    m_StageRewardItems.Add(newElem);
                }
            }
        }

        // Each active row, including each new copy whose prefab is active, is reparented under the
        // container and has its transform reset.
        for (int i = 0; i < m_StageRewardItems.Count; ++i)
        {
            if (m_StageRewardItems[i].activeSelf)
            {
                CommonItemBrief itemBrief = m_StageRewardItems[i].GetComponent<CommonItemBrief>();
                Transform itemBriefTransform = itemBrief.gameObject.transform;
                itemBriefTransform.SetParent(elemsParent);
                GlobalFunc.InitialTransform(itemBriefTransform);
            }
        }
    }

    /// <summary>
    /// Same pooling rule as CheckCreateStageRewardItem, applied to the group scout reward rows.
    /// </summary>
    private void CheckCreateGroupScoutRewardItem(RectTransform elemsParent)
    {
        if (m_GroupScoutRewardItems.Count > m_GroupScoutRewards.Count)
        {
            for (int i = m_GroupScoutRewards.Count; i < m_GroupScoutRewardItems.Count; ++i)
            {
                m_GroupScoutRewardItems[i].SetActive(false);
            }
        }
        else
        {
            int nActiveElems = m_GroupScoutRewardItems.Count;
            for (int i = 0; i < m_GroupScoutRewards.Count; ++i)
            {
                if (i < nActiveElems)
                {
                    m_GroupScoutRewardItems[i].SetActive(true);
                }
                else
                {
                    GameObject newElem = GameObject.Instantiate(m_PreCommonRewardItem);
                    m_GroupScoutRewardItems.Add(newElem);
                }
            }
        }

        for (int i = 0; i < m_GroupScoutRewardItems.Count; ++i)
        {
            if (m_GroupScoutRewardItems[i].activeSelf)
            {
                CommonItemBrief itemBrief = m_GroupScoutRewardItems[i].GetComponent<CommonItemBrief>();
                Transform itemBriefTransform = itemBrief.gameObject.transform;
                itemBriefTransform.SetParent(elemsParent);
                GlobalFunc.InitialTransform(itemBriefTransform);
            }
        }
    }

    private void RefreshRankInfo(List<Protocols.Scoutser> rankInfos)
    {
        // A null rank list is treated as empty, which deactivates every pooled rank row.
        CheckCreateRankItem(rankInfos == null ? new List<Scoutser>() : rankInfos, m_RankInfoTransform);
    }

    private void CheckCreateRankItem(List<Protocols.Scoutser> rankInfos, RectTransform elemsParent)
    {
        if (null != rankInfos)
        {
            if (m_RankItems.Count > rankInfos.Count)
            {
                // Unlike the reward pools, this branch also re-activates rows below the count.
                // Example: 6 rows and 4 entries gives rows 0 to 3 on and rows 4 and 5 off.
                for (int i = 0; i < m_RankItems.Count; ++i)
                {
                    m_RankItems[i].SetActive(i < rankInfos.Count);
                }
            }
            else
            {
                int nActiveElems = m_RankItems.Count;
                for (int i = 0; i < rankInfos.Count; ++i)
                {
                    if (i < nActiveElems)
                    {
                        m_RankItems[i].SetActive(true);
                    }
                    else
                    {
                        GameObject newElem = GameObject.Instantiate(m_RankBaseItem);
                        m_RankItems.Add(newElem);
                    }
                }
            }

            for (int i = 0; i < m_RankItems.Count; ++i)
            {
                if (m_RankItems[i].activeSelf)
                {
                    GBossRankBaseItem itemBrief = m_RankItems[i].GetComponent<GBossRankBaseItem>();
                    // The row index is passed as a zero-based rank; GBossRankBaseItem shows it as
                    // i + 1.
                    itemBrief.InitElem(i, rankInfos[i]);
                    Transform itemBriefTransform = itemBrief.gameObject.transform;
                    itemBriefTransform.SetParent(elemsParent);
                    GlobalFunc.InitialTransform(itemBriefTransform);
                }
            }
        }
    }

    /// <summary>
    /// ShowView passes isAfterScout false, so opening the panel records the current levels without
    /// pushing level-up tips.
    /// </summary>
    public void RefreshScoutInfo(Protocols.ScoutInfo scoutInfo, bool isAfterScout)
    {
        ResetGroupLevelExpBar(scoutInfo, isAfterScout);

        ResetPlayerLevelExpBar(scoutInfo, isAfterScout);

        RefreshRankInfo(scoutInfo.Rank);

        RefreshRewardInfo(GuildBossLogic.Instance.BossId, scoutInfo.GuildScoutsLevel);

        // Must follow RefreshRewardInfo, which replaces m_GroupScoutRewards and resizes the
        // matching row pool.
        LoadAtlas(m_GroupScoutRewards, m_GroupScoutRewardItems);
    }

    private void ResetPlayerLevelExpBar(Protocols.ScoutInfo scoutInfo, bool isAfterScout)
    {
        StaticData.GuildBossPlayerScountLevelConf playerScoutConf = GuildBossLogic.Instance.GetPlayerScoutConfByLevel(scoutInfo.MyScoutsLevel);
        if (null != playerScoutConf)
        {
            m_MyScoutLevel.text = scoutInfo.MyScoutsLevel + SystemTips.GetTipsContent("GuildBoss_DamageUpPoint", new string[] { playerScoutConf.AddDamageValue.ToString() });
            // A NextLevelNeedExp of 0 marks the top level and also avoids dividing by zero.
            // Example: 30 exp of 120 needed gives 0.25; 150 of 120 caps at 1.
            if (playerScoutConf.NextLevelNeedExp != 0)
            {
                m_PlayerExpText.text = scoutInfo.MyScoutsExp + " / " + playerScoutConf.NextLevelNeedExp;
                m_PlayerExpText.color = Color.white;
                m_MyScoutBar.value = scoutInfo.MyScoutsExp <= playerScoutConf.NextLevelNeedExp ? (float)scoutInfo.MyScoutsExp / playerScoutConf.NextLevelNeedExp : 1;
            }
            else
            {
                m_PlayerExpText.text = SystemTips.GetTipsContent("GuildBoss_ReachLimit");
                m_PlayerExpText.color = Color.yellow;
                m_MyScoutBar.value = 1;
            }

            m_PlayerExpText.gameObject.SetActive(true);
            m_MyScoutBar.gameObject.SetActive(true);

            if (isAfterScout)
            {
                // A level-up tip is pushed for any change from the stored level, not only a rise.
                if (m_LastPlayerScoutLevel != scoutInfo.MyScoutsLevel)
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("GuildBoss_PlayerScoutLevelUp", new string[] { scoutInfo.MyScoutsLevel.ToString(), playerScoutConf.AddDamageValue.ToString() }));
                }
                // Pushed on every post-scout refresh while the player is at the top level, not
                // only when it is first reached.
                if (playerScoutConf.NextLevelNeedExp == 0)
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("GuildBoss_PlayerScoutLevelMax"));
                }
            }
            m_LastPlayerScoutLevel = scoutInfo.MyScoutsLevel;
        }
        else
        {
            m_PlayerExpText.gameObject.SetActive(false);
            m_MyScoutBar.gameObject.SetActive(false);
        }
    }

    private void ResetGroupLevelExpBar(Protocols.ScoutInfo scoutInfo, bool isAfterScout)
    {
        // Looked up by using the guild scout level as the data id, whereas RefreshRewardInfo uses
        // GetGroupScoutConfByLevel.
        StaticData.GuildBossGroupScountConf groupScountConf = StaticData.StaticDataVisitor.Instance.GetDataById<StaticData.GuildBossGroupScountConf>(scoutInfo.GuildScoutsLevel);
        if (null != groupScountConf)
        {
            m_DanceGroupScoutLevel.text = scoutInfo.GuildScoutsLevel.ToString();

            if (groupScountConf.NextLevelNeedExp != 0)
            {
                m_GroupExpText.text = scoutInfo.GuildScoutsExp + " / " + groupScountConf.NextLevelNeedExp;
                m_GroupExpText.color = Color.white;
                m_DanceGroupScoutBar.value = scoutInfo.GuildScoutsExp <= groupScountConf.NextLevelNeedExp ? (float)scoutInfo.GuildScoutsExp / groupScountConf.NextLevelNeedExp : 1;
            }
            else
            {
                m_GroupExpText.text = SystemTips.GetTipsContent("GuildBoss_ReachLimit");
                m_GroupExpText.color = Color.yellow;
                m_DanceGroupScoutBar.value = 1;
            }

            m_GroupExpText.gameObject.SetActive(true);
            m_DanceGroupScoutBar.gameObject.SetActive(true);

            // The level is remembered even when isAfterScout is false, so the tip fires only for a
            // change caused by a scout.
            if (m_LastGroupScoutLevel != scoutInfo.GuildScoutsLevel)
            {
                if (isAfterScout)
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("GuildBoss_GroupScoutLevelUp", new string[] { scoutInfo.GuildScoutsLevel.ToString() }));
                }
            }
            m_LastGroupScoutLevel = scoutInfo.GuildScoutsLevel;
        }
        else
        {
            m_GroupExpText.gameObject.SetActive(false);
            m_DanceGroupScoutBar.gameObject.SetActive(false);
        }
    }

    public void OnClickRewardBtn()
    {
        // The wait indicator is keyed to the reply ID. The reply reaches
        // OnHandlePlayerOpenRewardUIRsp, which opens the reward view.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_PLAYER_OPEN_REWARD_UI_RSP);

        Protocols.GuildBossPlayerOpenRewardUiReq req = new Protocols.GuildBossPlayerOpenRewardUiReq();
        req.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        ClientNet.SendMessage(req);
    }

    public void OnClickEnterMapBtn()
    {
        // From the dance wait room, the player confirms first. Confirming sets the location to the
        // guild boss lobby before asking to leave the current scene; from anywhere else, entry
        // starts at once.
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCEWAITROOM)
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("GuildBoss_EnterMapTips"), string.Empty), delegate()
            {
                GlobalDefine.s_CurPlayerLocation = EPlayerLocation.GUILDBOSSLOBBY;
                SceneLogic.Instance.PlayerLeaveSceneReq(false);
            }, null);
        }
        else
        {
            GuildBossLogic.Instance.StartEnterGBossScene();
        }
    }

    public void OnClickScoutBtn(int scoutType)
    {
        // The scout type comes from the button's click binding, and the batch view opens with 1 as
        // its second argument.
        BatchScoutView.ShowVeiw(scoutType, 1);
    }

    public void OnClickCloseBtn()
    {
        HideView(true);
    }

    public void OnClickTipsBtn()
    {
        m_Parent.ShowSystemIntro(SystemTips.GetIntroContent("GuildBoss_ScoutTips"));
    }

    public void OnToggleChange(Toggle toggle)
    {
        // Only the toggle being turned on reacts, so a tab switch is handled once and not again
        // for the toggle turning off.
        if (toggle.isOn)
        {
            m_RewardInfo.SetActive(toggle == m_ScoutRewardToggle);
            m_RankInfo.SetActive(toggle == m_ScoutRankToggle);
        }
    }

    void OnHandlePlayerOpenBossMapUiRsp(GuildBossPlayerOpenBossMapUiRsp rsp)
    {
        // Once the boss map reply arrives, both this panel and the parent box close.
        HideView(true);
    }

    void OnHandlePlayerOpenRewardUIRsp(GuildBossPlayerOpenRewardUiRsp rsp)
    {
        BossRconRewardView.ShowView(rsp);
    }

    /// <summary>
    /// Starts a confirmation chain: a cost prompt with the currency name and amount, then
    /// CheckCostYes, then ScoutReq. Nothing is shown when the conf, pay type or currency data is
    /// missing.
    /// </summary>
    private void CheckCost(int scoutType)
    {
        StaticData.GuildBossScountPhaseConf scountConf = GuildBossLogic.Instance.GetScoutPhaseConf(scoutType);
        if (null != scountConf)
        {
            GameResourceTypes resType = ItemBagLogic.Instance.GetMoneyTypeByPayType((EPayType)scountConf.PayType);
            if (resType != GameResourceTypes.None)
            {
                StaticData.SpecialItemResStaticData specialItem = StaticData.StaticDataVisitor.Instance.GetDataById<StaticData.SpecialItemResStaticData>((int)resType);
                if (null != specialItem)
                {
                    string msg = SystemTips.GetTipsContent("GuildBoss_ScoutCost", new string[]{specialItem.Res, scountConf.CostMoneyNum.ToString()});
                    // The scout type travels as boxed callback data and is unboxed with an int
                    // cast in the callbacks.
                    CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(msg, string.Empty), new TipsBoxControl.CallBKWithData(CheckCostYes), scoutType);
                }
            }
        }
    }

    private void CheckCostYes(object data)
    {
        int scoutType = (int)data;
        StaticData.GuildBossScountPhaseConf scountConf = GuildBossLogic.Instance.GetScoutPhaseConf(scoutType);
        GameResourceTypes resType = ItemBagLogic.Instance.GetMoneyTypeByPayType((EPayType)scountConf.PayType);
        if (resType != GameResourceTypes.None)
        {
            // Only a coupon cost is checked against the current balance; other currencies go
            // straight to the request.
            if (resType == GameResourceTypes.Coupon && ItemBagLogic.Instance.GetResCount((short)resType) < scountConf.CostMoneyNum)
            {
                // Even when coupons are short, confirming this second box still sends the scout
                // request.
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCoupon"), string.Empty), new TipsBoxControl.CallBKWithData(ScoutReq), scoutType);
            }
            else
            {
                ScoutReq(scoutType);
            }
        }
    }

    private void ScoutReq(object data)
    {
        // The wait indicator is keyed to the scout reply ID before the request is sent.
        int scoutType = (int)data;
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_PLAYER_SCOUNT_RSP);

        Protocols.GuildBossPlayerScountReq req = new Protocols.GuildBossPlayerScountReq();
        req.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        req.ScountType = scoutType;
        ClientNet.SendMessage(req);
    }
}
