/*
 * Drives the persistent main-menu bar: it shows or hides itself, opens other windows from its
 * buttons, sends dance-group and player-attribute requests, and keeps the badges on its buttons up
 * to date. ShowUI refreshes every badge and then makes the bar visible. That activation runs
 * OnEnable, which registers the guide responses and event listeners once per enable cycle;
 * OnDisable removes them again. Event handlers mostly re-read state from the quest, item-bag,
 * activity and dance-group singletons rather than trust event payloads. Update polls the
 * unread-friend count and counts down two short-lived bubbles, which HandleFriendIsOnline and
 * HandleNewPlayerWantJoin restart.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Protocols;

public class MenuBarControl : MonoBehaviour, IStaticAttachedCommonUI
{
    [SerializeField]
    private Button m_BagBtn;
    [SerializeField]
    private Button m_DanceGroupBtn;
    [SerializeField]
    private Image m_DanceGroupImg;
    [SerializeField]
    private GameObject m_DanceGroupNew;
    [SerializeField]
    private Button m_FriendBtn;
    [SerializeField]
    private GameObject m_QuestEffect;
    [SerializeField]
    private GameObject m_QuestNew;
    [SerializeField]
    private GameObject m_QuestFinish;
    [SerializeField]
    private Button m_RoleBtn;
    [SerializeField]
    private Button m_QuestBtn;
    [SerializeField]
    private RectTransform m_HasUnReadFriend;
    [SerializeField]
    private GameObject m_ItemBagNewIcon;
    [SerializeField]
    private Button m_ActivityBtn;
    [SerializeField]
    private GameObject m_ActivityIcon;
    [SerializeField]
    private GameObject m_OnlineIcon;
    [SerializeField]
    private Text m_OnlineText;
    [SerializeField]
    private GameObject m_JoinReqIcon;
    [SerializeField]
    private Text m_JoinReqText;

    /// <summary>
    /// Guards against registering listeners twice: OnEnable registers only while this is false, and
    /// OnDisable removes them only while it is true, so the two always pair up.
    /// </summary>
    private bool m_HasEnabled;

    private Transform m_Transform;
    private RectTransform m_RectTransform;

    /// <summary>
    /// Seconds left to show each bubble; Update shows the icon while the value is above zero and
    /// counts it down toward 0.
    /// </summary>
    private float m_CurOnlineShowTime = 0f;
    private float m_CurJoinReqShowTime = 0f;

    /// <summary>
    /// Duration that a new event restarts the matching countdown with, so a second event during
    /// display extends it back to the full 3 seconds.
    /// </summary>
    private float m_MaxOnlineShowTime = 3.0f;
    private float m_MaxJoinReqShowTime = 3.0f;

    #region Implementation of IStaticAttachedCommonUI
    /// <summary>
    /// Moves the bar under parentTran and snaps it to its anchors: zero anchored position and zero
    /// sizeDelta make the rect match its anchor area, and scale is reset after reparenting.
    /// </summary>
    public void AttachTo(Transform parentTran, bool top = false)
    {
        m_Transform.SetParent(parentTran);
        if (top)
        {
            // Being the last sibling draws the bar above its siblings.
            m_Transform.SetAsLastSibling();
        }
        m_RectTransform.anchoredPosition3D = Vector3.zero;
        m_RectTransform.sizeDelta = Vector2.zero;
        m_Transform.localScale = Vector3.one;
    }
    public void ShowUI(Transform parentTran = null, object uiData = null, bool top = false)
    {
        // With no new parent, top still brings the bar to the front of its current parent.
        if (parentTran != null)
        {
            AttachTo(parentTran, top);
        }
        else if (top)
        {
            m_Transform.SetAsLastSibling();
        }

        // Badges are refreshed before the bar becomes visible, so the first visible frame already
        // shows current state.
        RefreshQuestIconStatus();
        RefreshDGIconStatus();
        RefreshItemBagStatus(null);
        RefreshActivityStatus();

        SetViewVisible(true);

        // These triggers come after SetViewVisible(true) because ShowGuide, registered as their
        // response in OnEnable, starts nothing unless this component is active and enabled.
        GuideData.Instance.Trigger(EGuideStep.Quest_ClickTaskMenu);
        GuideData.Instance.Trigger(EGuideStep.Quest_CompleteTaskMenu);
        GuideData.Instance.Trigger(EGuideStep.ChangeCloth_ClickBagMenu);
    }
    public void Free()
    {
        // Hiding first runs OnDisable, so listeners are removed and any guide this bar drew is
        // freed before the bar is reparented.
        HideUI();

        var originalParent = CommonUI.Instance.GetTransform();
        if (m_Transform.parent != originalParent)
        {
            m_Transform.SetParent(originalParent);
        }
    }
    public void HideUI()
    {
        // Deactivating the GameObject runs OnDisable, which removes every event listener.
        SetViewVisible(false);
        HideGuide();

    }
    #endregion

    public void OnDanceGroupBtnClick()
    {
        // Requests entry to the player's own group and blocks input until the role dance-group
        // info response arrives.
        Protocols.EnterRoleDanceGroupReq msg = new EnterRoleDanceGroupReq();
        msg.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        ClientNet.SendMessage(msg);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_DANCEGROUP_GETROLEDANCEGROUPINFO_RSP);
    }

    /// <summary>
    /// Polls once per frame until the local data says the player is in a group, then asks for the
    /// first page of join applicants.
    /// </summary>
    private IEnumerator OnLoadGuildApplicantList()
    {
        while (!MyDanceGroupData.s_MyDanceGroupData.m_IsInDanceGroup)
        {
            yield return null;
        }
        GetJoinDanceGroupApplicantListReq msg = new GetJoinDanceGroupApplicantListReq();
        msg.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        msg.page = 1;
        ClientNet.SendMessage(msg);
    }

    /// <summary>
    /// Does nothing when the player has no group; otherwise it enters the group and follows up with
    /// the applicant-list request.
    /// </summary>
    public void OnClickDanceGroupJoinBtn()
    {
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
        {
            Protocols.EnterRoleDanceGroupReq msg = new EnterRoleDanceGroupReq();
            msg.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            ClientNet.SendMessage(msg);
            // Started on GameMain.maingame rather than on this component, so hiding the menu bar
            // does not stop the coroutine.
            GameMain.maingame.StartCoroutine(OnLoadGuildApplicantList());
            // Waits for the applicant-list response, which the coroutine sends only after group
            // data has arrived, not for the enter response.
            CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_DANCEGROUP_GETJOINDANCEGROUPAPPLICANTLIST_RSP);
        }
    }

    public void OnFriendBtnClick()
    {
        UIManager.ShowUISync(EWndID.UI_Friend, null, GlobalFunc.GetCurSceneWndID());
    }

    public void OnRoleBtnClick()
    {
        Protocols.GetPlayerAttrReq msg = new GetPlayerAttrReq() {
            playerId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId
        };
        ClientNet.SendMessage(msg);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_GET_ATTR_RSP); 
    }

    public void OnQuestBtnClick()
    {
        UIManager.ShowUISync(EWndID.UI_Quest, null, GlobalFunc.GetCurSceneWndID());
    }

    public void OnBagBtnClick()
    {
        // The behaviour report is sent only when reporting is switched on and the guide is at the
        // click-bag step; the bag window opens in every case.
        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour))
        {
            if (GuideData.Instance.CurrentStep == EGuideStep.ChangeCloth_ClickBagMenu)
            {
                Protocols.PlayerBehaviourReportReq report = new PlayerBehaviourReportReq() {
                    behaviourId = 24
                };
                GlobalFunc.SendPlayerBehavious(report);
            }
        }
        UIManager.ShowUISync(EWndID.UI_ItemBag, null, GlobalFunc.GetCurSceneWndID());
    }

    public void OnMailBtnClick()
    {
        // When mail is switched off, a tip is shown and the window stays closed.
        if (!SystemOnOffData.IsOn(SystemOnOffType.Email))
        {
            SystemOnOffData.NotAvailableTip();
            return;
        }
        UIManager.ShowUISync(EWndID.UI_Mail, null, GlobalFunc.GetCurSceneWndID());
    }

    public void OnClothManagerBtnClick()
    {
        UIManager.ShowUISync(EWndID.UI_ClothManager, null, GlobalFunc.GetCurSceneWndID());
    }

    public void OnActivityBtnClick()
    {
        UIManager.ShowUISync(EWndID.UI_ActivityCenter, null, GlobalFunc.GetCurSceneWndID());
    }

    public void OnAchievementBtnClick()
    {
        UIManager.ShowUISync(EWndID.UI_Achievement, null, GlobalFunc.GetCurSceneWndID());
    }

    /// <summary>
    /// Overload whose signature matches the submit-quest event; the submitted ids are ignored and
    /// all state is re-read.
    /// </summary>
    public void RefreshQuestIconStatus(List<int> list)
    {
        RefreshQuestIconStatus();
    }

    /// <summary>
    /// Finished quests take priority over unread ones: with one finished and two unread, only the
    /// finish marker shows and it pulses.
    /// </summary>
    public void RefreshQuestIconStatus()
    {
        if (QuestLogic.Instance.FinishedQuestCount > 0)
        {
            // The scale is reset to one before the ping-pong tween starts, so the pulse always
            // runs from 1 to 1.1 over 0.3 seconds.
            m_QuestFinish.transform.localScale = Vector3.one;
            m_QuestFinish.SetActive(true);
            TweenScale.Tween(m_QuestFinish.gameObject, new Vector3(1.1f, 1.1f, 1.1f), EaseType.Linear, LoopType.Pingpong, 0.3f);
            m_QuestNew.SetActive(false);
        }
        else if (QuestLogic.Instance.UnreadQuestCount > 0)
        {
            m_QuestNew.SetActive(true);
            m_QuestFinish.SetActive(false);
        }
        else
        {
            m_QuestNew.SetActive(false);
            m_QuestFinish.SetActive(false);
        }

        // The quest effect is hidden on every refresh, whatever the counts.
        m_QuestEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Skipped entirely while there is no main player, leaving the button as it was.
    /// </summary>
    public  void RefreshDGIconStatus()
    {
        if (GamePlayer.MainPlayer != null)
        {
            if (GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
            {
                // Button interactivity and the press-scale effect are switched together, so a
                // disabled button does not animate.
                m_DanceGroupBtn.GetComponent<Button>().interactable = true;
                m_DanceGroupBtn.GetComponent<ButtonScale>().enabled = true;
                // The new-badge follows whether the group has a reward to draw.
                m_DanceGroupNew.SetActive(MyDanceGroupData.s_MyDanceGroupData.HaveDrawReward());
            }
            else
            {
                m_DanceGroupBtn.GetComponent<Button>().interactable = false;
                m_DanceGroupBtn.GetComponent<ButtonScale>().enabled = false;
                m_DanceGroupNew.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Disables the button like the no-group branch of RefreshDGIconStatus but leaves the badge
    /// untouched.
    /// </summary>
    public void HideDgIcon()
    {
        m_DanceGroupBtn.GetComponent<Button>().interactable = false;
        m_DanceGroupBtn.GetComponent<ButtonScale>().enabled = false;
    }

    private void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// Zeroing both countdowns makes the next Update hide both bubbles.
    /// </summary>
    public void ClearUIDatas()
    {
        m_CurOnlineShowTime = 0f;
        m_CurJoinReqShowTime = 0f;
    }

    void Awake()
    {
        m_Transform = transform;
        m_RectTransform = GetComponent<RectTransform>();
        m_HasEnabled = false;
        // Keeps the bar alive across scene loads; it starts hidden until ShowUI is called.
        DontDestroyOnLoad(this);
        SetViewVisible(false);

        // The bubble texts are fixed, so they are set once here rather than when each event
        // arrives.
        m_OnlineText.text = SystemTips.GetTipsContent("Friend_FriendIsOnline");
        m_JoinReqText.text = SystemTips.GetTipsContent("DG_SomeoneApplyJoinBubble");
    }

    void OnEnable()
    {
        if (!m_HasEnabled)
        {
            // Each of the three guide steps shows the guide via ShowGuide.
            GuideData.Instance.RegisterResponse(EGuideStep.Quest_ClickTaskMenu, ShowGuide);
            GuideData.Instance.RegisterResponse(EGuideStep.Quest_CompleteTaskMenu, ShowGuide);
            GuideData.Instance.RegisterResponse(EGuideStep.ChangeCloth_ClickBagMenu, ShowGuide);

            m_HasEnabled = true;
            EventManager.AddU2UEventListener("U2U_Quest_UpdateQuestTips", RefreshQuestIconStatus);
            EventManager.AddL2UEventListener("L2U_DanceGroup_PlayerLeaveRsp", RefreshDGIconStatus);
            EventManager.AddL2UEventListener("L2U_DanceGroup_DanceGroupDismissedNtf", HideDgIcon);
            EventManager.AddL2UEventListener<List<Protocols.GridItem>>("L2U_ItemBag_ItemUpdateNtf", RefreshItemBagStatus);
            EventManager.AddU2UEventListener<bool>("U2U_GuideEnabled", HandleGuideEnabled);
            EventManager.AddL2UEventListener("L2U_Activity_PlayerActivityListStateNtf", RefreshActivityStatus);
            EventManager.AddL2UEventListener("L2U_PlayerOnlineRewardRefresh", RefreshActivityStatus);
            EventManager.AddL2UEventListener("L2U_Activity_PlayerActivityAvailableRewardsNtf", RefreshActivityStatus);
            EventManager.AddL2UEventListener("L2U_Quest_RefreshQuestInfoRsp", RefreshQuestIconStatus);
            EventManager.AddL2UEventListener("L2U_Quest_SyncQuestInfoRsp", RefreshQuestIconStatus);
            EventManager.AddL2UEventListener("L2U_Quest_SyncQuestStatusRsp", RefreshQuestIconStatus);
            EventManager.AddL2UEventListener<List<int>>("L2U_Quest_SubmitQuestRsp", RefreshQuestIconStatus);
            EventManager.AddL2UEventListener<ulong>("L2U_Friend_FriendIsOnLine", HandleFriendIsOnline);
            EventManager.AddL2UEventListener("L2U_DanceGroup_NewPlayerWantJoinNtf", HandleNewPlayerWantJoin);
            // The item-bag handlers with no parameter re-read the bag, so both the item-click
            // event and item-list events share it.
            EventManager.AddU2UEventListener("U2U_ItemBag_OnItemClick", RefreshItemBagStatusNoParam);
            EventManager.AddU2UEventListener("L2U_ItemBag_ItemAddNtf", RefreshItemBagStatusNoParam);
            EventManager.AddU2UEventListener("L2U_ItemBag_GetItemListRsp", RefreshItemBagStatusNoParam);
        }
        // Bubbles start hidden on every enable; a running countdown shows them again on the next
        // Update.
        m_JoinReqIcon.SetActive(false);
        m_OnlineIcon.SetActive(false);
        RefreshItemBagStatusNoParam();
    }

    void OnDisable()
    {
        if (m_HasEnabled)
        {
            m_HasEnabled = false;
            // Removal must use the same event name, generic type and handler as the matching
            // registration in OnEnable.
            EventManager.RemoveU2UEventListener("U2U_Quest_UpdateQuestTips", RefreshQuestIconStatus);
            EventManager.RemoveL2UEventListener("L2U_DanceGroup_PlayerLeaveRsp", RefreshDGIconStatus);
            EventManager.RemoveL2UEventListener("L2U_DanceGroup_DanceGroupDismissedNtf", HideDgIcon);
            EventManager.RemoveL2UEventListener<List<Protocols.GridItem>>("L2U_ItemBag_ItemUpdateNtf", RefreshItemBagStatus);
            EventManager.RemoveU2UEventListener<bool>("U2U_GuideEnabled", HandleGuideEnabled);
            EventManager.RemoveL2UEventListener("L2U_Activity_PlayerActivityListStateNtf", RefreshActivityStatus);
            EventManager.RemoveL2UEventListener("L2U_PlayerOnlineRewardRefresh", RefreshActivityStatus);
            EventManager.RemoveL2UEventListener("L2U_Activity_PlayerActivityAvailableRewardsNtf", RefreshActivityStatus);
            EventManager.RemoveL2UEventListener("L2U_Quest_RefreshQuestInfoRsp", RefreshQuestIconStatus);
            EventManager.RemoveL2UEventListener("L2U_Quest_SyncQuestInfoRsp", RefreshQuestIconStatus);
            EventManager.RemoveL2UEventListener("L2U_Quest_SyncQuestStatusRsp", RefreshQuestIconStatus);
            EventManager.RemoveL2UEventListener<List<int>>("L2U_Quest_SubmitQuestRsp", RefreshQuestIconStatus);
            EventManager.RemoveL2UEventListener<ulong>("L2U_Friend_FriendIsOnLine", HandleFriendIsOnline);
            EventManager.RemoveL2UEventListener("L2U_DanceGroup_NewPlayerWantJoinNtf", HandleNewPlayerWantJoin);
            EventManager.RemoveU2UEventListener("U2U_ItemBag_OnItemClick", RefreshItemBagStatusNoParam);
            EventManager.RemoveU2UEventListener("L2U_ItemBag_ItemAddNtf", RefreshItemBagStatusNoParam);
            EventManager.RemoveU2UEventListener("L2U_ItemBag_GetItemListRsp", RefreshItemBagStatusNoParam);
        }
        // Bubbles are hidden on disable, although their countdowns keep their values.
        m_JoinReqIcon.SetActive(false);
        m_OnlineIcon.SetActive(false);
    }

    private void HandleFriendIsOnline(ulong playerId)
    {
        m_CurOnlineShowTime = m_MaxOnlineShowTime;
    }

    private void HandleNewPlayerWantJoin()
    {
        m_CurJoinReqShowTime = m_MaxJoinReqShowTime;
    }

    private void HandleGuideEnabled(bool guideEnabled)
    {
        if (guideEnabled)
        {
            ShowGuide();
        }
        else
        {
            HideGuide();
        }
    }

    void Update()
    {
        // Until friend data is loaded, the unread marker stays hidden; after that it shows while
        // friends or strangers have unread messages.
        if (FriendLogic.Instance.HasInitFriendData)
        {
            if (FriendLogic.Instance.GetUnReadNum(ERelationType.Friend) > 0 || FriendLogic.Instance.GetUnReadNum(ERelationType.Stranger) > 0)
            {
                m_HasUnReadFriend.gameObject.SetActive(true);
            }
            else
            {
                m_HasUnReadFriend.gameObject.SetActive(false);
            }
        }
        else
        {
            m_HasUnReadFriend.gameObject.SetActive(false);
        }

        // Example: a friend-online event sets 3.0; at 60 frames a second each frame subtracts
        // about 0.0167, so the icon hides after about 180 frames, with Mathf.Max clamping the
        // value at 0.
        if (m_CurOnlineShowTime > 0f)
        {
            m_CurOnlineShowTime = Mathf.Max(0f, (m_CurOnlineShowTime - Time.deltaTime));
            // The activeSelf checks avoid calling SetActive every frame while the state is
            // unchanged.
            if (!m_OnlineIcon.activeSelf)
            {
                m_OnlineIcon.SetActive(true);
            }
        }
        else if (m_OnlineIcon.activeSelf)
        {
            m_OnlineIcon.SetActive(false);
        }

        if (m_CurJoinReqShowTime > 0f)
        {
            m_CurJoinReqShowTime = Mathf.Max(0f, (m_CurJoinReqShowTime - Time.deltaTime));
            if (!m_JoinReqIcon.activeSelf)
            {
                m_JoinReqIcon.SetActive(true);
            }
        }
        else if (m_JoinReqIcon.activeSelf)
        {
            m_JoinReqIcon.SetActive(false);
        }
    }

    #region ItemBag

    /// <summary>
    /// The badge shows if the bag has any newest item or a newest outfit combination.
    /// </summary>
    void RefreshItemBagStatusNoParam()
    {
        m_ItemBagNewIcon.SetActive(ItemBagLogic.Instance.GetAllNewestItems().Count != 0 || ItemBagLogic.Instance.HasNewestCollocation());
    }

    /// <summary>
    /// Variant for the item-update event: the payload is ignored, only newest items are counted,
    /// and the activity badge is refreshed as well.
    /// </summary>
    void RefreshItemBagStatus(List<GridItem> itemList)
    {
        m_ItemBagNewIcon.SetActive(ItemBagLogic.Instance.GetAllNewestItems().Count != 0);
        RefreshActivityStatus();
    }
    #endregion

    #region 活动中心
    /// <summary>
    /// The activity badge shows while the activity center has rewards available to claim.
    /// </summary>
    void RefreshActivityStatus()
    {
        m_ActivityIcon.SetActive(ActivityLogic.Instance.GetActivityData().HasAvailableRewardsInCenter());
    }

    #endregion

    #region 绘制新手引导

    private void ShowGuide()
    {
        // StartCoroutine cannot run on an inactive object, so guide requests that arrive while the
        // bar is hidden are dropped.
        if (isActiveAndEnabled)
        {
            StartCoroutine(DrawGuide());
        }
    }

    private void HideGuide()
    {
        // The shared guide is freed only when it is showing and sits under the same parent
        // DrawGuide places it under.
        if (CommonUI.Instance.CommonGuide.gameObject.activeSelf && CommonUI.Instance.CommonGuide.transform.parent == transform.parent)
            CommonUI.Instance.CommonGuide.Free();
    }

    private IEnumerator DrawGuide()
    {
        // Waits one frame, so the button positions are read after the current frame's updates.
        yield return null;
        // Both quest steps point at the quest button and the bag step points at the bag button;
        // any other step draws nothing.
        if (GuideData.Instance.CurrentStep == EGuideStep.Quest_ClickTaskMenu || GuideData.Instance.CurrentStep == EGuideStep.Quest_CompleteTaskMenu)
        {
            var btnRect = m_QuestBtn.gameObject.GetComponent<RectTransform>();
            // The guide is placed under the bar's parent with top set, using the button's world
            // position and local rect.
            CommonUI.Instance.CommonGuide.ShowUI(transform.parent, new GuidePosData[] { new GuidePosData(btnRect.position, btnRect.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.ChangeCloth_ClickBagMenu)
        {
            var btnRect = m_BagBtn.gameObject.GetComponent<RectTransform>();
            CommonUI.Instance.CommonGuide.ShowUI(transform.parent, new GuidePosData[] { new GuidePosData(btnRect.position, btnRect.rect) }, true);
        }
    }

    #endregion
}
