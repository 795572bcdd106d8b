/*
 * Shows the outcome of a guild boss challenge and returns the player to the scene after a
 * countdown. PrepareToShow reads a GuildBossChallengeResultNtf, indexes the stage players by id in
 * m_StagePlayerInfo, and fills in the main player's score and grade, the boss stars, the two blood
 * sliders and the damage breakdown. ReadyToShow reads that same index to build m_UpgradeRewards
 * (role exp first, then listed items) and lays the rewards out in pooled item views. Update runs a
 * ten-second countdown, restarted by OnDoEnable, that sends a leave-scene request; clicking the
 * share button stops it and hides the seconds text.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

public class SummarizeBossWnd : UIWindow
{
    [SerializeField]
    Text m_SecondsText;

    [SerializeField]
    Text m_BossNameTxt;

    [SerializeField]
    Image[] m_SongDifArray = new Image[5];

    [SerializeField]
    RectTransform m_ItemContainer;

    [SerializeField]
    GameObject m_RewardItemPrefab;

    [SerializeField]
    MyScoresInfo m_MyScoreInfo;

    [SerializeField]
    RankModelView m_RankModelView;

    [SerializeField]
    GameObject m_ScreenShotPrefab;

    [SerializeField]
    Slider m_BloodSlider;

    [SerializeField]
    Slider m_BloddHurtSlider;

    [SerializeField]
    Text m_BossCurBloodTxt;

    [SerializeField]
    Text m_CurHurtTxt;

    [SerializeField]
    Text m_ScoreHurtTxt;

    [SerializeField]
    Text m_EvaluationHurtTxt;

    [SerializeField]
    Text m_ZCHurtTxt;

    [SerializeField]
    Text m_TotalHurtTxt;

    [SerializeField]
    Text m_HurtRankTxt;

    [SerializeField]
    ScoreLevel m_ScoreLevel;

    [SerializeField]
    ScoreLevel m_ScoreLevelRight;

    /// <summary>
    /// Share/screenshot element, instantiated on the first OnDoEnable and kept for later enables.
    /// </summary>
    CaptureScreenShotElem m_CaptureScreenShotToShareElem;
    bool autoClose = true;
    /// <summary>
    /// Time the countdown started; float.MaxValue means no countdown is running.
    /// </summary>
    float m_fAutoTime = float.MaxValue;
    /// <summary>
    /// Countdown length in seconds.
    /// </summary>
    float m_fStrTime = 10;

    /// <summary>
    /// Pool of reward item views that only grows; surplus views are deactivated rather than
    /// destroyed.
    /// </summary>
    List<CommonItemBrief> m_VipRewardItems = new List<CommonItemBrief>();
    /// <summary>
    /// Rebuilt on each ReadyToShow, and read in CheckCreateUpgradeRewardItem by the same index as
    /// the pooled views.
    /// </summary>
    List<GameItemBase> m_UpgradeRewards;
    /// <summary>
    /// Stage players keyed by id; Dictionary.Add throws if the notification lists the same id
    /// twice.
    /// </summary>
    Dictionary<ulong, EndStagePlayerInfo> m_StagePlayerInfo = new Dictionary<ulong, EndStagePlayerInfo>();

    void Start () {
        m_fAutoTime = Time.time;
        transform.SetAsLastSibling();
    }

    void Update()
    {
        if (!autoClose)
            return;
        // The countdown starts at Start and restarts each time the window is enabled. Before
        // m_fAutoTime is set, adding 10 to float.MaxValue still gives float.MaxValue, so this test
        // stays false.
        if (Time.time > m_fStrTime + m_fAutoTime)
        {
            // The timer is reset to float.MaxValue right after the request, so the leave request
            // is sent only once per countdown.
            OnLeaveDanceRoom();
            m_fAutoTime = float.MaxValue;
        }
        // Shows whole seconds left, truncated: 3.4 seconds after the start, 10 - 3.4 = 6.6 is
        // shown as 6.
        m_SecondsText.text = ((int)(m_fStrTime - (Time.time - m_fAutoTime))) + SystemTips.GetTipsContent("Match_CountDown"); 
    }

    void OnLeaveDanceRoom()
    {
        Protocols.PlayerLeaveSceneReq req = new Protocols.PlayerLeaveSceneReq();
        ClientNet.SendMessage(req);
    }

    protected override void PrepareToShow(object uiData)
    {
        // uiData must be a GuildBossChallengeResultNtf; any other type makes the as-cast give
        // null, and the next line then throws.
        Protocols.GuildBossChallengeResultNtf resultNtf = uiData as Protocols.GuildBossChallengeResultNtf;
        Protocols.EndStageNtf data = resultNtf.stageInfo;

        // Cleared so that players from an earlier showing do not remain, and so that Add does not
        // throw on ids seen before.
        m_StagePlayerInfo.Clear();

        if (data != null)
        {
            // A timeout only pops a tip box; the rest of the result is still shown.
            if (data.is_time_out)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("SummarizeOverTime")));
            }
            List<EndStagePlayerInfo> list = data.listPlayer;
            for (int i = 0;i< list.Count; i++)
            {
                m_StagePlayerInfo.Add(list[i].id, list[i]);
            }
        }

        // If the main player is not in the result, the score panel gets null and both grade
        // widgets keep whatever state they had before.
        if (m_StagePlayerInfo.ContainsKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId))
        {
            EndStagePlayerInfo mainData = m_StagePlayerInfo[GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId];
            m_MyScoreInfo.InitMyScoreInfo(mainData);

            if(resultNtf.isPromoteGrade)
            {
                // On promotion the left widget shows the grade one below and the right shows the
                // new grade, e.g. a grade value of 3 gives 2 on the left and 3 on the right.
                m_ScoreLevel.RefreshUI((EDanceGrade)((int)mainData.grade - 1));
                m_ScoreLevelRight.RefreshUI(mainData.grade);
                m_ScoreLevelRight.gameObject.SetActive(true);
            }
            else
            {
                m_ScoreLevel.RefreshUI(mainData.grade);
                m_ScoreLevelRight.gameObject.SetActive(false);
            }
        }
        else
        {
            m_MyScoreInfo.InitMyScoreInfo(null);
        }

        StaticData.GuildBossBossRewardConf conf = GuildBossLogic.Instance.BossConf;
        m_BossNameTxt.text = conf.Name;

        for (int i = 0; i < m_SongDifArray.Length; i++)
        {
            // With Star = 3, icons 0 to 2 are shown and icons 3 and 4 are hidden.
            m_SongDifArray[i].gameObject.SetActive(conf.Star > i);
        }

        m_BossCurBloodTxt.text = resultNtf.curBlood.ToString();
        m_BloodSlider.maxValue = resultNtf.totalBlood;
        m_BloodSlider.minValue = 0;
        m_BloodSlider.value = resultNtf.curBlood;

        // The second slider uses the same 0 to totalBlood range but takes orgBlood, so it can
        // differ from the curBlood slider above.
        m_BloddHurtSlider.maxValue = resultNtf.totalBlood;
        m_BloddHurtSlider.minValue = 0;
        m_BloddHurtSlider.value = resultNtf.orgBlood;

        m_CurHurtTxt.text = resultNtf.blood.ToString();
        m_ScoreHurtTxt.text = "+" + resultNtf.damageScore;
        m_EvaluationHurtTxt.text = "+" + resultNtf.damageGrade;
        m_ZCHurtTxt.text = "+" + resultNtf.damageScount;
        m_TotalHurtTxt.text = resultNtf.totalDamageValue.ToString();

        // A rank of zero or below hides the whole rank row, that is, the text's parent object.
        if (resultNtf.totalDamageRank > 0)
        {
            m_HurtRankTxt.transform.parent.gameObject.SetActive(true);
            m_HurtRankTxt.text = resultNtf.totalDamageRank.ToString();
        }
        else
        {
            m_HurtRankTxt.transform.parent.gameObject.SetActive(false);
        }
    }

    protected override void ReadyToShow(object uiData)
    {
        // Shared CommonUI panels are moved onto this window's canvas; AlreadyHide frees or
        // unregisters the same seven panels.
        CommonUI.Instance.ItemDetailView.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.BuffTips.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.OperatePanel.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.ClothView.AttachTo(UICanvas.transform, false);
        CommonUI.Instance.PersonalBoard.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.WishView.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.ChangeRemarkName.AttachTo(UICanvas.transform, false);

        ulong roleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        PlayerAttrData attr = GamePlayer.MainPlayer.PlayerAttr.AttrData;

        m_UpgradeRewards = new List<GameItemBase>();
        EndStagePlayerInfo playerInfo = null;
        // Without an entry for the main player, the reward list stays empty and every pooled view
        // ends up hidden.
        if (m_StagePlayerInfo.TryGetValue(roleId, out playerInfo))
        {
            GameResourceItem gameResourceItem = new GameResourceItem();
            gameResourceItem.amount = playerInfo.exp;
            gameResourceItem.type = GameResourceTypes.RoleExp;
            // The role-exp entry is always added before any item rewards.
            m_UpgradeRewards.Add(gameResourceItem);

            if (playerInfo.listItem != null)
            {
                // Items are cast to ICommonGameItem, wrapped by RewardItem and expanded using the
                // player's sex.
                m_UpgradeRewards.AddRange(RewardItem.CreateAndFill(playerInfo.listItem.Cast<ICommonGameItem>().ToList()).GetRewardItems(attr.Sex));
            }
        }

        CheckCreateUpgradeRewardItem();

        m_RankModelView.ShowModels(attr, null);
    }

    protected override void AlreadyHide()
    {
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.BuffTips.Free();
        CommonUI.Instance.OperatePanel.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.ClothView.Free();
        CommonUI.Instance.PersonalBoard.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.WishView.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.ChangeRemarkName.Free();

        m_RankModelView.RemoveModels();
    }

    private void CheckCreateUpgradeRewardItem()
    {
        // When the pool is larger than the reward list, views beyond the list are hidden.
        // Otherwise existing views are reactivated and new ones are instantiated for the rest,
        // e.g. a pool of 2 and 5 rewards reactivates views 0 and 1 and creates 3 more.
        if (m_VipRewardItems.Count > m_UpgradeRewards.Count)
        {
            for (int i = 0;i< m_VipRewardItems.Count; i++)
            {
                m_VipRewardItems[i].gameObject.SetActive(i < m_UpgradeRewards.Count);
            }
        }
        else
        {
            int count = m_VipRewardItems.Count;
            for (int i = 0;i< m_UpgradeRewards.Count; i++)
            {
                if (i < count)
                {
                    m_VipRewardItems[i].gameObject.SetActive(true);
                }
                else
                {
                    // New views get no SetActive call here, so they are only filled below if they
                    // are active as instantiated.
                    GameObject tmp = GameObject.Instantiate(m_RewardItemPrefab.gameObject);
                    m_VipRewardItems.Add(tmp.GetComponent<CommonItemBrief>());
                }
            }
        }

        // Active views are the first m_UpgradeRewards.Count entries, so index i points to the
        // matching reward in both lists.
        for (int i = 0; i < m_VipRewardItems.Count; i++)
        {
            if (m_VipRewardItems[i].gameObject.activeSelf)
            {
                CommonItemBrief itemBasic = m_VipRewardItems[i];
                #region set itembasic layout
                Transform trans = itemBasic.gameObject.transform;
                // Views are reparented and reset each time, covering views just instantiated as
                // well as reused ones.
                trans.SetParent(m_ItemContainer);
                trans.localPosition = Vector3.zero;
                trans.localScale = Vector3.one;

                // Rewards in any other catalog are placed in the container but not initialised.
                if (m_UpgradeRewards[i].catalog == EItemCatalogues.Normal)
                {
                    GameNormalItem curItem = m_UpgradeRewards[i] as GameNormalItem;
                    itemBasic.InitItem(new CommonItemInfo
                    {
                        ItemId = curItem.ItemId,
                        Count = curItem.ItemCount,
                        LeftTime = curItem.ItemDuration
                    }, false, true);
                    itemBasic.SetViewVisible(true);
                }
                else if (m_UpgradeRewards[i].catalog == EItemCatalogues.Resource)
                {
                    GameResourceItem curItemR = m_UpgradeRewards[i] as GameResourceItem;
                    itemBasic.InitItem(new CommonItemInfo
                    {
                        ItemId = curItemR.ItemId,
                        Count = curItemR.ItemCount,
                        LeftTime = curItemR.ItemDuration
                    }, false, true);
                    itemBasic.SetViewVisible(true);
                }
                #endregion
            }
        }
    }

    protected override void OnDoEnable()
    {
        autoClose = true;
        m_fAutoTime = Time.time;
        m_SecondsText.transform.localScale = Vector3.one;
        // The share element is created and its click listener is added only once, so later enables
        // do not stack listeners.
        if (null == m_CaptureScreenShotToShareElem)
        {
            m_CaptureScreenShotToShareElem = GameObject.Instantiate(m_ScreenShotPrefab).GetComponent<CaptureScreenShotElem>();
            RectTransform captureScreenShotToShareElemGo = m_CaptureScreenShotToShareElem.GetComponent<RectTransform>();
            captureScreenShotToShareElemGo.transform.SetParent(transform);
            captureScreenShotToShareElemGo.localScale = Vector3.one;
            captureScreenShotToShareElemGo.anchoredPosition3D = Vector3.zero;
            captureScreenShotToShareElemGo.offsetMin = Vector2.zero;
            captureScreenShotToShareElemGo.offsetMax = Vector2.zero;
            m_CaptureScreenShotToShareElem.m_Btn.onClick.AddListener(OnClickCamera);
        }
        // Shown only while the Share system switch is on.
        m_CaptureScreenShotToShareElem.gameObject.SetActive(SystemOnOffData.IsOn(SystemOnOffType.Share));
        m_CaptureScreenShotToShareElem.InitType(EPlayerShareType.DanceEnd);
    }

    void OnClickCamera()
    {
        // Stops the countdown until the next OnDoEnable; the seconds text is hidden by scaling it
        // to zero, and OnDoEnable restores it.
        autoClose = false;
        m_SecondsText.transform.localScale = Vector3.zero;
    }

    protected override void OnDoDisable()
    {
        // Pooled views stay in m_VipRewardItems for reuse; only their atlases are released.
        for (int i = 0; i < m_VipRewardItems.Count; i++)
        {
            m_VipRewardItems[i].ReleaseAtlas();
        }
    }
}
