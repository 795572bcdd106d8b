/*
 * Drives the daily activity window: points, reset hour, progress bar, chest row and the scrollable
 * list of daily targets, all rebuilt from ActivityLogic's DailyActivityData whenever the window
 * opens or the state notification arrives. The first refresh instantiates chest and target
 * widgets, and later refreshes only update them in place. Clicking a chest fills pooled reward
 * items and hands them to the tip box. Claiming sends the request and passes the same items to the
 * reward box, which calls CollectionRewardItem to park them again. Target buttons route to other
 * windows, scenes or dance group flows.
 */
using UnityEngine;
using Protocols;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

public class DailyActivityControl : UIWindow
{
    [SerializeField]
    private Text m_CurActivity;

    [SerializeField]
    private Text m_ResetTime;

    [SerializeField]
    private Image m_Progressbar;

    [SerializeField]
    private GameObject m_DailyActivityEleParent;

    [SerializeField]
    private GameObject m_DailyActivityElePrefab;

    [SerializeField]
    private GameObject m_ChestParent;

    [SerializeField]
    private GameObject m_ChestPrefab;

    [SerializeField]
    private DailyRewardTipBox m_DailyRewardTipBox;

    [SerializeField]    
    private DailyRewardBox m_DailyRewardBox;

    [SerializeField]
    private GameObject m_RewardItemPrefab;

    [SerializeField]
    private Transform m_TemporaryParent;

    [SerializeField]
    private GameObject m_SystemDescriptionPre;

    /// <summary>
    /// Set true only after the target widgets have been built, and it also gates chest creation in
    /// FreshChest.
    /// </summary>
    private int m_CurChestId = 0;
    private bool m_HasInit = false;
    private SystemIntro m_SystemIntro;
    /// <summary>
    /// Reward widgets are reused by index across chest clicks; the show lists hold the ones
    /// currently handed to a popup.
    /// </summary>
    private List<DailyActivityRewardItem> m_ItemPool = new List<DailyActivityRewardItem>();
    private List<DailyActivityRewardItem> m_VipItemPool = new List<DailyActivityRewardItem>();
    private List<DailyActivityRewardItem> m_ShowItemList = new List<DailyActivityRewardItem>();
    private List<DailyActivityRewardItem> m_ShowVipItemList = new List<DailyActivityRewardItem>();
    private List<DailyActivityChestItem> m_ChestItemPool = new List<DailyActivityChestItem>();
    private List<DailyActivityElem> m_DailyActivityElemPool = new List<DailyActivityElem>();

    private List<DailyActivityElem> m_CompleteElemPool = new List<DailyActivityElem>(); // 包含一个元素，则显示置底

    #region UI
    /// <summary>
    /// Created lazily on first use and parented to this window, with zero anchored position and
    /// size delta.
    /// </summary>
    private SystemIntro SystemIntro
    {
        get
        {
            if (m_SystemIntro == null)
            {
                GameObject systemIntroGo = GameObject.Instantiate(m_SystemDescriptionPre);
                systemIntroGo.transform.SetParent(transform);
                systemIntroGo.transform.localPosition = Vector3.zero;
                systemIntroGo.transform.localScale = Vector3.one;
                RectTransform systemIntroRec = systemIntroGo.GetComponent<RectTransform>();
                systemIntroRec.anchoredPosition3D = Vector3.zero;
                systemIntroRec.sizeDelta = Vector2.zero;

                m_SystemIntro = systemIntroGo.GetComponent<SystemIntro>();
            }
            return m_SystemIntro;
        }
    }

    #endregion

    protected override void PrepareToShow(object uiData)
    {
        base.PrepareToShow(uiData);

        CommonUI.Instance.ItemDetailView.AttachTo(transform);
        CommonUI.Instance.VipControl.AttachTo(transform);
    }

    /// <summary>
    /// Scrolls the target list back to the top, hides the intro panel and refreshes from the
    /// current data before the window reports itself ready.
    /// </summary>
    protected override void ReadyToShow(object uiData)
    {
        this.BackToTop();
        this.SystemIntro.HideView();
        OnHandlePlayerActivityDailyActivityStateNtf();
        this.ChangeUIState(EUIState.Ready);
    }

    protected override void AlreadyHide()
    {
        base.AlreadyHide();
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.VipControl.Free();
        ReleaseAllItem();
    }

    /// <summary>
    /// Listens for the state notification only while enabled, so a hidden window does no refresh
    /// work.
    /// </summary>
    protected override void OnDoEnable()
    {
        EventManager.AddL2UEventListener("L2U_PlayerActivityDailyActivityStateNtf", OnHandlePlayerActivityDailyActivityStateNtf);
    }

    protected override void OnDoDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_PlayerActivityDailyActivityStateNtf", OnHandlePlayerActivityDailyActivityStateNtf);
    }

    /// <summary>
    /// Returns to the current scene's window, naming this window as the third argument as the other
    /// navigation calls here do.
    /// </summary>
    public void OnCloseBtnClick()
    {
        UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_DailyActivity);
    }

    /// <summary>
    /// Frees each reward item's loaded atlas when the window hides; the GameObjects themselves stay
    /// in the pools.
    /// </summary>
    void ReleaseAllItem()
    {
        for (int i = 0; i < m_ShowItemList.Count; i++)
        {
            m_ShowItemList[i].Release();
        }

        for (int i = 0; i < m_ShowVipItemList.Count; i++)
        {
            m_ShowVipItemList[i].Release();
        }

        for (int i = 0; i < m_VipItemPool.Count; i++)
        {
            m_VipItemPool[i].Release();
        }

        for (int i = 0; i < m_ItemPool.Count; i++)
        {
            m_ItemPool[i].Release();
        }
    }


    /// <summary>
    /// Stops early when there is no daily data; otherwise labels, progress bar, chests and targets
    /// are all refreshed from the same snapshot.
    /// </summary>
    void OnHandlePlayerActivityDailyActivityStateNtf()
    {
        DailyActivityData data = ActivityLogic.Instance.GetActivityData().DailyActivityData;
        if (data == null)
            return;
        m_ResetTime.text = data.ResetTimeHour + ":00";
        m_CurActivity.text = data.CurActivityPoints.ToString();
        List<DailyActivityChest> list = data.Chests;
        if (null != list && 0 < list.Count)
        {
            // The last chest's threshold is the bar's full length. With 40 points and a last
            // threshold of 100 the bar fills to 0.4, and at 100 or more it is clamped to 1.
            int lengthMax = list[list.Count-1].activityPoints;
            float per = (float)data.CurActivityPoints / lengthMax;
            if (data.CurActivityPoints >= lengthMax)
            {
                m_Progressbar.fillAmount = 1;
            }
            else
            {
                m_Progressbar.fillAmount = per;
            }          
        }
        else
        {
            // With no chests configured the bar shows as full.
            m_Progressbar.fillAmount = 1;
        }

        FreshChest(data);
        FreshTarget(data);
    }

    #region 活动介绍 && 宝箱
    public void OnClickTipButton()
    {
        this.SystemIntro.ShowView(SystemTips.GetIntroContent("Activity_DailyActivity"));
    }
    /// <summary>
    /// The id is the chest's index in data.Chests, because FreshChest passes the loop index to Init
    /// as the target id.
    /// </summary>
    public void OnClickChest(int id)
    {
        DailyActivityData data = ActivityLogic.Instance.GetActivityData().DailyActivityData;
        DailyActivityChest chest = data.Chests[id];
        List<ItemAddInfo> items = chest.rewards;
        List<ItemAddInfo> vipItems = chest.vipRewards;
        // Reuses pooled items by position and creates more only when this chest has more rewards
        // than any earlier one. Each item is filled, kept hidden under the temporary parent, and
        // added to the show list for the tip box.
        for (int i = 0; i < items.Count; i++)
        {
            DailyActivityRewardItem rewardItem;
            if (i < m_ItemPool.Count)
            {
                rewardItem = m_ItemPool[i];
            }
            else
            {
                GameObject rewardItemPre = GameObject.Instantiate(m_RewardItemPrefab);
                rewardItemPre.transform.SetParent(m_TemporaryParent);
                rewardItemPre.transform.localScale = Vector3.one;
                rewardItemPre.transform.localPosition = Vector3.zero;
                var item = rewardItemPre.GetComponent<DailyActivityRewardItem>();
                m_ItemPool.Add(item);
                rewardItem = item;
            }
            rewardItem.InitItem(items[i],false);
            rewardItem.gameObject.SetActive(false);
            m_ShowItemList.Add(rewardItem);
        }

        for (int i = 0; i < vipItems.Count; i++)
        {
            DailyActivityRewardItem rewardItem;
            if (i < m_VipItemPool.Count)
            {
                rewardItem = m_VipItemPool[i];
            }
            else
            {
                GameObject rewardItemPre = GameObject.Instantiate(m_RewardItemPrefab);
                rewardItemPre.transform.SetParent(m_TemporaryParent);
                rewardItemPre.transform.localScale = Vector3.one;
                rewardItemPre.transform.localPosition = Vector3.zero;
                var item = rewardItemPre.GetComponent<DailyActivityRewardItem>();
                m_VipItemPool.Add(item);
                rewardItem = item;
            }
            rewardItem.InitItem(vipItems[i],true);
            rewardItem.gameObject.SetActive(false);
            m_ShowVipItemList.Add(rewardItem);
        }

        // True only for status 1, the same status that lights and shakes the chest.
        bool complete = chest.status == 1;
        m_DailyRewardTipBox.ShowView(m_ShowItemList, m_ShowVipItemList, chest.activityPoints, id,complete);
    }

    /// <summary>
    /// Shows the claimed rewards straight after sending the request; non-VIP players get no VIP
    /// items in the box.
    /// </summary>
    public void GetReward(int chestId)
    {
        PlayerActivityClaimRewardReq req = new PlayerActivityClaimRewardReq();
        req.targetId = chestId;
        req.activityId = ActivityLogic.Instance.GetActivityData().DailyActivityData.ActivityId;
        ClientNet.SendMessage(req);
        if(GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip)
            m_DailyRewardBox.ShowView(m_ShowItemList, m_ShowVipItemList, chestId);
        else
            m_DailyRewardBox.ShowView(m_ShowItemList, null, chestId);
    }

    /// <summary>
    /// Called by the reward box when it closes. It moves the shown items back under the temporary
    /// parent, hides them and clears the show lists, so the next chest click starts from empty
    /// lists while the pools keep the objects.
    /// </summary>
    public void CollectionRewardItem()
    {
        for (int i = 0; i < m_ShowItemList.Count; i++)
        {
            m_ShowItemList[i].transform.SetParent(m_TemporaryParent);
            m_ShowItemList[i].gameObject.SetActive(false);
        }
        m_ShowItemList.Clear();
        for (int i = 0; i < m_ShowVipItemList.Count; i++)
        {
            m_ShowVipItemList[i].transform.SetParent(m_TemporaryParent);
            m_ShowVipItemList[i].gameObject.SetActive(false);
        }
        m_ShowVipItemList.Clear();
    }

    private void FreshChest(DailyActivityData data)
    {
        List<DailyActivityChest> chests = data.Chests;
        if (null == chests)
            return;

        // The first call builds one widget per chest; later calls only refresh status, matching
        // widgets to chests by index.
        if (!m_HasInit)
        {
            if (null != chests)
            {
                int positionIndex = 0;
                int chestCount = chests.Count;
                float containWidth = m_ChestParent.GetComponent<RectTransform>().sizeDelta.x;
                for (int i = 0; i < chestCount; i++)
                {
                    GameObject chestPrefab = GameObject.Instantiate(m_ChestPrefab);
                    Transform trans = chestPrefab.transform;
                    trans.SetParent(m_ChestParent.transform);
                    trans.localScale = Vector3.one;
                    RectTransform rec = chestPrefab.GetComponent<RectTransform>();
                    // Spaces chests evenly with the last one at the right edge: a width of 600
                    // with 3 chests puts them at 200, 400 and 600.
                    float position = (containWidth / chestCount) * (i + 1);
                    rec.anchoredPosition3D = new Vector3(position, 0, 0);
                    DailyActivityChestItem item = chestPrefab.GetComponent<DailyActivityChestItem>();
                    // Picks the sprite slot: first chest 0, last chest 2, any in between 1. A
                    // single chest counts as first and gets 0.
                    if (i == 0)
                    {
                        positionIndex = 0;
                    }
                    else if (i >= chestCount -1)
                    {
                        positionIndex = 2;
                    }
                    else
                    {
                        positionIndex = 1;                    
                    }
                    item.Init(chests[i].activityPoints,i, positionIndex, OnClickChest);
                    item.Refresh(chests[i].status);
                    m_ChestItemPool.Add(item);
                }
            }
        }
        else
        {
            // Fresh chest state
            for (int i = 0; i < m_ChestItemPool.Count; i++)
            {
                // Relies on the chest list still having the count it had when the widgets were
                // built.
                m_ChestItemPool[i].Refresh(chests[i].status);
            }
        }
    }
    #endregion

    #region 目标项（每日任务）

    /// <summary>
    /// Completed targets are moved to the end of the list each refresh, keeping their relative
    /// order, while unfinished ones stay in config order.
    /// </summary>
    private void FreshTarget(DailyActivityData data)
    {
        m_CompleteElemPool.Clear();

        if (!m_HasInit)
        {
            List<StaticData.DailyActivityConf> confs = data.TargetConfs;
            if (null != confs)
            {
                for (int i = 0; i < confs.Count; i++)
                {
                    GameObject go = GameObject.Instantiate(m_DailyActivityElePrefab);
                    Transform trans = go.transform;
                    trans.SetParent(m_DailyActivityEleParent.transform);
                    trans.localPosition = Vector3.zero;
                    trans.localScale = Vector3.one;

                    DailyActivityElem mono = go.GetComponent<DailyActivityElem>();
                    m_DailyActivityElemPool.Add(mono);
                    mono.Init(confs[i], OnClickElementGo);
                    // The completion arrays are read in parallel with confs by index, so they need
                    // at least as many entries.
                    if (data.CompletedTargetTimes[i] >= data.CompletedTargetMaxTimes[i])
                    {
                        // Detaching here and reparenting in the final loop puts the element last
                        // among its siblings, because SetParent appends the child at the end.
                        mono.transform.SetParent(m_TemporaryParent);
                        m_CompleteElemPool.Add(mono);
                    }
                    mono.ReFreshState(data.CompletedTargetTimes[i], data.CompletedTargetMaxTimes[i]);
                }
                // Set only when confs exist, which also tells FreshChest to update instead of
                // rebuilding.
                m_HasInit = true;
            }
        }
        else
        {
            for (int i = 0; i < m_DailyActivityElemPool.Count; i++)
            {
                if (data.CompletedTargetTimes[i] >= data.CompletedTargetMaxTimes[i])
                {
                    m_DailyActivityElemPool[i].transform.SetParent(m_TemporaryParent);
                    m_CompleteElemPool.Add(m_DailyActivityElemPool[i]);
                }
                m_DailyActivityElemPool[i].ReFreshState(data.CompletedTargetTimes[i], data.CompletedTargetMaxTimes[i]);
            }
        }

        for (int i = 0; i < m_CompleteElemPool.Count; i++)
        {
            m_CompleteElemPool[i].transform.SetParent(m_DailyActivityEleParent.transform);
        }
        
    }

    /// <summary>
    /// Maps a target id from a list element to the window or scene that lets the player work on
    /// that target. Ids not handled below do nothing.
    /// </summary>
    void OnClickElementGo(int targetId)
    {
        EDailyActivityTarget enum_targetId = (EDailyActivityTarget)targetId;
        switch (enum_targetId)
        {
            case EDailyActivityTarget.DA_Sign: // 签到
                UIManager.ShowUISync(EWndID.UI_SignIn, null, EWndID.UI_DailyActivity);
                break;
            case EDailyActivityTarget.DA_DailyTask: // 每日任务
                UIManager.ShowUISync(EWndID.UI_Quest, EQuestFIlterType.Daily, EWndID.UI_DailyActivity);
                break;
            case EDailyActivityTarget.DA_CompleteSong: // 完成舞曲
                SceneLogic.Instance.JoinLobbyReq(Protocols.ESceneTypeDef.DanceLobby, false);
                GlobalDefine.s_CurPlayerLocation = EPlayerLocation.DANCELOBBY;
                UIManager.ShowUISync(EWndID.UI_DanceLobby, null, EWndID.UI_DailyActivity);
                break;
            case EDailyActivityTarget.DA_Mall: //米米商城
                UIManager.ShowUISync(EWndID.UI_MomoMall, null, EWndID.UI_DailyActivity);
                break;
            case EDailyActivityTarget.DA_Vip: // VIP
                if (!SystemOnOffData.IsOn(SystemOnOffType.Vip))
                {
                    SystemOnOffData.NotAvailableTip();
                    return;
                }
                // A MonoBehaviour's coroutines stop when its GameObject is deactivated, so waits
                // that must survive navigation run on GameMain.maingame.
                GameMain.maingame.StartCoroutine(OnLoadVip());
                UIManager.ShowUISync(EWndID.UI_World, null, EWndID.UI_DailyActivity);
                break;
            case EDailyActivityTarget.DA_ShoppingStreet: // 米币街道
                GameMain.maingame.StartCoroutine(OnLoadShoppingStreet());
                UIManager.ShowUISync(EWndID.UI_World, null, EWndID.UI_DailyActivity);
                break;
            case EDailyActivityTarget.DA_Doodle: // 涂鸦创作
                {
                    if (!SystemOnOffData.IsOn(SystemOnOffType.GuildDoodle))
                    {
                        SystemOnOffData.NotAvailableTip();
                        return;
                    }
                    // Sends the enter request, then waits in OnLoadDoodle until the group data
                    // reports the player inside before asking for doodle info.
                    if (GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
                    {
                        Protocols.EnterRoleDanceGroupReq enterMess = new Protocols.EnterRoleDanceGroupReq();
                        enterMess.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
                        ClientNet.SendMessage(enterMess);
                        // 加载舞团场景
                        GameMain.maingame.StartCoroutine(OnLoadDoodle());
                        UIManager.HideUI(EWndID.UI_DailyActivity);
                    }
                    else // 还没加入舞团
                    {
                        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DG_HaventJoin"), string.Empty, null, false), null);
                    }
                }
                break;
            case EDailyActivityTarget.DA_DGTask: // 舞团任务
                {
                    if (!SystemOnOffData.IsOn(SystemOnOffType.GuildTask))
                    {
                        SystemOnOffData.NotAvailableTip();
                        return;
                    }
                    if (GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
                    {
                        UIManager.ShowUISync(EWndID.UI_Quest, EQuestFIlterType.Daily, EWndID.UI_DailyActivity);
                    }
                    else // 还没加入舞团
                    {
                        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DG_HaventJoin"), string.Empty, null, false), null);
                    }
                }
                break;
            case EDailyActivityTarget.DA_Approval: // 认证
                UIManager.ShowUISync(EWndID.UI_Friend, null, EWndID.UI_DailyActivity);
                break;
            case EDailyActivityTarget.DA_Blessing: // 祝福
                UIManager.ShowUISync(EWndID.UI_Friend, null, EWndID.UI_DailyActivity);
                break;
        }
    }

    /// <summary>
    /// Polls once per frame until the world window is ready, then opens the VIP panel on top of it.
    /// </summary>
    IEnumerator OnLoadVip()
    {
        while (UIManager.uimanager.GetUIWnd(EWndID.UI_World).UIState != EUIState.Ready)
            yield return null;
        CommonUI.Instance.VipControl.ShowUI();
    }

    /// <summary>
    /// Waits for the world window the same way, then broadcasts the event that moves the player to
    /// the shopping street.
    /// </summary>
    IEnumerator OnLoadShoppingStreet()
    {
        while (UIManager.uimanager.GetUIWnd(EWndID.UI_World).UIState != EUIState.Ready)
            yield return null;

        EventManager.BroadcastL2UEvent("U2U_DailyActivity_GoShoppingStreet");
    }

    IEnumerator OnLoadDoodle()
    {
        // 需要加载舞团场景
        while (!MyDanceGroupData.s_MyDanceGroupData.m_IsInDanceGroup)
            yield return null;

        GetDGActivityDoodleInfoReq msg = new GetDGActivityDoodleInfoReq();
        msg.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        ClientNet.SendMessage(msg);
    }
    #endregion

    /// <summary>
    /// Zeroes the content's y position and the scroll velocity, so leftover inertia cannot drift
    /// the list after it is reset.
    /// </summary>
    public void BackToTop()
    {
        RectTransform content = m_DailyActivityEleParent.GetComponent<RectTransform>();
        Vector3 anchoredPos = content.anchoredPosition3D;
        anchoredPos.y = 0;
        content.anchoredPosition3D = anchoredPos;

        ScrollRect scroll = content.transform.GetComponentInParent<ScrollRect>();
        if (null != scroll)
        {
            scroll.velocity = Vector2.zero;
        }
    }
}
