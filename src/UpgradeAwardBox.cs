/*
 * Shows the level-up reward panel. Update polls every frame, and when the main game is ready,
 * CanShowView allows the current location and the player's level is above the last rewarded level,
 * it sends one reward request for the lowest configured level in that gap.
 * HandlePlayerAttrLevelUpRewardRsp reports the outcome. On success it calls Show, or sets
 * ForceDisplay so a later Update shows the panel; on failure it shows a tip and sets NetError,
 * which blocks further requests while set. Show fills four item grids (current and next, common
 * and VIP) from UpgradeAwardsData, draws levels as digit sprites and pushes a stage-intro message.
 * Hide and OnClickClose take the panel down, and OnClickClose also tells the server the panel was
 * closed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// 升级奖励展示界面
/// </summary>
public class UpgradeAwardBox : MonoBehaviour
{
    /// <summary>
    /// Prefab that SetRewardItem instantiates for common reward slots when the pooled list is
    /// shorter than the reward list; GetComponent reads a CommonItemBrief from it.
    /// </summary>
    [SerializeField]
    private GameObject m_ItemPrefab;

    /// <summary>
    /// VIP counterpart of m_ItemPrefab, used when SetRewardItem is called with isVip true.
    /// </summary>
    [SerializeField]
    private GameObject m_VipItemPrefab;

    /// <summary>
    /// Buttons that open the VIP UI; Show hides all of them for VIP players and shows them for
    /// everyone else.
    /// </summary>
    [SerializeField]
    private Button[] m_VipOpenButtons;

    /// <summary>
    /// Parent of the current common reward views; the four group transforms pair one-to-one with
    /// the four CommonItemBrief pools below.
    /// </summary>
    [SerializeField]
    private Transform m_ItemGroup;

    [SerializeField]
    private Transform m_NextItemGroup;

    [SerializeField]
    private Transform m_VipItemGroup;

    [SerializeField]
    private Transform m_VipNextItemGroup;

    /// <summary>
    /// Next-level common reward section, switched off when GetNextCommonRewards returns null.
    /// </summary>
    [SerializeField]
    private GameObject m_Next;

    /// <summary>
    /// Next-level VIP reward section, switched off when GetNextVipRewards returns null.
    /// </summary>
    [SerializeField]
    private GameObject m_NextVip;

    /// <summary>
    /// Root of the panel; VipControl, ItemDetailView and WishView attach under it while shown, and
    /// Show and Hide toggle it.
    /// </summary>
    [SerializeField]
    private GameObject m_ViewObject;

    [SerializeField]
    private GameObject m_CurVIp;

    /// <summary>
    /// Title digits of the reward level, drawn from m_TitleSprites; three images cover levels from
    /// 1 to 999.
    /// </summary>
    [SerializeField]
    private Image m_TitleLevelUnit;

    [SerializeField]
    private Image m_TitleLevelTens;

    [SerializeField]
    private Image m_TitleLevelHundreds;

    /// <summary>
    /// Body digits of the reward level, drawn from m_BodySprites.
    /// </summary>
    [SerializeField]
    private Image m_CurLevelUnit;

    [SerializeField]
    private Image m_CurLevelTens;

    [SerializeField]
    private Image m_CurLevelHundreds;

    /// <summary>
    /// Body digits of the next reward level, filled only by RefreshNextCommonItems.
    /// </summary>
    [SerializeField]
    private Image m_NextLevelUnit;

    [SerializeField]
    private Image m_NextLevelTens;

    [SerializeField]
    private Image m_NextLevelHundreds;


    /// <summary>
    /// Digit sprites indexed by digit value 0 to 9; a single-digit level is used directly as the
    /// index.
    /// </summary>
    [SerializeField]
    private Sprite[] m_TitleSprites;

    [SerializeField]
    private Sprite[] m_BodySprites;

    /// <summary>
    /// Stage description box, shown by Show and ShowStageView and hidden by Hide; Start gives it
    /// HandleOpenUI as its callback.
    /// </summary>
    [SerializeField]
    private UpgradeStageBox m_UpgradeStageBox;

    [SerializeField]
    private GameObject m_MainUI;

    [SerializeField]
    private GameObject m_RingGroup;

    /// <summary>
    /// Canvas whose sorting is switched between TopLayer order 35 (ResetLayer) and Default order 1
    /// (ReduceLayer).
    /// </summary>
    [SerializeField]
    private Canvas m_MyCanvas;

    
    /// <summary>
    /// Pools of item views reused across Show calls: SetRewardItem grows them on demand and
    /// ClearAll only deactivates entries, so views are never destroyed.
    /// </summary>
    List<CommonItemBrief> m_ItemList = new List<CommonItemBrief>();
    List<CommonItemBrief> m_NextItemList = new List<CommonItemBrief>();
    List<CommonItemBrief> m_VipItemList = new List<CommonItemBrief>();
    List<CommonItemBrief> m_VipNextItemList = new List<CommonItemBrief>();

    /// <summary>
    /// Level whose rewards are displayed; Update sets it to the first configured level above
    /// LevelUpRewardLevel just before sending the request.
    /// </summary>
    private int m_RewardLevel;


    /// <summary>
    /// True from Show until Hide; Update and the response handler skip Show while it is set.
    /// </summary>
    bool m_IsShow=false;

    /// <summary>
    /// Set when a reward request goes out and cleared by the response handler, so Update sends at
    /// most one request until a reply arrives.
    /// </summary>
    bool m_hasSendMes=false;

    #region 按钮事件

    /// <summary>
    /// Hides the panel, reports a behaviour event for levels 3, 4 and 5 when behaviour reporting is
    /// switched on, and then sends the close-UI request whatever the level.
    /// </summary>
    public void OnClickClose()
    {
        Hide();
        if (SystemOnOffData.IsOn(Protocols.SystemOnOffType.PlayerBehaviour))
        {
            // Guards the level checks; a null AttrData skips only the behaviour report, not the
            // close request.
            if (GamePlayer.MainPlayer.PlayerAttr.AttrData != null)
            {
                if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Level == 3)
                {
                    Protocols.PlayerBehaviourReportReq msg = new Protocols.PlayerBehaviourReportReq();
                    msg.behaviourId = (int)ePlayerBehaviourType.BT_Enough_Gift_20;

                    GlobalFunc.SendPlayerBehavious(msg);
                }
                if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Level == 4)
                {
                    Protocols.PlayerBehaviourReportReq msg = new Protocols.PlayerBehaviourReportReq();
                    msg.behaviourId = (int)ePlayerBehaviourType.BT_Enough_Gift_50;

                    GlobalFunc.SendPlayerBehavious(msg);
                }
                if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Level == 5)
                {
                    Protocols.PlayerBehaviourReportReq msg = new Protocols.PlayerBehaviourReportReq();
                    msg.behaviourId = (int)ePlayerBehaviourType.BT_Enough_Gift_80;

                    GlobalFunc.SendPlayerBehavious(msg);
                }
            }
        }
        Protocols.PlayerAttrLevelUpRewardCloseUIReq msg2 = new Protocols.PlayerAttrLevelUpRewardCloseUIReq();
        msg2.reserved = 0;
        ClientNet.SendMessage(msg2);
    }

    /// <summary>
    /// Handles the reply to the reward request. The level 3 to 5 behaviour events are sent with the
    /// error code whether or not it succeeded. On success the panel opens at once if hidden and the
    /// location allows it; otherwise ForceDisplay defers it to Update. m_hasSendMes is cleared in
    /// every case so Update may send again.
    /// </summary>
    public void HandlePlayerAttrLevelUpRewardRsp(Protocols.Error.ErrorID id)
    {
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Level == 3)
        {
            Protocols.PlayerBehaviourReportReq msg = new Protocols.PlayerBehaviourReportReq();
            msg.behaviourId = (int)ePlayerBehaviourType.BT_Enough_Gift_20_Get;
            msg.errorCode = (int)id;
            GlobalFunc.SendPlayerBehavious(msg);
        }
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Level == 4)
        {
            Protocols.PlayerBehaviourReportReq msg = new Protocols.PlayerBehaviourReportReq();
            msg.behaviourId = (int)ePlayerBehaviourType.BT_Enough_Gift_50_Get;
            msg.errorCode = (int)id;
            GlobalFunc.SendPlayerBehavious(msg);
        }
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Level == 5)
        {
            Protocols.PlayerBehaviourReportReq msg = new Protocols.PlayerBehaviourReportReq();
            msg.behaviourId = (int)ePlayerBehaviourType.BT_Enough_Gift_80_Get;
            msg.errorCode = (int)id;
            GlobalFunc.SendPlayerBehavious(msg);
        }
        if (id == Protocols.Error.ErrorID.Success)
        {
            if (!m_IsShow && CanShowView())
            {
                Show();
            }
            else
            {
                // 记录强制显示
                UpgradeAwardsData.Instance.ForceDisplay = true;
            }
        }
        else
        {
            // The error ID's enum name is used as the tips key, so each server error gets its own
            // message.
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(id.ToString()), string.Empty, null, false), null, false);
            // 如果返回非零错误码，屏蔽本次界面刷新
            UpgradeAwardsData.Instance.NetError = true;
        }
        m_hasSendMes = false;
    }

    /// <summary>
    /// World allows the panel only while the UI_World window is showing; the listed dance, wedding,
    /// GB and party locations always allow it, and any other location never does.
    /// </summary>
    private bool CanShowView()
    {
        switch (GlobalDefine.s_CurPlayerLocation)
        {
            case EPlayerLocation.WORLD:
                return UIManager.uimanager.IsUIShowing(EWndID.UI_World);
            case EPlayerLocation.DANCELOBBY:
            case EPlayerLocation.DANCEWAITROOM:
            case EPlayerLocation.WEDDINGHALL:
            case EPlayerLocation.WEDDINGROOM:
            case EPlayerLocation.GBSCENE:
            case EPlayerLocation.PARTYLOBBY:
            case EPlayerLocation.PARTYSCENE:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Opens the VIP UI under the panel root when the VIP system is switched on, else shows the
    /// not-available tip.
    /// </summary>
    public void OnClickOpenVip()
    {
        if (SystemOnOffData.IsOn(Protocols.SystemOnOffType.Vip))
        {
            CommonUI.Instance.VipControl.ShowUI(m_ViewObject.transform, null, false);
        }
        else
        {
            SystemOnOffData.NotAvailableTip();
        }
    }

    /// <summary>
    /// 展示单独界面
    /// </summary>
    public void ShowStageView(int Level)
    {
        // Does nothing when the level has no description list; otherwise shows the stage box alone
        // by activating the root while hiding the main reward UI and ring group.
        if (UpgradeAwardsData.Instance.GetDescInfoListByLevel(Level) != null)
        {
            m_ViewObject.SetActive(true);
            m_MainUI.SetActive(false);
            m_RingGroup.SetActive(false);

            m_UpgradeStageBox.Refresh(Level.ToString(), UpgradeAwardsData.Instance.GetDescInfoListByLevel(Level));
            m_UpgradeStageBox.SetVisible(true);
        }
    }
    #endregion

    #region 展示界面

    /// <summary>
    /// ResetLayer runs first to put the canvas on TopLayer. ClearAll must precede the four Refresh
    /// calls, because they only activate the views and digit images they fill, so leftovers from a
    /// previous level would otherwise stay visible.
    /// </summary>
    void Show()
    {
        ResetLayer();
        m_MainUI.SetActive(true);

        // These shared views are released again in Hide.
        CommonUI.Instance.VipControl.AttachTo(m_ViewObject.transform, false);
        CommonUI.Instance.ItemDetailView.AttachTo(m_ViewObject.transform, true);
        CommonUI.Instance.WishView.RegisterAttach(m_ViewObject.transform);

        m_IsShow = true;
        m_ViewObject.SetActive(true);
        // 显示非vip需要藏
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip)
        {
            for (int i = 0; i < m_VipOpenButtons.Length; i++)
            {
                m_VipOpenButtons[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < m_VipOpenButtons.Length; i++)
            {
                m_VipOpenButtons[i].gameObject.SetActive(true);
            }
        } 
        ClearAll();
        // Rewards are looked up per sex, taken from the main player's IsBoy.
        Protocols.ESex sex = GamePlayer.MainPlayer.PlayerAttr.AttrData.IsBoy() ? Protocols.ESex.SEX_MALE : Protocols.ESex.SEX_FEMALE;
        RefreshTargetCommonItems(m_RewardLevel, sex);
        RefreshNextCommonItems(m_RewardLevel, sex);
        RefreshTargetVipItems(m_RewardLevel, sex);
        RefreshNextVipItems(m_RewardLevel, sex);

        // 弹出信息框文本
        List<UpgradeLevelDescInfo> descInfoList = UpgradeAwardsData.Instance.GetDescInfoListByLevel(m_RewardLevel);
        // The stage box and message appear only when the reward level has descriptions; checking
        // the message later reopens ShowStageView for that level.
        if (descInfoList != null && descInfoList.Count > 0)
        {
            m_UpgradeStageBox.Refresh(m_RewardLevel.ToString(), UpgradeAwardsData.Instance.GetDescInfoListByLevel(m_RewardLevel));
            m_UpgradeStageBox.SetVisible(true);
            MsgBoxItemModel model = new MsgBoxItemModel();
            model.IconType = EMsgBoxItemIconType.Level;
            model.MsgType = EMsgBoxItemMsgType.MissingInfo;
            model.MsgText = SystemTips.GetTipsContent("Level_StageIntro", m_RewardLevel.ToString());
            model.ReceivedTime = ServerTime.Instance.CurServerTime;
            // The lambda captures this local copy, so the callback keeps this level even if
            // m_RewardLevel changes before the message is checked.
            int msgLevel = m_RewardLevel;
            model.OnCheckAction = () =>
            {
                ShowStageView(msgLevel);
            };
            CommonUI.Instance.MsgBox.Push(model);
        }

        // 当前vip奖励框处理
        m_CurVIp.SetActive(true);
    }

    /// <summary>
    /// Releases the shared views attached in Show, hides every part of the panel and clears
    /// ForceDisplay so Update does not reopen it. Awake also calls it, before any Show has run.
    /// </summary>
    public void Hide()
    {
        CommonUI.Instance.ItemDetailView.Free();
		CommonUI.Instance.VipControl.Free();
        CommonUI.Instance.WishView.UnRegisterAttach(m_ViewObject.transform);
        m_IsShow = false;
        m_ViewObject.SetActive(false);
        m_UpgradeStageBox.SetVisible(false);
        m_MainUI.SetActive(false);
        m_RingGroup.SetActive(false);
        UpgradeAwardsData.Instance.ForceDisplay = false;
    }

    /// <summary>
    /// Deactivates every pooled item view and all nine digit images, leaving the Refresh methods to
    /// turn on only what the new level needs.
    /// </summary>
    private void ClearAll()
    {
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            m_ItemList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_NextItemList.Count; i++)
        {
            m_NextItemList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_VipItemList.Count; i++)
        {
            m_VipItemList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_VipNextItemList.Count; i++)
        {
            m_VipNextItemList[i].gameObject.SetActive(false);
        }
        m_TitleLevelUnit.gameObject.SetActive(false);
        m_TitleLevelTens.gameObject.SetActive(false);
        m_TitleLevelHundreds.gameObject.SetActive(false);
        m_CurLevelUnit.gameObject.SetActive(false);
        m_CurLevelTens.gameObject.SetActive(false);
        m_CurLevelHundreds.gameObject.SetActive(false);
        m_NextLevelUnit.gameObject.SetActive(false);
        m_NextLevelTens.gameObject.SetActive(false);
        m_NextLevelHundreds.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the current common rewards, then picks the digit images from the digit count of level.
    /// For level 25 the count is 2, the tens index is 25 / 10 % 10 = 2 and the unit index is 25 %
    /// 10 = 5. Level 0 or 1000 and above matches no branch and shows no digits; a null reward list
    /// shows neither items nor digits.
    /// </summary>
    private void RefreshTargetCommonItems(int level,Protocols.ESex sex)
    {
        List<Protocols.GameItemBase> rewards = UpgradeAwardsData.Instance.GetCommonRewards(level,sex);
        if (rewards != null)
        {
            SetRewardItem(m_ItemList, rewards, m_ItemGroup);
            int count = GetCount(level);
            if (count == 1)
            {
                m_TitleLevelUnit.gameObject.SetActive(true);
                m_TitleLevelUnit.sprite = m_TitleSprites[level];
                m_CurLevelUnit.gameObject.SetActive(true);
                m_CurLevelUnit.sprite = m_BodySprites[level];
            }
            else if (count == 2)
            {
                m_TitleLevelTens.gameObject.SetActive(true);
                m_TitleLevelTens.sprite = m_TitleSprites[level / 10 % 10];
                m_TitleLevelUnit.gameObject.SetActive(true);
                m_TitleLevelUnit.sprite = m_TitleSprites[level % 10];

                m_CurLevelTens.gameObject.SetActive(true);
                m_CurLevelTens.sprite = m_BodySprites[level / 10 % 10];
                m_CurLevelUnit.gameObject.SetActive(true);
                m_CurLevelUnit.sprite = m_BodySprites[level % 10];
            }
            else if (count == 3)
            {
                m_TitleLevelHundreds.gameObject.SetActive(true);
                m_TitleLevelHundreds.sprite = m_TitleSprites[level / 100 % 10];
                m_TitleLevelTens.gameObject.SetActive(true);
                m_TitleLevelTens.sprite = m_TitleSprites[level / 10 % 10];
                m_TitleLevelUnit.gameObject.SetActive(true);
                m_TitleLevelUnit.sprite = m_TitleSprites[level % 10];

                m_CurLevelHundreds.gameObject.SetActive(true);
                m_CurLevelHundreds.sprite = m_BodySprites[level / 100 % 10];
                m_CurLevelTens.gameObject.SetActive(true);
                m_CurLevelTens.sprite = m_BodySprites[level / 10 % 10];
                m_CurLevelUnit.gameObject.SetActive(true);
                m_CurLevelUnit.sprite = m_BodySprites[level % 10];
            }
        }
    }

    private void RefreshNextCommonItems(int level,Protocols.ESex sex)
    {
        List<Protocols.GameItemBase> nextRewards = UpgradeAwardsData.Instance.GetNextCommonRewards(level,sex);
        // The next level comes from UpgradeAwardsData rather than level + 1, and its digits use
        // only body sprites because it has no title.
        int nextLevel = UpgradeAwardsData.Instance.GetNextLevel(level);
        if (nextRewards == null)
        {
            m_Next.SetActive(false);
        }
        else
        {
            m_Next.SetActive(true);
            SetRewardItem(m_NextItemList, nextRewards, m_NextItemGroup);
            int nextCount = GetCount(nextLevel);
           
            if (nextCount == 1)
            {
                m_NextLevelUnit.gameObject.SetActive(true);
                m_NextLevelUnit.sprite = m_BodySprites[nextLevel];
            }
            else if (nextCount == 2)
            {
                m_NextLevelTens.gameObject.SetActive(true);
                m_NextLevelTens.sprite = m_BodySprites[nextLevel / 10 % 10];
                m_NextLevelUnit.gameObject.SetActive(true);
                m_NextLevelUnit.sprite = m_BodySprites[nextLevel % 10];
            }
            else if (nextCount == 3)
            {
                m_NextLevelHundreds.gameObject.SetActive(true);
                m_NextLevelHundreds.sprite = m_BodySprites[nextLevel / 100 % 10];
                m_NextLevelTens.gameObject.SetActive(true);
                m_NextLevelTens.sprite = m_BodySprites[nextLevel / 10 % 10];
                m_NextLevelUnit.gameObject.SetActive(true);
                m_NextLevelUnit.sprite = m_BodySprites[nextLevel % 10];
            }
        }
    }

    /// <summary>
    /// Passes isVip true so missing slots are built from the VIP prefab; this section has no on/off
    /// object of its own, and Show switches m_CurVIp on afterwards.
    /// </summary>
    private void RefreshTargetVipItems(int level, Protocols.ESex sex)
    {
        // 当前奖励
        List<Protocols.GameItemBase> vipRewards  = UpgradeAwardsData.Instance.GetVipRewards(level,sex);
        if (vipRewards != null)
        {
            SetRewardItem(m_VipItemList, vipRewards, m_VipItemGroup, true);
        }
    }

    /// <summary>
    /// Shows the next VIP section only when there are next VIP rewards.
    /// </summary>
    private void RefreshNextVipItems(int level, Protocols.ESex sex)
    {
        List<Protocols.GameItemBase> vipNextRewards = UpgradeAwardsData.Instance.GetNextVipRewards(level,sex);
        if (vipNextRewards != null)
        {
            m_NextVip.SetActive(true);
            SetRewardItem(m_VipNextItemList, vipNextRewards, m_VipNextItemGroup, true);
        }
        else
        {
            m_NextVip.SetActive(false);
        }
    }
    #endregion


    #region 辅助函数

    /// <summary>
    /// Keeps this object across scene loads and starts it hidden.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this);
        Hide();
    }

    /// <summary>
    /// A pending ForceDisplay wins over a new request. Otherwise, with no request in flight, no
    /// recorded network error and level above LevelUpRewardLevel, it scans upward for the first
    /// level IsExistLevel accepts. With LevelUpRewardLevel 3, Level 6, 4 unconfigured and 5
    /// configured, it requests for 5. If no level in the range exists, nothing is sent and the scan
    /// repeats next frame.
    /// </summary>
    void Update()
    {
        if (GamePlayer.MainPlayer != null && LoginLogic.loginLogic.InitMainGame && !m_IsShow && CanShowView())
        {
            // 如果有强制显示，则由强制显示逻辑负责，否则走正常流程
            if (UpgradeAwardsData.Instance.ForceDisplay)
            {
                Show();
            }
            else if (!m_hasSendMes && (GamePlayer.MainPlayer.PlayerAttr.AttrData.Level > GamePlayer.MainPlayer.PlayerAttr.AttrData.LevelUpRewardLevel) && !UpgradeAwardsData.Instance.NetError)
            {
                for (int i = GamePlayer.MainPlayer.PlayerAttr.AttrData.LevelUpRewardLevel + 1; i <= GamePlayer.MainPlayer.PlayerAttr.AttrData.Level; i++)
                {
                    if (UpgradeAwardsData.Instance.IsExistLevel(i))
                    {
                        m_RewardLevel = i;
                        Protocols.PlayerAttrLevelUpRewardReq msg = new Protocols.PlayerAttrLevelUpRewardReq();
                        msg.reserved = 0;
                        ClientNet.SendMessage(msg);
                        m_hasSendMes = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts decimal digits by dividing by 10 until zero: 123 becomes 12, 1, 0, giving 3. Zero
    /// returns 0.
    /// </summary>
    private int GetCount(int level)
    {
        int count = 0;
        while (level != 0)
        {
            level /= 10;
            count++;
        }
        return count;
    }

    /// <summary>
    /// Reuses existing views by index and instantiates a new one only when the pool is shorter than
    /// baseList, parenting it under parent with zero local position and unit scale. Surplus views
    /// are left as they are, so ClearAll must have hidden them beforehand.
    /// </summary>
    private void SetRewardItem(List<CommonItemBrief> itemList, List<Protocols.GameItemBase> baseList,Transform parent, bool isVip = false)
    {
        CommonItemBrief brief = null;
        for (int i = 0; i < baseList.Count; i++)
        {
            if (i < itemList.Count)
            {
                brief = itemList[i];
            }
            else
            {
                GameObject tempObj = null;
                if (isVip)
                {
                    tempObj = Instantiate(m_VipItemPrefab);
                }
                else
                {
                    tempObj = Instantiate(m_ItemPrefab);
                }
                brief = tempObj.GetComponent<CommonItemBrief>();
                itemList.Add(brief);
                Transform tem = tempObj.transform;
                tem.SetParent(parent);
                tem.localPosition = Vector3.zero;
                tem.localScale = Vector3.one;
            }
            // Any item whose exact type is not GameNormalItem is read as a GameResourceItem,
            // giving ItemId and amount with LeftTime 0; normal items give itemId, quantity and
            // duration.
            CommonItemInfo info = new CommonItemInfo()
            {
                ItemId = baseList[i].GetType() != typeof(Protocols.GameNormalItem) ? ((Protocols.GameResourceItem)(baseList[i])).ItemId : ((Protocols.GameNormalItem)(baseList[i])).itemId,
                Count = baseList[i].GetType() != typeof(Protocols.GameNormalItem) ? ((Protocols.GameResourceItem)(baseList[i])).amount : ((Protocols.GameNormalItem)(baseList[i])).quantity,
                LeftTime = baseList[i].GetType() != typeof(Protocols.GameNormalItem) ? 0 : ((Protocols.GameNormalItem)(baseList[i])).duration,
            };
            brief.InitItem(info, true, true);
            brief.SetViewVisible(true);
        }
    }

    #endregion

    #region two more button

    void Start()
    {
        // Registers HandleOpenUI as the callback the stage box passes on to its entries' Go
        // buttons.
        m_UpgradeStageBox.InitAction(HandleOpenUI);
    }

    /// <summary>
    /// Routes a stage entry's Go button to the matching window or request. Couple opens the mall
    /// and, when the player holds none of the couple-application item, adds it to the shopping cart
    /// once the mall has finished showing. Guild and GuildActivity enter the player's dance group
    /// if there is one, else open the guild lobby.
    /// </summary>
    void HandleOpenUI(EUpgradeDescType type)
    {
        switch (type)
        {
            case EUpgradeDescType.Couple:
                {
                    UIManager.ShowUISync(EWndID.UI_MomoMall);
                    if (ItemBagLogic.Instance.GetItemCount(ServerSetting.CoupleSetting.applyCoupleItemId) <= 0)
                    {
                        GameMain.maingame.StartCoroutine(OnLoadShoppingCart());
                    }
                }
                break;
            case EUpgradeDescType.Quest:
                {
                    UIManager.ShowUISync(EWndID.UI_Quest, EQuestFIlterType.Daily);
                }
                break;
            case EUpgradeDescType.Guild:
                {
                    if (GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
                    {
                        Protocols.EnterRoleDanceGroupReq msg = new Protocols.EnterRoleDanceGroupReq();
                        msg.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
                        ClientNet.SendMessage(msg);
                    }
                    else
                    {
                        UIManager.ShowUISync(EWndID.UI_GuildLobby);
                    }
                }
                break;
            case EUpgradeDescType.Vip:
                if (SystemOnOffData.IsOn(Protocols.SystemOnOffType.Vip))
                {
                    CommonUI.Instance.VipControl.ShowUI(m_ViewObject.transform, null, false);
                }
                else
                {
                    SystemOnOffData.NotAvailableTip();
                    // Returning here skips the layer change when the VIP system is off.
                    return;
                }
                break;
            case EUpgradeDescType.MallDiscount:
                {
                    List<int> list = new List<int>();
                    list.Add(0);
                    list.Add(2);
                    UIManager.ShowUISync(EWndID.UI_MomoMall, list);
                }
                break;
            case EUpgradeDescType.MallRecommand:
                {
                    List<int> list = new List<int>();
                    list.Add(0);
                    list.Add(0);
                    UIManager.ShowUISync(EWndID.UI_MomoMall, list);
                }
                break;
            case EUpgradeDescType.Friend:
                {
                    UIManager.ShowUISync(EWndID.UI_Friend);
                }
                break;
            case EUpgradeDescType.Roulette:
                {
                    UIManager.ShowUISync(EWndID.UI_Roulette);
                }
                break;
            case EUpgradeDescType.SecretZone:
                {
                    UIManager.ShowUISync(EWndID.UI_SecretZone);
                }
                break;
            case EUpgradeDescType.FirstRecharge:
                {
                    UIManager.ShowUISync(EWndID.UI_ActivityFirstRecharge);
                }
                break;
            case EUpgradeDescType.Activity:
                {
					UIManager.ShowUISync(EWndID.UI_ActivityCenter);
                }
                break;
            case EUpgradeDescType.GuildActivity:
                {
                    if (GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
                    {
                        Protocols.EnterRoleDanceGroupReq msg = new Protocols.EnterRoleDanceGroupReq();
                        msg.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
                        ClientNet.SendMessage(msg);
                        // Started on GameMain's coroutine runner rather than this component; it
                        // waits for group membership before asking for activity info.
                        GameMain.maingame.StartCoroutine(OnLoadGuildActivity());
                    }
                    else
                    {
                        UIManager.ShowUISync(EWndID.UI_GuildLobby);
                    }
                }
                break;
            case EUpgradeDescType.Intimacy:
                {
                    UIManager.ShowUISync(EWndID.UI_WeddingHall);
                }
                break;
            default:
                break;
        }

        // Apart from Vip, every case ends by dropping this canvas from the TopLayer setting
        // applied in Show to Default order 1.
        if (System.Enum.Parse(typeof(EUpgradeDescType), type.ToString()) != null && type != EUpgradeDescType.Vip)
        {
            ReduceLayer();
        }
    }

    /// <summary>
    /// Yields one frame at a time while the mall window exists but is not yet in the Show state; if
    /// GetUIWnd returns null the wait ends at once. It then adds the couple-application item's
    /// goods to the cart and opens the cart.
    /// </summary>
    IEnumerator OnLoadShoppingCart()
    {
        while (UIManager.uimanager.GetUIWnd(EWndID.UI_MomoMall) != null &&
            UIManager.uimanager.GetUIWnd(EWndID.UI_MomoMall).UIState != UIWindow.EWndStates.WndState_Show)
        {
            yield return null;
        }

        Protocols.MomoGoods good = MomoMallData.Instance.GetMomoGoodByItemId(ServerSetting.CoupleSetting.applyCoupleItemId);
        ShoppingCartData.Instance.AddCartGood(good.Id);

        UIManager.ShowUISync(EWndID.UI_ShoppingCart, EShoppingCartType.MallCart);
    }

    /// <summary>
    /// Waits for the world window to finish showing, requests the player's own attributes with a
    /// net wait on the matching reply, then waits until the personal board is active before
    /// triggering its couple button.
    /// </summary>
    IEnumerator OnLoadPersonal()
    {
        while (UIManager.uimanager.GetUIWnd(EWndID.UI_World) != null &&
            UIManager.uimanager.GetUIWnd(EWndID.UI_World).UIState != UIWindow.EWndStates.WndState_Show)
        {
            yield return null;
        }
        Protocols.GetPlayerAttrReq req = new Protocols.GetPlayerAttrReq();
        req.playerId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        ClientNet.SendMessage(req);

        CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_PLAYER_GET_ATTR_RSP);
        while (!CommonUI.Instance.PersonalBoard.gameObject.activeInHierarchy)
        {
            yield return null;
        }
        CommonUI.Instance.PersonalBoard.OnCoupleBtnClick();
    }

    /// <summary>
    /// Polls each frame until the dance group data reports membership after the enter request, then
    /// asks for that group's activity info.
    /// </summary>
    IEnumerator OnLoadGuildActivity()
    {
        while (!MyDanceGroupData.s_MyDanceGroupData.m_IsInDanceGroup)
        {
            yield return null;
        }
        Protocols.GetDanceGroupActivityInfoReq msg = new Protocols.GetDanceGroupActivityInfoReq();
        msg.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        ClientNet.SendMessage(msg);
    }

    void ReduceLayer()
    {
        m_MyCanvas.sortingLayerName = "Default";
        m_MyCanvas.sortingOrder = 1;
    }

    void ResetLayer()
    {
        m_MyCanvas.sortingLayerName = "TopLayer";
        m_MyCanvas.sortingOrder = 35;
    }
    #endregion
}
