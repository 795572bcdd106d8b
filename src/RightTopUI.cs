/*
 * Shows, hides and updates the top-right cluster of activity, recharge, mail and event buttons,
 * and sends a few button clicks on to windows or server requests. On enable it sets every button
 * from current client data, subscribes to logic-to-UI events, and starts four once-per-second
 * refreshes for the countdown buttons; on disable it unsubscribes. Handlers read back the shared
 * singletons (ActivityLogic, SystemOnOffData, ServerTime and others) rather than using event
 * arguments, so calling a Reset method again only reapplies the same state. Most Reset methods
 * show a button only when its activity status exists and is OPENING.
 */
using Protocols;
using System;
using UnityEngine;

public class RightTopUI : MonoBehaviour
{
    /// <summary>
    /// Root of the cluster; SetViewVisible toggles it as a whole, leaving each child button's own
    /// active flag as it is.
    /// </summary>
    [SerializeField]
    private GameObject m_Mask;

    /// <summary>
    /// Marker that stays active while SignInData reports the player has not signed in yet.
    /// </summary>
    [SerializeField]
    private GameObject m_BtnSignInTilak;

    [SerializeField]
    private GameObject m_ExpDoubleIcon;

    [SerializeField]
    private GameObject m_SettingIcon;

    [SerializeField]
    private GameObject m_SevenDayCarnival;

    [SerializeField]
    private GameObject m_CompendateBtn;

    /// <summary>
    /// This button and m_RechargeBtn below are set as a pair by the recharge methods, always to
    /// opposite active flags.
    /// </summary>
    [SerializeField]
    private GameObject m_FirstRechargeBtn;

    [SerializeField]
    private GameObject m_RechargeBtn;

    [SerializeField]
    private GameObject m_RouletteBtn;

    [SerializeField]
    private StarDanceMenuButton m_StarDanceBtn;

    [SerializeField]
    private RightTopOnlineGiftBtn m_RightTopOnlineGiftBtn;

    [SerializeField]
    private ShoppingStreetTopIcon m_ShoppingStreetTopIcon;

    [SerializeField]
    private GameObject m_DailyActivityBtn;

    [SerializeField]
    private GameObject m_ExgBtn;

    [SerializeField]
    private GameObject m_PuzzleBtn;

    [SerializeField]
    private GameObject m_SecretZoneBtn;

    [SerializeField]
    private CoupleDateMenuBtn m_CoupleDateBtn;

    [SerializeField]
    private GuildBattleMenuButton m_GuildBattleBtn;

    [SerializeField]
    private GameObject m_BtnMMVIP;

    [SerializeField]
    private GuildBossMenuButton m_GuildBossBtn;

    [SerializeField]
    private GameObject m_SevendayLoginBtn;

    /// <summary>
    /// Active while the seven-day login data says the player has not logged in; a claim response
    /// can also turn it off.
    /// </summary>
    [SerializeField]
    public GameObject m_SevendayLoginTilak;

    [SerializeField]
    private GameObject m_AuctionObj;

    [SerializeField]
    private GameObject m_HockShopBtn;

    /// <summary>
    /// Besides its visibility, this button gets ReadyToStart, HasClosed and HasRewardToGet calls as
    /// the Indiana activity moves through its phases.
    /// </summary>
    [SerializeField]
    public LuckTreasureBtn m_LuckTreasureBtn;

    [SerializeField]
    public GameObject m_MailUnreadIcon;

    /// <summary>
    /// The mail entry and its unread icon are driven by the same flag, so they always appear and
    /// disappear together.
    /// </summary>
    [SerializeField]
    public GameObject m_MailObj;

    public void SetViewVisible(bool visible)
    {
        m_Mask.gameObject.SetActive(visible);
    }

    public void OnClickStarDanceBtn()
    {
        // While the button shows OpenSoon, a click only pushes a bubble tip; any other state opens
        // the star dance window over the world window.
        if (m_StarDanceBtn.State == EStarDanceMenuButtonState.OpenSoon)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("StarDance_OpeningSoon"), false);
        }
        else
        {
            UIManager.ShowUISync(EWndID.UI_StarDance, null, EWndID.UI_World);
        }
    }

    public void OnClickCoupleDateBtn()
    {
        // If the button is not OpenSoon and the couple-date data or its LoveDateData is missing,
        // the click does nothing.
        if (m_CoupleDateBtn.State == ECoupleDateMenuBtnState.OpenSoon)
        {
            // Reuses the star dance "opening soon" tip key for this button.
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("StarDance_OpeningSoon"), false);
        }
        else if (ActivityLogic.Instance.GetActivityData() != null && ActivityLogic.Instance.GetActivityData().LoveDateData != null)
        {
            UIManager.ShowUISync(EWndID.UI_CoupleDate, null, EWndID.UI_World);
        }
    }

    public void OnClickAuctionBtn()
    {
        AuctionShowInfo auctionShowInfo = new AuctionShowInfo();
        // The window receives the activity ID from AuctionLogic and the main player's sex, and
        // opens over whichever window GlobalFunc reports for the current scene.
        auctionShowInfo.toShowActivityId = AuctionLogic.Instance.GetInitAuctionId();
        auctionShowInfo.toShowSex = LoginLogic.loginLogic.m_MainPlayerAttr.Sex;
        UIManager.ShowUISync(EWndID.UI_Auction, auctionShowInfo, GlobalFunc.GetCurSceneWndID());
    }

    public void OnClickLuckyTreasure()
    {
        PlayerIndianaListReq req = new PlayerIndianaListReq();
        // The reward marker is cleared as soon as the list request is sent, without waiting for a
        // reply.
        ClientNet.SendMessage(req);

        m_LuckTreasureBtn.HasRewardToGet(false);
    }

    private void OnEnable()
    {
        // Hides the first-recharge button early if first charge is no longer possible;
        // ResetFirstRechargeBtnStatus below recomputes both recharge buttons again.
        ActivityFirstChargeData firstRecharge = ActivityLogic.Instance.GetActivityData().ActivityFirstChargeData;
        if (!firstRecharge.canFirstCharge)
        {
            m_FirstRechargeBtn.SetActive(false);
            m_RechargeBtn.SetActive(true);
        }

        // Clears the reward marker when there is no reward list, the list is empty, or the Indiana
        // reward flag is off; otherwise the marker is left as it is.
        if(ActivityLogic.Instance.m_LuckTreasureRewardList == null || ActivityLogic.Instance.m_LuckTreasureRewardList.Count == 0 || !ActivityLogic.Instance.m_IndianaRewardable)
        {
            m_LuckTreasureBtn.HasRewardToGet(false);
        }


        // Runs before the per-activity resets so the switch-gated buttons (daily activity,
        // seven-day carnival, MM VIP) are set first.
        SetSystemOnOff();

        SevenDayLoginData data = ActivityLogic.Instance.GetActivityData().SevenDayLoginData;
        m_SevendayLoginTilak.SetActive(!data.m_HasLogin);

        // Listeners are added on every enable and removed in OnDisable, so each Add in
        // RegisterEvents needs a matching Remove in UnRegisterEvents or handlers pile up across
        // enable cycles.
        RegisterEvents();

        ResetSignBtnStatus();
        ResetExpDoubleIconStatus();

        ResetCompensateIconStatus();
        ResetShoppingStreetIconStatus();
        ResetRouletteBtnStatus();
        ResetFirstRechargeBtnStatus();

        ResetPuzzleActivityBtnStatus();
        ResetSecretZoneBtnStatus();

        ResetSevenDaySignInBtnStatus();
        ResetHockShopBtnStatus();
        ResetAuctionBtnStatus();
        ResetLuckyTreasureBtnStatus();
        m_RightTopOnlineGiftBtn.ResetOnlineGiftBtnStatus();
        // Delay 0 and interval 1.0 second: each countdown button is refreshed right away and then
        // once a second, which is what keeps the time text ticking down.
        InvokeRepeating("ResetStarDanceIconStatus", 0.0f, 1.0f);
        InvokeRepeating("ResetCoupleDateIconStatus", 0.0f, 1.0f);
        InvokeRepeating("ResetGuildBattleIconStatus", 0.0f, 1.0f);
     
        InvokeRepeating("ResetGuildBossIconStatus", 0.0f, 1.0f);

      
        // The gift-code button is set only here, so a later change of the GiftCode switch takes
        // effect on the next enable.
        m_ExgBtn.SetActive(SystemOnOffData.IsOn(SystemOnOffType.GiftCode));

        RefreshMailStatus();
    }

    private void OnDisable()
    {
        UnRegisterEvents();
    }

    private void RegisterEvents()
    {
        // The sign-in state response and the sign-in result both only re-read SignInData.
        EventManager.AddL2UEventListener("L2U_SignIn_GetSignInStateRsp", OnHandleGetSignInStateRsp);
        EventManager.AddL2UEventListener<Error.ErrorID>("L2U_SignIn_SignInRsp", OnHandleSignInRsp);
        // This icon notification carries a type and a flag, but the handler only uses the type to
        // pick which icon to recompute.
        EventManager.AddL2UEventListener<ACTIVITY_ICON_TYPE, bool>("L2U_Activity_PlayerActivityIconShowNtf", OnHandlePlayerActivityIconShowNtf);
        EventManager.AddL2UEventListener("L2U_PlayerActivityTotalOnlineGiftStateNtf", OnHandleOnlineGiftStateNtf);
        EventManager.AddL2UEventListener("L2U_PlayerActivityShoppingStreetStateNtf", ResetShoppingStreetIconStatus);
        // An activity list notification re-runs the same one-shot refreshes as OnEnable.
        EventManager.AddL2UEventListener("L2U_Activity_PlayerActivityListStateNtf", OnHandlePlayerActivityListStateNtf);
        EventManager.AddL2UEventListener("L2U_PlayerActivityFirstChargeStateNtf", OnHandlePlayerActivityFirstChargeStateNtf);
        EventManager.AddL2UEventListener("L2U_CoupleDateActivityStatusNtf", OnHandleCoupleDateStatusNtf);
        EventManager.AddL2UEventListener("L2U_PlayerActivitySevenDayLoginNtf", OnHandlePlayerActivitySevenDayLoginNtf);
        EventManager.AddU2UEventListener<PlayerActivityClaimRewardRsp>("L2U_PlayerActivityClaimRewardRsp", HandlePlayerActivityClaimRewardRsp);
        EventManager.AddL2UEventListener("L2U_ActivitySwitchNtf", ResetAuctionBtnStatus);
        // A change to the player's expanded static data re-applies the system on/off gated
        // buttons.
        EventManager.AddL2UEventListener("L2U_System_PlayerExpandStaticDataNtf", OnHandleSystemOnOff);
        
      
 
        EventManager.AddL2UEventListener("L2U_Mail_MailStatusChanged", RefreshMailStatus);
    }
    private void UnRegisterEvents()
    {
        EventManager.RemoveL2UEventListener("L2U_SignIn_GetSignInStateRsp", OnHandleGetSignInStateRsp);
        EventManager.RemoveL2UEventListener<Error.ErrorID>("L2U_SignIn_SignInRsp", OnHandleSignInRsp);
        EventManager.RemoveL2UEventListener<ACTIVITY_ICON_TYPE, bool>("L2U_Activity_PlayerActivityIconShowNtf", OnHandlePlayerActivityIconShowNtf);
        EventManager.RemoveL2UEventListener("L2U_PlayerActivityTotalOnlineGiftStateNtf", OnHandleOnlineGiftStateNtf);
        EventManager.RemoveL2UEventListener("L2U_PlayerActivityShoppingStreetStateNtf", ResetShoppingStreetIconStatus);
        EventManager.RemoveL2UEventListener("L2U_Activity_PlayerActivityListStateNtf", OnHandlePlayerActivityListStateNtf);
        EventManager.RemoveL2UEventListener("L2U_PlayerActivityFirstChargeStateNtf", OnHandlePlayerActivityFirstChargeStateNtf);
        EventManager.RemoveL2UEventListener("L2U_CoupleDateActivityStatusNtf", OnHandleCoupleDateStatusNtf);
        EventManager.RemoveL2UEventListener("L2U_PlayerActivitySevenDayLoginNtf", OnHandlePlayerActivitySevenDayLoginNtf);
        EventManager.RemoveL2UEventListener<PlayerActivityClaimRewardRsp>("L2U_PlayerActivityClaimRewardRsp", HandlePlayerActivityClaimRewardRsp);
        EventManager.RemoveL2UEventListener("L2U_ActivitySwitchNtf", ResetAuctionBtnStatus);
        EventManager.RemoveL2UEventListener("L2U_System_PlayerExpandStaticDataNtf", OnHandleSystemOnOff);
        
        
        
        
   
        EventManager.RemoveL2UEventListener("L2U_Mail_MailStatusChanged", RefreshMailStatus);
    }

    private void HandlePlayerActivityClaimRewardRsp(PlayerActivityClaimRewardRsp rsp)
    {
        // Only the claim response whose activityId is 24 hides the seven-day login marker; every
        // other response is ignored.
        if (rsp.activityId == 24)
        {
            m_SevendayLoginTilak.SetActive(false);
        }
    }

    private void ResetSignBtnStatus()
    {
        bool bIsSignIn = SignInData.Instance.AlreadySignIn;
        m_BtnSignInTilak.gameObject.SetActive(!bIsSignIn);
    }

    private void OnHandlePlayerActivityFirstChargeStateNtf()
    {
        ActivityFirstChargeData firstRecharge = ActivityLogic.Instance.GetActivityData().ActivityFirstChargeData;
        if (!firstRecharge.canFirstCharge)
        {
            // The tip box and the swap happen only while the first-recharge button is still on
            // screen, so the message appears once, when the state changes, and not on repeated
            // notifications.
            if (m_FirstRechargeBtn.activeInHierarchy)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Activity_FirstRecharge_Tip"), string.Empty), null);
                m_FirstRechargeBtn.SetActive(false);
                m_RechargeBtn.SetActive(true);
            }
        }
        else
        {
            // When first charge is possible again, the first-recharge button is shown without
            // checking the activity status, unlike ResetFirstRechargeBtnStatus.
            m_FirstRechargeBtn.SetActive(true);
            m_RechargeBtn.SetActive(false);
        }
    }

    private void OnHandlePlayerActivitySevenDayLoginNtf()
    {
        SevenDayLoginData data = ActivityLogic.Instance.GetActivityData().SevenDayLoginData;
        m_SevendayLoginTilak.SetActive(!data.m_HasLogin);
    }

    private void ResetExpDoubleIconStatus()
    {
        // Pattern shared by the simple resets: a missing status hides the button, and an existing
        // one shows it only when OPENING (UNOPENED, CLOSED or UNDEFINED all hide it).
        PlayerActivityStatus status = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.DoubleReward);
        if (status != null)
        {
            m_ExpDoubleIcon.SetActive(status.activityStatus == ACTIVITY_STATUS_TYPE.OPENING);
        }
        else
        {
            m_ExpDoubleIcon.SetActive(false);
        }
    }

    private void ResetSevenDaySignInBtnStatus()
    {
        PlayerActivityStatus status = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.SevenLogin);
        if (status != null)
        {
            m_SevendayLoginBtn.gameObject.SetActive(status.activityStatus == ACTIVITY_STATUS_TYPE.OPENING);
        }
        else
        {
            m_SevendayLoginBtn.gameObject.SetActive(false);
        }
    }

    private void ResetHockShopBtnStatus()
    {
        PlayerActivityStatus status = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.ItemHock);
        if (null != status)
        {
            m_HockShopBtn.gameObject.SetActive(status.activityStatus == ACTIVITY_STATUS_TYPE.OPENING);
        }
        else
        {
            m_HockShopBtn.gameObject.SetActive(false);
        }
    }

    private void ResetLuckyTreasureBtnStatus()
    {
        PlayerActivityStatus status = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.Indiana);
        if (null != status)
        {
            // UNOPENED shows the button early once the UI show-begin time is reached: with
            // show-begin 10:00, a server time of 09:59 hides it and 10:00 shows it, because the
            // test is <=.
            if (status.activityStatus == ACTIVITY_STATUS_TYPE.UNOPENED)
            {
                StaticData.ActivityStaticData staticdata = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataByType(StaticData.ACTIVITY_TYPE.Indiana);
                // With no static data the button's visibility is left as it was, although the
                // reward marker below is still cleared.
                if (null != staticdata)
                {
                    m_LuckTreasureBtn.gameObject.SetActive(staticdata.GetUIShowBeginTime() <= ServerTime.Instance.CurServerTime);
                    m_LuckTreasureBtn.ReadyToStart(true);
                }
            }
            else if (status.activityStatus == ACTIVITY_STATUS_TYPE.OPENING)
            {
                // Always true inside this branch, so the button becomes visible.
                m_LuckTreasureBtn.gameObject.SetActive(status.activityStatus == ACTIVITY_STATUS_TYPE.OPENING);
                m_LuckTreasureBtn.ReadyToStart(false);
            }
            else if (status.activityStatus == ACTIVITY_STATUS_TYPE.CLOSED)
            {
                // Likewise always true here: a CLOSED activity keeps the button visible, and
                // HasClosed switches it to its closed look.
                m_LuckTreasureBtn.gameObject.SetActive(status.activityStatus == ACTIVITY_STATUS_TYPE.CLOSED);
                m_LuckTreasureBtn.HasClosed();
            }
            // Runs for every non-null status, whatever the phase; a status not matched above, such
            // as UNDEFINED, changes only this marker.
            m_LuckTreasureBtn.HasRewardToGet(false);
        }
        else
        {
            m_LuckTreasureBtn.gameObject.SetActive(false);
        }
    }

    private void ResetAuctionBtnStatus()
    {
        // Also hooked to the activity switch notification, so the auction entry follows
        // AuctionLogic's switch flag live.
        m_AuctionObj.SetActive(AuctionLogic.Instance.IsSwithOn);
    }

    private void ResetRouletteBtnStatus()
    {
        PlayerActivityStatus status = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.Roulette);
        if (status != null)
        {
            m_RouletteBtn.SetActive(status.activityStatus == ACTIVITY_STATUS_TYPE.OPENING);
        }
        else
        {
            m_RouletteBtn.SetActive(false);
        }
    }

    private void ResetFirstRechargeBtnStatus()
    {
        PlayerActivityStatus status = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.FirstChargeReward);
        ActivityFirstChargeData firstRecharge = ActivityLogic.Instance.GetActivityData().ActivityFirstChargeData;
        // Both an existing status and canFirstCharge are needed. Example: status OPENING with
        // canFirstCharge true shows first-recharge and hides recharge; status UNOPENED or
        // canFirstCharge false shows recharge only.
        if (status != null && firstRecharge.canFirstCharge)
        {
            m_FirstRechargeBtn.SetActive(status.activityStatus == ACTIVITY_STATUS_TYPE.OPENING);
            m_RechargeBtn.SetActive(status.activityStatus != ACTIVITY_STATUS_TYPE.OPENING);
        }
        else
        {
            m_FirstRechargeBtn.SetActive(false);
            m_RechargeBtn.SetActive(true);
        }
    }

    private void ResetDailyActivityBtnStatus()
    {
        PlayerActivityStatus status = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.DailyActivity);
        // Needs both the activity status and the DailyActivity system switch; it runs from
        // SetSystemOnOff.
        if (status != null && SystemOnOffData.IsOn(SystemOnOffType.DailyActivity))
        {
            m_DailyActivityBtn.SetActive(status.activityStatus == ACTIVITY_STATUS_TYPE.OPENING);
        }
        else
        {
            m_DailyActivityBtn.SetActive(false);
        }
    }

    private void ResetPuzzleActivityBtnStatus()
    {
        PlayerActivityStatus status = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.ScrapeLottery);
        if (status != null)
        {
            m_PuzzleBtn.SetActive(status.activityStatus == ACTIVITY_STATUS_TYPE.OPENING);
        }
        else
        {
            m_PuzzleBtn.SetActive(false);
        }
    }

    private void ResetSecretZoneBtnStatus()
    {
        PlayerActivityStatus status = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.SecretZone);
        if (status != null)
        {
            m_SecretZoneBtn.SetActive(status.activityStatus == ACTIVITY_STATUS_TYPE.OPENING);
        }
        else
        {
            m_SecretZoneBtn.SetActive(false);
        }
    }

    private void OnHandleGetSignInStateRsp()
    {
        ResetSignBtnStatus();
    }

    /// <summary>
    /// The error ID is not read; the marker is recomputed from SignInData whether sign-in succeeded
    /// or failed.
    /// </summary>
    private void OnHandleSignInRsp(Error.ErrorID errorId)
    {
        ResetSignBtnStatus();
    }

    private void OnHandlePlayerActivityIconShowNtf(ACTIVITY_ICON_TYPE iconType, bool show)
    {
        // Icon types other than these two are ignored.
        if (iconType == ACTIVITY_ICON_TYPE.DOUBLE_WEEKEND)
        {
            ResetExpDoubleIconStatus();
        }
        else if (iconType == ACTIVITY_ICON_TYPE.SEVENDAY_CARNIVAL)
        {
            ResetSevenCarvinalActivityIconStatus();
        }
    }

    private void ResetSevenCarvinalActivityIconStatus()
    {
        PlayerActivityStatus status = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.SevenDayCrazy);

        // Hidden whenever the SevenDayCrazy system switch is off, even if the activity is OPENING.
        if (status != null && SystemOnOffData.IsOn(SystemOnOffType.SevenDayCrazy))
        {
            m_SevenDayCarnival.SetActive(status.activityStatus == ACTIVITY_STATUS_TYPE.OPENING);
        }
        else
        {
            m_SevenDayCarnival.SetActive(false);
        }
    }

    private void ResetShoppingStreetIconStatus()
    {
        PlayerActivityStatus status = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.ShoppingStreet);
        ShoppingStreetData data = ActivityLogic.Instance.GetActivityData().ShoppingStreetData;
        // All three must hold: a status exists, the reward is not yet Claimed, and the activity is
        // OPENING; claiming hides the icon on the next shopping street notification.
        if (status != null && data.ClaimStatus != ShoppingStreetStatus.Claimed && status.activityStatus == ACTIVITY_STATUS_TYPE.OPENING)
        {
            m_ShoppingStreetTopIcon.Show();
        }
        else
        {
            m_ShoppingStreetTopIcon.Hide();
        }
    }

    private void ResetCompensateIconStatus()
    {
        PlayerActivityStatus status = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.Compensate);
        // The list is read before the status check, so CompensateData must exist even when the
        // activity has no status.
        var CompensateList = ActivityLogic.Instance.GetActivityData().CompensateData.GetCompensateList();
        if (status != null)
        {
            // An OPENING compensation activity with an empty list still hides the button.
            m_CompendateBtn.SetActive(status.activityStatus == ACTIVITY_STATUS_TYPE.OPENING && CompensateList.Count > 0);
        }
        else
        {
            m_CompendateBtn.SetActive(false);
        }
    }
    private void ResetCoupleDateIconStatus()
    {
        PlayerActivityStatus status = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.CoupleDate);
        // Without a status or without LoveDateData the button falls back to None.
        if (status != null && ActivityLogic.Instance.GetActivityData().LoveDateData != null)
        {
            if (status.activityStatus == ACTIVITY_STATUS_TYPE.UNOPENED)
            {
                if (m_CoupleDateBtn.State != ECoupleDateMenuBtnState.OpenSoon)
                {
                    m_CoupleDateBtn.State = ECoupleDateMenuBtnState.OpenSoon;
                }
            }
            else if (status.activityStatus == ACTIVITY_STATUS_TYPE.OPENING)
            {
                m_CoupleDateBtn.State = ECoupleDateMenuBtnState.Opening;
                // The countdown shows only after the server time has passed
                // dtActivityEndCountdown, and it counts down to dtActivityUIEndCountldown.
                // Example: end-countdown 20:00, UI end 20:10, now 20:05 gives 300 seconds; before
                // 20:00 the text is cleared.
                if (DateTime.Compare(ServerTime.Instance.CurServerTime, ActivityLogic.Instance.GetActivityData().LoveDateData.dtActivityEndCountdown) > 0)
                {
                    // Mathf.Max stops a negative value once the UI end has passed: 5 seconds past
                    // gives -5, clamped to 0.
                    m_CoupleDateBtn.SetTimeText(Mathf.Max((int)ActivityLogic.Instance.GetActivityData().LoveDateData.dtActivityUIEndCountldown.Subtract(ServerTime.Instance.CurServerTime).TotalSeconds, 0));
                }
                else
                {
                    m_CoupleDateBtn.SetText(string.Empty);
                }
            }
            else if (status.activityStatus == ACTIVITY_STATUS_TYPE.CLOSED)
            {
                // The CLOSED branch sets the same Opening state and runs the same countdown steps
                // as the OPENING branch.
                m_CoupleDateBtn.State = ECoupleDateMenuBtnState.Opening;
                if (DateTime.Compare(ServerTime.Instance.CurServerTime, ActivityLogic.Instance.GetActivityData().LoveDateData.dtActivityEndCountdown) > 0)
                {
                    m_CoupleDateBtn.SetTimeText(Mathf.Max((int)ActivityLogic.Instance.GetActivityData().LoveDateData.dtActivityUIEndCountldown.Subtract(ServerTime.Instance.CurServerTime).TotalSeconds, 0));
                }
                else
                {
                    m_CoupleDateBtn.SetText(string.Empty);
                }
            }
            else if (status.activityStatus == ACTIVITY_STATUS_TYPE.UNDEFINED)
            {
                if (m_CoupleDateBtn.State != ECoupleDateMenuBtnState.None)
                {
                    m_CoupleDateBtn.State = ECoupleDateMenuBtnState.None;
                }
            }
        }
        else
        {
            m_CoupleDateBtn.State = ECoupleDateMenuBtnState.None;
        }
    }

    private void ResetStarDanceIconStatus()
    {
        PlayerActivityStatus status = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.StarDance);
        // The StarDance system switch is checked on every one-second tick, so turning it off sets
        // the button to None within a second.
        if (status != null && SystemOnOffData.IsOn(SystemOnOffType.StarDance))
        {
            if (status.activityStatus == ACTIVITY_STATUS_TYPE.UNOPENED)
            {
                // The state is assigned only when it differs, so a button that is already in that
                // state keeps its current display on each tick.
                if (m_StarDanceBtn.State != EStarDanceMenuButtonState.OpenSoon)
                {
                    m_StarDanceBtn.State = EStarDanceMenuButtonState.OpenSoon;
                }
            }
            else if (status.activityStatus == ACTIVITY_STATUS_TYPE.OPENING)
            {
                if (m_StarDanceBtn.State != EStarDanceMenuButtonState.Opening)
                {
                    m_StarDanceBtn.State = EStarDanceMenuButtonState.Opening;
                }
                // While OPENING the timer counts down to EndTime; for example, 3600.9 seconds left
                // is truncated to 3600.
                m_StarDanceBtn.SetTimeText(Mathf.Max((int)ActivityLogic.Instance.GetActivityData().StarDanceData.EndTime.Subtract(ServerTime.Instance.CurServerTime).TotalSeconds, 0));
            }
            else if (status.activityStatus == ACTIVITY_STATUS_TYPE.CLOSED)
            {
                if (m_StarDanceBtn.State != EStarDanceMenuButtonState.Closed)
                {
                    m_StarDanceBtn.State = EStarDanceMenuButtonState.Closed;
                }
                // When CLOSED the timer counts down to StarEmptyTime instead of EndTime, and stays
                // at 0 once that time has passed.
                m_StarDanceBtn.SetTimeText(Mathf.Max((int)ActivityLogic.Instance.GetActivityData().StarDanceData.StarEmptyTime.Subtract(ServerTime.Instance.CurServerTime).TotalSeconds, 0));
            }
            else if (status.activityStatus == ACTIVITY_STATUS_TYPE.UNDEFINED)
            {
                if (m_StarDanceBtn.State != EStarDanceMenuButtonState.None)
                {
                    m_StarDanceBtn.State = EStarDanceMenuButtonState.None;
                }
            }
        }
        else
        {
            m_StarDanceBtn.State = EStarDanceMenuButtonState.None;
        }
    }

    private void ResetGuildBattleIconStatus()
    {
        ////是否开启
        if (!SystemOnOffData.IsOn(SystemOnOffType.GuildBattle))
        {
            // A switched-off guild battle forces the button to UnOpened and skips the countdown.
            if (m_GuildBattleBtn.GuildBattleState != DanceGroupWarPhase.UnOpened)
            {
                m_GuildBattleBtn.GuildBattleState = DanceGroupWarPhase.UnOpened;
            }

            return;
        }

        // Prepare and Enroll are re-applied on every tick even when unchanged; other phases are
        // assigned only when the button's phase differs from GuildBattleLogic's.
        if (m_GuildBattleBtn.GuildBattleState == DanceGroupWarPhase.Prepare ||
            m_GuildBattleBtn.GuildBattleState == DanceGroupWarPhase.Enroll ||
            m_GuildBattleBtn.GuildBattleState != GuildBattleLogic.Instance.State)
        {
            m_GuildBattleBtn.GuildBattleState = GuildBattleLogic.Instance.State;
        }

        // Only the Start phase updates the time text, counting down to StartEndTime and clamped at
        // 0.
        if (GuildBattleLogic.Instance.State == DanceGroupWarPhase.Start)
        {
            m_GuildBattleBtn.SetTimeText(Mathf.Max((int)GuildBattleLogic.Instance.StartEndTime.Subtract(ServerTime.Instance.CurServerTime).TotalSeconds, 0));
        }
    }

    private void ResetGuildBossIconStatus()
    {
        //是否开启
        if (!SystemOnOffData.IsOn(SystemOnOffType.GuildBattle))
        {
            if (m_GuildBossBtn.gameObject.activeSelf)
            {
                m_GuildBossBtn.gameObject.SetActive(false);
            }

            return;
        }

        // None, SelectBoss and Result are re-applied on every tick even when unchanged. Other phases are
        // assigned only when the button's phase differs from GuildBossLogic.Instance.State.
        if (m_GuildBossBtn.GuildBossState == GuildBossPhase.None || m_GuildBossBtn.GuildBossState == GuildBossPhase.SelectBoss || m_GuildBossBtn.GuildBossState == GuildBossPhase.Result||
            m_GuildBossBtn.GuildBossState != GuildBossLogic.Instance.State)
        {
            m_GuildBossBtn.GuildBossState = GuildBossLogic.Instance.State;
        }
    }



    private void OnHandleOnlineGiftStateNtf()
    {
        PlayerActivityStatus status = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.TotalOnlineGift);
        // A present, OPENING TotalOnlineGift status shows the button and refreshes it; any other
        // state hides it.
        if (status != null && status.activityStatus == ACTIVITY_STATUS_TYPE.OPENING)
        {
            m_RightTopOnlineGiftBtn.gameObject.SetActive(true);
            m_RightTopOnlineGiftBtn.ResetOnlineGiftBtnStatus();
        }
        else
        {
            m_RightTopOnlineGiftBtn.gameObject.SetActive(false);
        }
    }

    private void OnHandlePlayerActivityListStateNtf()
    {
        // Does not refresh the per-second countdown buttons, since their repeating calls already
        // re-read the data.
        SetSystemOnOff();
        ResetSignBtnStatus();
        ResetExpDoubleIconStatus();
     
        ResetCompensateIconStatus();
        ResetShoppingStreetIconStatus();
        ResetRouletteBtnStatus();
        ResetFirstRechargeBtnStatus();

        ResetPuzzleActivityBtnStatus();
        ResetSecretZoneBtnStatus();
        ResetSevenDaySignInBtnStatus();
        ResetHockShopBtnStatus();
        ResetAuctionBtnStatus();
        ResetLuckyTreasureBtnStatus();

        m_RightTopOnlineGiftBtn.ResetOnlineGiftBtnStatus();
    }

    private void OnHandleCoupleDateStatusNtf()
    {
        ResetCoupleDateIconStatus();
    }

    private void SetSystemOnOff()
    {

        ResetDailyActivityBtnStatus();
        ResetSevenCarvinalActivityIconStatus();

        // The MM VIP button can appear only when the platform ID is EPID.MOMO, and then only if
        // the MoMoVip switch is on and VipLogic reports a reward.
        if (PCommonLogic.PlatformID == EPID.MOMO)
        {
            m_BtnMMVIP.SetActive(SystemOnOffData.IsOn(SystemOnOffType.MoMoVip) && VipLogic.Instance.HasMMVIPReward());
        }
        else
        {
            m_BtnMMVIP.SetActive(false);
        }
    }

    private void OnHandleSystemOnOff()
    {
        SetSystemOnOff();
    }

    private void RefreshMailStatus()
    {
        // Listening to the mail status event keeps these two objects in step with MailLogic after
        // enable.
        bool hasUnreadOrNoReceive = MailLogic.Instance.HasUnreadOrNoReceive();
        m_MailObj.SetActive(hasUnreadOrNoReceive);
        m_MailUnreadIcon.SetActive(hasUnreadOrNoReceive);
    }
}
