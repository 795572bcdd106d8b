/*
 * Drives a monthly sign-in window and the mood entries shown in its mood picker. On show, the
 * window asks the server for the reward list if it has not been loaded yet, or for the sign-in
 * state if it has. Their responses arrive as events and rebuild a pooled row of reward items, the
 * month digits, the counters and the buttons from SignInData.Instance. Signing in today and
 * replenishing a missed day both open the mood board; the replenish path first checks counts,
 * costs and the player's balance. A highlight effect marks the next unsigned day, and guide steps
 * are drawn over whichever control the current step points to.
 */
using System.Collections;
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// One selectable mood in the mood picker: it shows a mood's name and icon and forwards its
/// toggle's value changes to whoever set OnValueChangeAction.
/// </summary>
public class MoodItem : MonoBehaviour
{
    [SerializeField]
    private Toggle m_Toggle;
    [SerializeField]
    private Image m_MoodImg;
    [SerializeField]
    private Text m_MoodTxt;

    /// <summary>
    /// Stays null until LoadIcon finds the atlas ready; it is released when this item is destroyed.
    /// </summary>
    private AtlasLoader m_atlasLoader;
    /// <summary>
    /// Set by RefreshUI; MoodId and LoadIcon read it, so RefreshUI must first be called with
    /// non-null data.
    /// </summary>
    private SignInMoodStaticData m_SignInMoodStaticData;
    private bool m_IsEnd = false;
    public System.Action<bool> OnValueChangeAction { get; set; }

    void OnDestroy()
    {
        if (null != m_atlasLoader)
            m_atlasLoader.ReleaseAtlas();
    }

    public int MoodId
    {
        get
        {
            return m_SignInMoodStaticData.Id;
        }
    }

    public ToggleGroup ToggleGroup
    {
        set
        {
            m_Toggle.group = value;
        }
    }

    public Toggle Toggle
    {
        get
        {
            return m_Toggle;
        }
    }

    /// <summary>
    /// Null data hides this item and logs, leaving any earlier mood data unchanged. The icon
    /// coroutine runs on GameMain.maingame rather than on this object, so deactivating this item
    /// does not stop it.
    /// </summary>
    public void RefreshUI(SignInMoodStaticData data)
    {
        if (null != data)
        {
            m_SignInMoodStaticData = data;
            m_MoodTxt.text = data.Name;
            GameMain.maingame.StartCoroutine(LoadIcon());
        }
        else
        {
            gameObject.SetActive(false);
            GlobalFunc.LogError("SignInMoodStaticData is null");
        }
    }


    /// <summary>
    /// 响应ToggleGroup的ValueChange
    /// </summary>
    public void OnValueChange(bool isChecked)
    {
        // Without a subscriber, toggle changes are dropped.
        if (null != OnValueChangeAction)
        {
            OnValueChangeAction(isChecked);
        }
    }

    public void LongClick(BaseEventData baseData)
    {
        // The event is cast with "as", so only pointer events are expected here.
        PointerEventData pointerEventData = baseData as PointerEventData;
        // A press held longer than 2 seconds sets the shared long-click flag. The flag is only
        // ever set here, never cleared.
        if (Time.unscaledTime - pointerEventData.clickTime > 2)
        {
            SignInLogic.signInLogic.m_IsLongClick = true;
        }
    }
    /// <summary>
    /// Polls once per frame until the shared "biaoqing" atlas is ready, then looks up the icon
    /// named by the current mood data.
    /// </summary>
    private IEnumerator LoadIcon()
    {
        AtlasLoader loader = AtlasLoader.LoadAtlas("biaoqing");
        while (!loader.AssetReady)
        {
            yield return null;
        }
        if (null != loader)
        {
            m_atlasLoader = loader;
            Sprite spr = loader.GetSprite(m_SignInMoodStaticData.Icon);
            if (null != spr)
            {
                m_MoodImg.sprite = spr;
            }
            else
            {
                GlobalFunc.LogError("have not find the atlas:" + m_SignInMoodStaticData.Icon + " from biaoqing.ats");
            }
        }
    }
}
/// <summary>
/// Sign-in window: it requests data on show, rebuilds its reward rows and buttons from SignInData
/// on each response, and routes sign-in and replenish clicks to the mood board.
/// </summary>
public class SignInControl : UIWindow
{
    [SerializeField]
    private Button m_SignInBtn;
    [SerializeField]
    private Button m_BqBtn;
    [SerializeField]
    private Text m_SignInBtnText;
    [SerializeField]
    private Button m_SetMoodBtn;
    [SerializeField]
    private Image m_SetMoodImg;
    [SerializeField]
    private Text m_SignInNumTxt;
    [SerializeField]
    private Text m_BqNumTxt;
    [SerializeField]
    private MoodBoard m_MoodBoard;
    [SerializeField]
    private SignInRewardItem m_SignInRewardItemPrefab;
    [SerializeField]
    private RectTransform m_ItemContainer;
    [SerializeField]
    private BuffTipsBox m_BuffTipsBox;
    [SerializeField]
    private GameObject m_HighlightEffect;
    [SerializeField]
    private RectTransform m_Mask;
    [SerializeField]
    private RectTransform m_CloseBtn;
    [SerializeField]
    private Image m_MonthImage1;
    [SerializeField]
    private Image m_MonthImage2;
    [SerializeField]
    private Sprite[] m_MonthSprites;
    [SerializeField]
    private GameObject m_DecorateGameObject;
	/// <summary>
	/// Atlas for the selected mood's icon, assigned by LoadIcon(string) and released in
	/// OnDoDestroy.
	/// </summary>
	private AtlasLoader m_atlasLoader;
    /// <summary>
    /// Pool of reward rows, grown by CheckCreateRewardItem and never shrunk; index i shows reward i
    /// and, once signed, record i.
    /// </summary>
    private List<SignInRewardItem> m_SignInRewardItems = new List<SignInRewardItem>();
    /// <summary>
    /// VIP level seen at the last state response; -1 until the first one arrives, so any attribute
    /// change before then triggers a state request.
    /// </summary>
    private int vipLevel = -1;
    private bool isToday;
    protected override void OnDoDestroy()
    {
        if (null != m_atlasLoader)
        {
            m_atlasLoader.ReleaseAtlas();
        }
    }

    /// <summary>
    /// Sets the window to Waiting, which lasts until HandleGetSignInStateRsp sets Ready. On a first
    /// open, the reward-list response itself sends the state request, so both paths end in one
    /// state response.
    /// </summary>
    protected override void ReadyToShow(object uiData)
    {

        CommonUI.Instance.ItemDetailView.AttachTo(UICanvas.transform, true);

        ChangeUIState(EUIState.Waiting);

        if (SignInLogic.signInLogic.HasInitSignInRewardList)
        {
            GetSignInStateReq getSignInStateReq = new GetSignInStateReq();
            ClientNet.SendMessage(getSignInStateReq);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_SIGNIN_GET_SIGN_IN_STATE_RSP);
        }
        else
        {
            GetSignInRewardListReq getSignInRewardListReq = new GetSignInRewardListReq();
            ClientNet.SendMessage(getSignInRewardListReq);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_SIGNIN_GET_SIGN_IN_REWARD_LIST_RSP);
        }

        GuideData.Instance.Trigger(EGuideStep.SignIn_ClickSignInBtn);
    }

    protected override void AlreadyHide()
    {
        // Picks the next guide step from whether quest template 147 is completed.
        if (QuestLogic.Instance.GetStatusByTemplateId(147) == AcceptedQuestStatus.Completed)
        {
            GuideData.Instance.ResetNextStep(EGuideStep.Quest_CompleteTaskMenu);
        }
        else
        {
            GuideData.Instance.ResetNextStep(EGuideStep.SignIn_ClickSignInIcon);
        }
		CommonUI.Instance.ItemDetailView.Free();
        // Each pooled row releases its atlas on hide; the rows themselves stay in the pool for the
        // next show.
        for (int iter = 0; iter < m_SignInRewardItems.Count; ++iter)
        {
            m_SignInRewardItems[iter].ReleaseAtlas();
        }
        HideGuide();
    }

    protected override void OnDoAwake()
    {
        m_HighlightEffect.SetActive(false);
    }

    /// <summary>
    /// Each listener added here has a matching removal in OnDoDisable with the same name and
    /// handler; adding one without the other would leave a stale or missing subscription.
    /// </summary>
    protected override void OnDoEnable()
    {
        // One handler serves all five guide steps; DrawGuide chooses the target from the current
        // step.
        GuideData.Instance.RegisterResponse(EGuideStep.SignIn_ClickSignInBtn, new GuideData.GuideDelegate(ShowGuide));
        GuideData.Instance.RegisterResponse(EGuideStep.SignIn_ShowMoodPanel, new GuideData.GuideDelegate(ShowGuide));
        GuideData.Instance.RegisterResponse(EGuideStep.SignIn_ConfirmSignIn, new GuideData.GuideDelegate(ShowGuide));
        GuideData.Instance.RegisterResponse(EGuideStep.SignIn_ConfirmBuff, new GuideData.GuideDelegate(ShowGuide));
        GuideData.Instance.RegisterResponse(EGuideStep.SignIn_SignInClose, new GuideData.GuideDelegate(ShowGuide));

        EventManager.AddL2UEventListener("L2U_SignIn_GetSignInRewardListRsp", HandleGetSignInRewardListRsp);
        EventManager.AddL2UEventListener("L2U_SignIn_GetSignInStateRsp", HandleGetSignInStateRsp);
        EventManager.AddL2UEventListener<Protocols.Error.ErrorID>("L2U_SignIn_SignInRsp", HandleSignInRsp);
        EventManager.AddL2UEventListener<Protocols.Error.ErrorID, string>("L2U_SignIn_SetSignInMoodRsp", HandleSetSignInMoodRsp);
        EventManager.AddU2UEventListener<bool>("U2U_ItemTipsEnabled", HandleItemTipsEnabled);
        EventManager.AddL2UEventListener("L2U_PlayerAttr_ChangeAttrRsp", HandlePlayerAttrChangeAttrRsp);
    }

    protected override void OnDoDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_SignIn_GetSignInRewardListRsp", HandleGetSignInRewardListRsp);
        EventManager.RemoveL2UEventListener("L2U_SignIn_GetSignInStateRsp", HandleGetSignInStateRsp);
        EventManager.RemoveL2UEventListener<Protocols.Error.ErrorID>("L2U_SignIn_SignInRsp", HandleSignInRsp);
        EventManager.RemoveL2UEventListener<Protocols.Error.ErrorID, string>("L2U_SignIn_SetSignInMoodRsp", HandleSetSignInMoodRsp);
        EventManager.RemoveU2UEventListener<bool>("U2U_ItemTipsEnabled", HandleItemTipsEnabled);
        EventManager.RemoveL2UEventListener("L2U_PlayerAttr_ChangeAttrRsp", HandlePlayerAttrChangeAttrRsp);
    }

    /// <summary>
    /// Attribute changes that leave the VIP level unchanged are ignored. A changed level can alter
    /// the replenish count and cost, so the state is fetched again.
    /// </summary>
    private void HandlePlayerAttrChangeAttrRsp()
    {
        if (vipLevel != GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel)
        {
            GetSignInStateReq getSignInStateReq = new GetSignInStateReq();
            ClientNet.SendMessage(getSignInStateReq);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_SIGNIN_GET_SIGN_IN_STATE_RSP);
        }
    }
    /// <summary>
    /// The behaviour report is sent at most once per role: the PlayerPrefs key is written right
    /// after sending and blocks later reports. It is sent only while the guide is on the
    /// sign-in-button step.
    /// </summary>
    public void OnSignIn()
    {
        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "ConfirmSignIn") && GuideData.Instance.CurrentStep == EGuideStep.SignIn_ClickSignInBtn)
        {
            PlayerBehaviourReportReq playerBehaviourReportReq = new PlayerBehaviourReportReq();
            playerBehaviourReportReq.behaviourId = (int)BehaviourDicKeyDefine.ClickSignInBtn;

            GlobalFunc.SendPlayerBehavious(playerBehaviourReportReq);
            PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "ConfirmSignIn", (int)BehaviourDicKeyDefine.ClickSignInBtn);
        }

        // IsToday true marks this as today's sign-in; OpenMoodBoard sets false for a replenish.
        SignInData.Instance.IsToday = true;
        m_HighlightEffect.gameObject.SetActive(false);
        m_MoodBoard.SetViewVisible(true);
        GuideData.Instance.Trigger(EGuideStep.SignIn_ShowMoodPanel);
    }

    /// <summary>
    /// With no replenishes left, a VIP level of 20 only gets a bubble tip; any other player is
    /// offered a VIP prompt that leads to recharge. Otherwise the cost of the next replenish is
    /// confirmed, and the balance is checked inside the confirm callback.
    /// </summary>
    public void OnBq()
    {
        if (SignInData.Instance.LeftReplenishSignTimes == 0)
        {
            if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip && GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel == 20)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("SignIn_LeftReplenishSignTimesCase3"), false);
            }
            else
            {
				CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("SignIn_VIPLevelNotEnough"),string.Empty,null, false),  new TipsBoxControl.CallBKNoData(delegate()
				{
                    if (!SystemOnOffData.IsOn(SystemOnOffType.Vip))
				    {
					   SystemOnOffData.NotAvailableTip();
				    }
				    else
				    {
					   OpenRechargeUI();
				    }
				}), null, false);
            }
        }
        else
        {
            // Costs are looked up by ordinal: after 2 replenishes the third entry's config is
            // used.
            int alreadyReplenishSignTimes = SignInData.Instance.AlreadyReplenishSignTimes + 1;
            ReplenishSignCostConf replenishSignCostConf = SignInData.Instance.GetReplenishSignCostConfByTimes(alreadyReplenishSignTimes);
            string moneyType = SystemTips.GetTipsContent("All_MCoin");
            // MoneyType 5 is shown and charged as Coupon; any other type as CurrencyM.
            if (replenishSignCostConf.MoneyType == 5)
            {
                moneyType = SystemTips.GetTipsContent("All_Coupon");
            }
				

			CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("SignIn_ReplenishSignCostTip", replenishSignCostConf.Value.ToString(), moneyType), string.Empty, null, false),  new TipsBoxControl.CallBKNoData(delegate()
            {
                // Balances are read when the player confirms, not when the dialog opens, and are
                // cast to int before comparing.
                int coupon = (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon;
                int mb = (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM;
                if (replenishSignCostConf.MoneyType == 5)
                {
                    if (coupon < replenishSignCostConf.Value)
                    {
						// A coupon shortfall offers paying in CurrencyM instead, and the same
						// Value is checked against that balance.
						CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCoupon"), string.Empty, null, false),  new TipsBoxControl.CallBKNoData(delegate()
                        {
                            if (mb < replenishSignCostConf.Value)
                            {
								CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCurrencyM"),string.Empty,null, false),  new TipsBoxControl.CallBKNoData(delegate()
								{
									OpenRechargeUI();
								}), null, false);
                            }
                            else
                            {
                                OpenMoodBoard();
                            }
                        }), null, false);
                    }
                    else
                    {
                        OpenMoodBoard();
                    }
                }
                else
                {
                    if (mb < replenishSignCostConf.Value)
                    {
						CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCurrencyM"),string.Empty,null, false),  new TipsBoxControl.CallBKNoData(delegate()
						{	
							OpenRechargeUI();
						}), null, false);
                    }
                    else
                    {
                        OpenMoodBoard();
                    }
                }
            }), null, false);
        }
    }

    /// <summary>
    /// Replenish entry to the mood board; it differs from OnSignIn only in setting IsToday false
    /// and sending no behaviour report.
    /// </summary>
    private void OpenMoodBoard()
    {
        SignInData.Instance.IsToday = false;
        m_HighlightEffect.gameObject.SetActive(false);
        m_MoodBoard.SetViewVisible(true);
        GuideData.Instance.Trigger(EGuideStep.SignIn_ShowMoodPanel);
    }

    private void OpenRechargeUI()
    {
        UIManager.ShowUISync(EWndID.UI_Recharge);
    }

    /// <summary>
    /// The report goes out only during the close guide step, but the key is written on any first
    /// close, so later closes never report. Closing returns to the world window, passing this
    /// window's id.
    /// </summary>
    public void OnClose()
    {
        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "SignInClose"))
        {
            if (GuideData.Instance.CurrentStep == EGuideStep.SignIn_SignInClose)
            {
                PlayerBehaviourReportReq playerBehaviourReportReq = new PlayerBehaviourReportReq();
                playerBehaviourReportReq.behaviourId = (int)BehaviourDicKeyDefine.ClickCloseSignInBtn;
                ClientNet.SendMessage(playerBehaviourReportReq);
            }
            PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "SignInClose", (int)BehaviourDicKeyDefine.ClickCloseSignInBtn);
        }
        UIManager.ShowUISync(EWndID.UI_World, null, EWndID.UI_SignIn);
    }

    /// <summary>
    /// Scrolling moves the highlighted row, so its visibility against the mask is rechecked.
    /// </summary>
    public void OnScrollContentValueChanged(Vector2 vec)
    {
        StartCoroutine(CheckHighlightEffect());
    }

    /// <summary>
    /// The highlight is hidden while item tips are shown and rechecked when they close.
    /// </summary>
    private void HandleItemTipsEnabled(bool tipsEnabled)
    {
        if (tipsEnabled)
        {
            m_HighlightEffect.gameObject.SetActive(false);
        }
        else
        {
            StartCoroutine(CheckHighlightEffect());
        }
    }

    /// <summary>
    /// Builds the rows and month digits for a new reward list, then asks for the state; the state
    /// response then runs a fuller refresh that also sets Ready.
    /// </summary>
    private void HandleGetSignInRewardListRsp()
    {
        CommonUI.Instance.NetWaitControl.StopWaiting();

        ResetSignInRewardItems();
        ResetSignInMonthImage();

        RefreshSignInRecords();

        m_SignInNumTxt.text = SystemTips.GetTipsContent("SignIn_TotalNum", string.Empty + SignInData.Instance.SignInRecords.Count);
        SetBqNumText();
        GetSignInStateReq getSignInStateReq = new GetSignInStateReq();
        ClientNet.SendMessage(getSignInStateReq);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_SIGNIN_GET_SIGN_IN_STATE_RSP);
    }

    /// <summary>
    /// Chooses one of three texts: VIP with replenishes left (level, count, cost, currency),
    /// non-VIP with replenishes left (count, cost, currency), or none left. Cost and currency come
    /// from the next replenish's config, as in OnBq.
    /// </summary>
    private void SetBqNumText()
    {
        m_BqNumTxt.text = string.Empty;
        if (SignInData.Instance.LeftReplenishSignTimes > 0)
        {
            int alreadyReplenishSignTimes = SignInData.Instance.AlreadyReplenishSignTimes + 1;
            ReplenishSignCostConf replenishSignCostConf = SignInData.Instance.GetReplenishSignCostConfByTimes(alreadyReplenishSignTimes);
            string currencyName = SystemTips.GetTipsContent("All_MCoin");
            if (replenishSignCostConf.MoneyType == 5)
            {
                currencyName = SystemTips.GetTipsContent("All_Coupon");
            }
            if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip)
            {
                m_BqNumTxt.text = SystemTips.GetTipsContent("SignIn_LeftReplenishSignTimesCase1", 
                    GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel.ToString(),
                    SignInData.Instance.LeftReplenishSignTimes.ToString(),
                    replenishSignCostConf.Value.ToString(),
                    currencyName);
            }
            else
            {
                m_BqNumTxt.text = SystemTips.GetTipsContent("SignIn_LeftReplenishSignTimesCase2", SignInData.Instance.LeftReplenishSignTimes.ToString(), 
                    replenishSignCostConf.Value.ToString(),
                    currencyName);
            }
        }
        else
        {
            m_BqNumTxt.text = SystemTips.GetTipsContent("SignIn_LeftReplenishSignTimesCase3");
        }
    }

    /// <summary>
    /// Order matters: ResetSignInRewardItems puts buttons in their unsigned defaults,
    /// RefreshSignInRecords then applies records and RefreshBtn, and the mood controls are set last
    /// from MoodId, overriding the defaults.
    /// </summary>
    private void HandleGetSignInStateRsp()
    {
        ChangeUIState(EUIState.Ready);
        CommonUI.Instance.NetWaitControl.StopWaiting();

        ResetSignInRewardItems();
        ResetSignInMonthImage();
        RefreshSignInRecords();

        m_SignInNumTxt.text = SystemTips.GetTipsContent("SignIn_TotalNum", string.Empty + SignInData.Instance.SignInRecords.Count);
        SetBqNumText();
        RefreshBtn();
        // MoodId 0 shows the set-mood button; any other id shows the mood image loaded by
        // StartLoadMood.
        m_SetMoodBtn.gameObject.SetActive(SignInData.Instance.MoodId == 0);
        m_SetMoodImg.gameObject.SetActive(SignInData.Instance.MoodId != 0);
        StartLoadMood();
        StartCoroutine(CheckHighlightEffect());
        vipLevel = GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel;
    }

    /// <summary>
    /// Signed and able to replenish shows only the replenish button; in every other case only the
    /// sign-in button is shown. The signed text is set here, but the unsigned text comes only from
    /// ResetSignInRewardItems.
    /// </summary>
    private void RefreshBtn()
    {
        m_SignInBtn.interactable = !SignInData.Instance.AlreadySignIn;
        m_BqBtn.interactable = SignInData.Instance.CanBq;

        if (SignInData.Instance.AlreadySignIn)
        {
            m_SignInBtnText.text = SystemTips.GetTipsContent("SignIn_SignInBtnTextSigned");
        }

        if (SignInData.Instance.AlreadySignIn)
        {
            if (SignInData.Instance.CanBq)
            {
                m_SignInBtn.gameObject.SetActive(false);
                m_BqBtn.gameObject.SetActive(true);
            }
            else
            {
                m_BqBtn.gameObject.SetActive(false);
                m_SignInBtn.gameObject.SetActive(true);
            }
        }
        else
        {
            m_BqBtn.gameObject.SetActive(false);
            m_SignInBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Success and "already signed" both lock the sign-in button; only success redraws records. An
    /// invalid month puts the rows back into plain reward state. Counters and highlight are
    /// refreshed for every result.
    /// </summary>
    private void HandleSignInRsp(Protocols.Error.ErrorID error)
    {
        if (error == Protocols.Error.ErrorID.SUCCESS)
        {
            m_SignInBtn.interactable = false;
            m_SignInBtnText.text = SystemTips.GetTipsContent("SignIn_SignInBtnTextSigned");
            RefreshSignInRecords();
        }
        else if (error == Protocols.Error.ErrorID.SignIn_AlreadySignIn)
        {
            m_SignInBtn.interactable = false;
            m_SignInBtnText.text = SystemTips.GetTipsContent("SignIn_SignInBtnTextSigned");
        }
        else if (error == Protocols.Error.ErrorID.SignIn_MonthInvalid)
        {
            ResetSignInRewardItems();
        }

        m_SignInNumTxt.text = SystemTips.GetTipsContent("SignIn_TotalNum", string.Empty + SignInData.Instance.SignInRecords.Count);
        SetBqNumText();
        StartCoroutine(CheckHighlightEffect());
    }

    /// <summary>
    /// On success, the buff box shows the mood now held in SignInData with the server's buff text,
    /// and the guide moves to the buff-confirm step.
    /// </summary>
    private void HandleSetSignInMoodRsp(Protocols.Error.ErrorID error, string buffDesc)
    {
        if (error == Protocols.Error.ErrorID.SUCCESS)
        {
            m_SetMoodBtn.gameObject.SetActive(false);
            m_SetMoodImg.gameObject.SetActive(true);
            StartLoadMood();
            m_BuffTipsBox.SetViewVisible(true);
            m_BuffTipsBox.RefreshUI(StaticDataVisitor.Instance.GetDataById<SignInMoodStaticData>(SignInData.Instance.MoodId), buffDesc);
            GuideData.Instance.Trigger(EGuideStep.SignIn_ConfirmBuff);
            RefreshSignInRecords();
        }
        else if (error == Protocols.Error.ErrorID.SignIn_MonthInvalid)
        {
            ResetSignInRewardItems();
        }

        m_SignInNumTxt.text = SystemTips.GetTipsContent("SignIn_TotalNum", string.Empty + SignInData.Instance.SignInRecords.Count);
        SetBqNumText();
        StartCoroutine(CheckHighlightEffect());
    }

    /// <summary>
    /// Needs at least as many pooled rows as records, since rows are indexed directly; rows are
    /// created only through ResetSignInRewardItems. Also re-applies buttons and scroll position.
    /// </summary>
    private void RefreshSignInRecords()
    {
        List<SignInRecordEx> signInRecords = SignInData.Instance.SignInRecords;
        for (int i = 0; i < signInRecords.Count; i++)
        {
            m_SignInRewardItems[i].RefreshUI(signInRecords[i]);
        }
        RefreshBtn();
        ReFreshmItemContainerPosition();
    }

    /// <summary>
    /// Puts every active row into reward state and resets the sign-in and mood controls to unsigned
    /// defaults; callers that need the signed state must refresh records or buttons afterwards.
    /// </summary>
    private void ResetSignInRewardItems()
    {
        CheckCreateRewardItem();
        List<SignInReward> signInRewards = SignInData.Instance.SignInRewards;
        for (int i = 0; i < signInRewards.Count; i++)
        {
            m_SignInRewardItems[i].RefreshUI(signInRewards[i]);
        }
        m_SignInBtn.interactable = true;
        m_SignInBtnText.text = SystemTips.GetTipsContent("SignIn_SignInBtnTextSignIn");
        m_SetMoodBtn.gameObject.SetActive(true);
        m_SetMoodImg.gameObject.SetActive(false);
    }

    /// <summary>
    /// Month is drawn as one or two digit sprites: month 7 uses m_MonthSprites[7] alone; month 12
    /// uses m_MonthSprites[1] then m_MonthSprites[2] in the second image.
    /// </summary>
    private void ResetSignInMonthImage()
    {
        int month = SignInData.Instance.Month;
        if (month < 10)
        {
            m_MonthImage1.sprite = m_MonthSprites[month];
            m_MonthImage2.gameObject.SetActive(false);
        }
        else
        {
            m_MonthImage1.sprite = m_MonthSprites[1];
            m_MonthImage2.sprite = m_MonthSprites[month - 10];
            m_MonthImage2.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Grows the pool to the reward count but never destroys rows; extras are deactivated. Example:
    /// 31 pooled rows and 28 rewards leave rows 28 to 30 inactive.
    /// </summary>
    private void CheckCreateRewardItem()
    {
        int offset = m_SignInRewardItems.Count;
        for (int j = offset; j < SignInData.Instance.SignInRewards.Count; j++)
        {
            GameObject itemObj = Instantiate(m_SignInRewardItemPrefab.gameObject);
            // New rows are parented to the container and reset to zero position and unit scale, so
            // a layout on the container can place them.
            itemObj.transform.SetParent(m_ItemContainer);
            itemObj.transform.localPosition = Vector3.zero;
            itemObj.transform.localScale = Vector3.one;
            m_SignInRewardItems.Add(itemObj.GetComponent<SignInRewardItem>());
        }
        for (int i = 0; i < m_SignInRewardItems.Count; i++)
        {
            if (i < SignInData.Instance.SignInRewards.Count)
            {
                m_SignInRewardItems[i].gameObject.SetActive(true);
            }
            else
            {
                m_SignInRewardItems[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Waits each frame for the "biaoqing" atlas, then sets the mood image; a missing sprite is
    /// logged and the old sprite stays.
    /// </summary>
    private IEnumerator LoadIcon(string moodIcon)
    {
        m_atlasLoader = AtlasLoader.LoadAtlas("biaoqing");
        while (!m_atlasLoader.AssetReady)
        {
            yield return null;
        }
        Sprite spr = m_atlasLoader.GetSprite(moodIcon);
        if (null != spr)
        {
            m_SetMoodImg.sprite = spr;
        }
        else
        {
            GlobalFunc.LogError("have not find the atlas:" + moodIcon + " from biaoqing.ats");
        }
    }

    /// <summary>
    /// If no static data matches the current MoodId, no load starts and the image keeps its sprite.
    /// </summary>
    private void StartLoadMood()
    {
        SignInMoodStaticData data = StaticDataVisitor.Instance.GetDataById<SignInMoodStaticData>(SignInData.Instance.MoodId);
        if (null != data)
        {
            StartCoroutine(LoadIcon(data.Icon));
        }
    }

    /// <summary>
    /// Waits one frame, so positions read below include changes made this frame. The row at index
    /// SignInRecords.Count, the first unsigned day, gets the highlight; with every day signed there
    /// is no such row and nothing changes.
    /// </summary>
    private IEnumerator CheckHighlightEffect()
    {
        yield return null;
        if (SignInData.Instance.AlreadySignIn)
        {
            m_HighlightEffect.SetActive(false);
        }
        else if (m_SignInRewardItems != null && m_SignInRewardItems.Count > SignInData.Instance.SignInRecords.Count)
        {
            m_SignInRewardItems[SignInData.Instance.SignInRecords.Count].AttachHighlight(m_HighlightEffect);
            // Both values are in the mask parent's local space. Example: maskTopY 300 and
            // effectTopY 270 give 312, more than 300, so the effect is hidden.
            float maskTopY = -m_Mask.rect.yMin;
            float effectTopY = m_Mask.transform.parent.worldToLocalMatrix.MultiplyPoint(m_HighlightEffect.transform.position).y;
            if (maskTopY < effectTopY + 42f)
            {
                m_HighlightEffect.SetActive(false);
            }
            else
            {
                m_HighlightEffect.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Scrolls the row list from how many days are signed, in pages of 7. With fewer than 14 signed
    /// it scrolls to the top. With 16 of 31 signed, page 2 leaves 15 remaining, more than 14, so y
    /// becomes 110. With 21 of 28, 7 remaining gives sizeDelta.y minus 325.
    /// </summary>
    void ReFreshmItemContainerPosition()
    {
        Vector3 vec = m_ItemContainer.anchoredPosition3D;
        int totalCount = SignInData.Instance.SignInRewards == null ? 0 : SignInData.Instance.SignInRewards.Count;
        int getCount = SignInData.Instance.SignInRecords == null ? 0 : SignInData.Instance.SignInRecords.Count;
        int remainedCount = totalCount - getCount;
        int per_page_count = 7;
        int per_page = 2;
        int getPage = getCount / per_page_count;
        if (getPage >= per_page)
        {
            if (remainedCount > (per_page_count * 2))
            {
                vec.y = 110 * ((getPage - per_page) + 1);
            }
            else
            {
                vec.y = m_ItemContainer.sizeDelta.y - 325;
            }
        }
        else
        {
            vec.y = 0;
        }
        // Zeroing the ScrollRect velocity keeps leftover inertia from moving the content after it
        // is placed.
        ScrollRect scroll = m_Mask.GetComponent<ScrollRect>();
        if (scroll != null)
        {
            scroll.velocity = new Vector2(0, 0);
        }
        m_ItemContainer.anchoredPosition3D = vec;
    }

    /// <summary>
    /// Coroutines cannot start on an inactive object, so guide requests arriving while hidden are
    /// ignored.
    /// </summary>
    private void ShowGuide()
    {
        if (isActiveAndEnabled)
        {
            StartCoroutine(DrawGuide());
        }
    }

    /// <summary>
    /// Frees the shared guide only if it is shown and parented to this window, so a guide owned by
    /// another window stays.
    /// </summary>
    private void HideGuide()
    {
        if (CommonUI.Instance.CommonGuide.gameObject.activeSelf && CommonUI.Instance.CommonGuide.transform.parent == transform)
        {
            CommonUI.Instance.CommonGuide.Free();
        }
    }

    /// <summary>
    /// Waits one frame so control rects have their layout, then points the shared guide at the
    /// control for the current step; steps not listed draw nothing.
    /// </summary>
    private IEnumerator DrawGuide()
    {
        yield return null;

        if (GuideData.Instance.CurrentStep == EGuideStep.SignIn_ClickSignInBtn)
        {
            RectTransform tran = m_SignInBtn.gameObject.GetComponent<RectTransform>();
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(tran.position, tran.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.SignIn_ShowMoodPanel)
        {
            RectTransform tran = m_MoodBoard.MoodItemContainerMask;
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(tran.position, tran.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.SignIn_ConfirmSignIn)
        {
            RectTransform tran = m_MoodBoard.ConfirmBtn;
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(tran.position, tran.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.SignIn_ConfirmBuff)
        {
            RectTransform tran = m_BuffTipsBox.BtnOK;
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(tran.position, tran.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.SignIn_SignInClose)
        {
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(m_CloseBtn.position, m_CloseBtn.rect) }, true);
        }
    }
}
