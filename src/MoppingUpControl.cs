/*
 * Panel for running a stage repeatedly as a rush: choosing the run count, starting, stopping and
 * claiming rewards, and buying thew. m_Time holds the chosen count. RefreshView copies the rush
 * state, remaining runs and total runs from DramaLogic only when DramaLogic's rush stage is this
 * stage. OnClick then sends a start, stop or reward request according to that state. L2U events
 * trigger RefreshView and RefreshThew. Update assigns the boss icon once its atlas loads, moves
 * the progress slider and counts down the thew regeneration timer.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData;
using Protocols;

public class MoppingUpControl : MonoBehaviour {

    [SerializeField]    private Text m_BossNameText;
    [SerializeField]    private Text m_StageNameText;
    [SerializeField]    private InputField m_MoppingUpTimes;
    [SerializeField]    private Text m_EnergyCostingText;
    [SerializeField]    private Text m_CostMoneyTxt;
    [SerializeField]    private Image m_BossIcon;
    [SerializeField]    private Text m_ButtonText;
    [SerializeField]    private Slider m_MoppingUpSlider;
    [SerializeField]    private Text m_TipsText;
    [SerializeField]    private Text m_LeftTimesText;
    [SerializeField]    private DramaRewardInfoView m_DramaRewardInfoView;
    [SerializeField]	private Image              m_CoinImg;
    [SerializeField]	private Sprite[]               m_CoinfSprs;
    [SerializeField]   private Text m_ThewTxt;
	[SerializeField]	private Text m_TimeTxt;

    /// <summary>
    /// Chosen number of runs. It stays at 1 or more and only grows while it is below DramaLogic's
    /// thew value.
    /// </summary>
    private int m_Time = 1;
    private int m_StageId;
    private AtlasLoader m_AtlasLoader;
    private bool m_IconSet = false;
    private string m_IconName;

	private int leftRushTimes;

    private ERushState m_RushStatus;
    private int mThewCostPerTime;

   	private int m_Thew = 0;       //精力
	private float m_CurTime = 0;
	/// <summary>
	/// Local countdown in seconds until the next thew point, seeded from DramaLogic.
	/// </summary>
	private float m_DueTime = 0;

	public void InitView(Transform trans)
    {
        RectTransform trform = this.transform.GetComponent<RectTransform>();
        trform.SetParent(trans);
        trform.localScale = Vector3.one;
        Vector3 pos = trform.anchoredPosition3D;
        pos.z = 0;
        trform.anchoredPosition3D = pos;
        trform.anchorMin = Vector2.zero;
        trform.anchorMax = Vector2.one;
        trform.offsetMax = Vector2.zero;
        trform.offsetMin = Vector2.zero;
		m_DueTime = DramaLogic.Instance.m_DueTime;

        // The currency type indexes the coin sprite array, and the sprite is set only when the
        // array is long enough. For example, type 3 needs at least 4 sprites.
        GameResourceTypes ct = (GameResourceTypes)ServerSetting.DramaSetting.RushCostCurrencyType;
        if(m_CoinfSprs.Length > ServerSetting.DramaSetting.RushCostCurrencyType)
        {
            m_CoinImg.sprite = m_CoinfSprs[(int)ct];
        }
    }
    public void InitBossUI(int stageId)
    {
		m_DueTime = DramaLogic.Instance.m_DueTime;
        m_ThewTxt.text = DramaLogic.Instance.m_Thew.ToString();
        m_StageId = stageId;
        // Each init resets the count to 1. DramaLogic.mTotalRushTimes gets it only if the stage
        // entry exists.
        m_Time = 1;

        DramaStageEntry stageEntry = DramaLogic.Instance.GetStageEntryByStageId(m_StageId);
        if(stageEntry == null)
        {
            // With no stage entry, the method returns before the panel is activated or refreshed.
            return;
        }
        DramaLogic.Instance.mTotalRushTimes = m_Time;
        m_StageNameText.text = stageEntry.Name;
        mThewCostPerTime = stageEntry.ThewCost;

        DramaBossConf bossConfEntry = DramaLogic.Instance.GetDramaBossConfByBossId(stageEntry.BossID);
        if(bossConfEntry != null)
        {
            AtlasLoader oldAtlas = m_AtlasLoader;
            m_IconName = bossConfEntry.HeadIcon;
            if(!string.IsNullOrEmpty(bossConfEntry.Atlas) && !string.IsNullOrEmpty(bossConfEntry.HeadIcon))
            {
                m_AtlasLoader = AtlasLoader.LoadAtlas(bossConfEntry.Atlas);
                m_IconSet = false;
            }
            else
            {
                m_AtlasLoader = null;
                m_IconSet = true;
            }
            if(oldAtlas != null)
            {
                oldAtlas.ReleaseAtlas();
            }
            m_BossIcon.gameObject.SetActive(false);

            m_BossNameText.text = bossConfEntry.BossName;

            m_ButtonText.text = SystemTips.GetTipsContent(ETipsCode.Drama_StartRush);

            // The panel is activated only when a boss config is found, but the refresh calls below
            // run either way.
            this.gameObject.SetActive(true);
        }

        RefreshRushTimes();
        RefreshView();

    }

    private void  RefreshThew()
    {
		m_DueTime = DramaLogic.Instance.m_DueTime;
        m_ThewTxt.text = DramaLogic.Instance.m_Thew.ToString();
    }

    private void RefreshView()
    {
        // While another stage is rushing, or none is, this stage shows the None state. Otherwise
        // it mirrors DramaLogic's state, remaining runs and total runs.
        if(m_StageId != DramaLogic.Instance.m_RushStageId)
        {
            m_RushStatus = ERushState.None;
        }
        else
        {
            leftRushTimes = DramaLogic.Instance.m_LeftRushTimes;
            m_RushStatus = DramaLogic.Instance.mRushState;
            m_Time = DramaLogic.Instance.mTotalRushTimes;
        }

        switch(m_RushStatus)
        {
            case ERushState.None:
            {
                m_ButtonText.text = SystemTips.GetTipsContent(ETipsCode.Drama_StartRush);
                m_TipsText.text = SystemTips.GetTipsContent(ETipsCode.Drama_StartRushTip);
                m_TipsText.gameObject.SetActive(true);
                m_MoppingUpSlider.gameObject.SetActive(false);
                m_LeftTimesText.text = SystemTips.GetTipsContent(ETipsCode.Drama_RushTimesShow, new string[]{m_Time.ToString(),DramaLogic.Instance.m_Thew.ToString()});
            }
                break;
            case ERushState.Rushing:
            {
				m_LeftTimesText.text = SystemTips.GetTipsContent(ETipsCode.Drama_RushTimesLeftShow, new string[]{leftRushTimes.ToString()});
                m_ButtonText.text = SystemTips.GetTipsContent(ETipsCode.Drama_StopRush);
                m_TipsText.gameObject.SetActive(false);
                m_MoppingUpSlider.gameObject.SetActive(true);
            }
                break;
            case ERushState.Rewardable:
            {
                m_ButtonText.text = SystemTips.GetTipsContent(ETipsCode.Drama_GetRushReward);
                m_TipsText.text = SystemTips.GetTipsContent(ETipsCode.Drama_FinishRushTip);
                m_TipsText.gameObject.SetActive(true);
                m_MoppingUpSlider.gameObject.SetActive(false);
                m_LeftTimesText.text = SystemTips.GetTipsContent(ETipsCode.Drama_RushRewardTips);
            }
                break;
            default:
                break;
        }
        // The reward list is refreshed in every state, including None.
        m_DramaRewardInfoView.RefreshRewardView(DramaLogic.Instance.m_RushRewards, 0, 0, true);

    }

    public void OnDescTimes()
    {
        // The count changes only while no rush is active, and never drops below 1.
        if(m_Time > 1 && m_RushStatus == ERushState.None)
        {
            --m_Time;
            RefreshRushTimes();
        }
    }

    public void OnIncsTimes()
    {
        // The ceiling is DramaLogic's raw thew value. For example, thew 5 allows up to 5 runs
        // whatever the per-run cost.
        if(m_Time < DramaLogic.Instance.m_Thew&& m_RushStatus == ERushState.None)
        {
            ++m_Time;
            RefreshRushTimes();
        }
    }

    private void RefreshRushTimes()
    {
        // Both costs scale with the count. For example, 3 runs at a thew cost of 6 shows x18, and
        // the currency text shows 3 times RushCostCurrencyMount.
        m_EnergyCostingText.text = "x" + m_Time * mThewCostPerTime;
        m_MoppingUpTimes.text = m_Time.ToString();
        m_LeftTimesText.text = SystemTips.GetTipsContent(ETipsCode.Drama_RushTimesShow, new string[]{m_Time.ToString(),DramaLogic.Instance.m_Thew.ToString()});
        m_CostMoneyTxt.text = "x"+ m_Time*ServerSetting.DramaSetting.RushCostCurrencyMount;
    }

    public void OnCloseView()
    {
        SetViewVisible(false);
    }

    public void OnClick()
    {
        switch(m_RushStatus)
        {
            case ERushState.None:
            {
                int costType = ServerSetting.DramaSetting.RushCostCurrencyType;
                // Only currency type 3 is checked here, against Coupon. When there is not enough,
                // the yes button of the prompt goes to SendReq, which sends the same start
                // request. Other types are sent with no client-side check.
                if(costType == 3)
                {
                    if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon < m_Time*ServerSetting.DramaSetting.RushCostCurrencyMount)
                    {
                        TipsBoxContent content = new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCoupon"));
                        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(content, SendReq, null);
                    }
                    else
                    {
                        StageStartRushReq req0 = new StageStartRushReq();
                        req0.StageId = m_StageId; req0.Times = m_Time;
                        ClientNet.SendMessage(req0);
                    }
                    
                }
                else
                {
                    StageStartRushReq req = new StageStartRushReq();
                    req.StageId = m_StageId; req.Times = m_Time;
                    ClientNet.SendMessage(req);
                }
            }
                break;
            case ERushState.Rushing:
            {
                StageStopRushReq req = new StageStopRushReq();
                req.StageId = m_StageId;
                ClientNet.SendMessage(req);

            }
                break;
            case ERushState.Rewardable:
            {
                StageRushRewardReq req = new StageRushRewardReq();
                req.StageId = m_StageId;
                ClientNet.SendMessage(req);
            }
                break;
            default:
                break;
        }
    }

    public void OnClickAddThew()
    {
        if(!SystemOnOffData.IsOn(Protocols.SystemOnOffType.DramaPrestige))
        {
            SystemOnOffData.NotAvailableTip();
            return;
        }
        // No purchase is offered once m_ThewBuyTimes reaches MaxBuyThewTimes.
        if(DramaLogic.Instance.m_ThewBuyTimes >= DramaLogic.Instance.MaxBuyThewTimes)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(Error.ErrorID.DramaStage_BuyThew_Exceed_Max_Times.ToString()));
        }
        else
        {
            // The price row is looked up for the next purchase, numbered m_ThewBuyTimes + 1. If
            // that row or its money type is missing, no prompt appears.
            DramaBuyThewTimesEntry entry = DramaLogic.Instance.GetBuyThewTimesEntry(DramaLogic.Instance.m_ThewBuyTimes+1);
            
            if(entry != null)
            {
                SpecialItemResStaticData moneyType = StaticDataVisitor.Instance.GetDataById<SpecialItemResStaticData>(entry.CostMoneyType);
                if(moneyType != null)
                {
                    // The first argument joins the cost amount and the resource name. The second
                    // is the number of purchases left: with a maximum of 5 and 2 bought, it is 3.
                    string checkContent = SystemTips.GetTipsContent("GuildBoss_CheckBuyTimes", new string[]{entry.CostMoneyNum + moneyType.Res,(DramaLogic.Instance.MaxBuyThewTimes-DramaLogic.Instance.m_ThewBuyTimes).ToString()});
                    CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(checkContent), AddThewTimesYes);
                }
            }
        }
    }

    private void AddThewTimesYes()
    {
        // Waiting starts on the buy-thew response id before the request is sent.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_DRAMA_BUY_THEW_RSP);
        ClientNet.SendMessage(new DramaBuyThewReq());
    }
    /// <summary>
    /// Callback for the coupon prompt. Its data argument is ignored and the current m_StageId and
    /// m_Time are sent.
    /// </summary>
    private void SendReq(object data)
    {
        StageStartRushReq req0 = new StageStartRushReq();
        req0.StageId = m_StageId; req0.Times = m_Time;
        ClientNet.SendMessage(req0);
    }

    /// <summary>
    /// Hiding releases the boss atlas and resets the icon flag, so the next InitBossUI loads the
    /// icon afresh.
    /// </summary>
    public void SetViewVisible(bool visible)
    {
        this.gameObject.SetActive(visible);
        if(!visible)
        {
            if(m_AtlasLoader != null)
            {
                m_AtlasLoader.ReleaseAtlas();
                m_AtlasLoader = null;
            }
            m_IconSet = false;
            m_BossIcon.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if(!m_IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady)
        {
            Sprite sp = m_AtlasLoader.GetSprite(m_IconName);
            if(sp != null)
            {
                m_BossIcon.sprite = sp;
                m_BossIcon.gameObject.SetActive(true);
            }
            else
            {
                m_BossIcon.gameObject.SetActive(false);
                GlobalFunc.LogError(m_IconName + " is not exist in " + m_AtlasLoader.AtlasName);
            }
            m_IconSet = true;
        }

        // The slider is active only in the Rushing state. An exact full countdown maps to 1, and
        // otherwise the remainder within one run's length is scaled against that length, because
        // the remainder would be 0 at a full run.
        if(DramaLogic.Instance.m_RushCountdownS > 0 && m_MoppingUpSlider.gameObject.activeSelf)
        {
            if(DramaLogic.Instance.m_RushCountdownS == ServerSetting.DramaSetting.RushOneTimeInSecond)
            {
                m_MoppingUpSlider.value = 1;
            }
            else
            {
                m_MoppingUpSlider.value = DramaLogic.Instance.m_RushCountdownS % ServerSetting.DramaSetting.RushOneTimeInSecond / ServerSetting.DramaSetting.RushOneTimeInSecond;
            }
        }

		// The regeneration timer runs only while thew is below its maximum. Once m_DueTime reaches
		// 0 or less, the next frame reseeds it from m_ThewCountDownS, and the text changes only
		// while the value is positive.
		if (DramaLogic.Instance.m_MaxThew > DramaLogic.Instance.m_Thew)			
		{
			m_CurTime = Time.deltaTime;
			if (m_DueTime <= 0)
			{
				m_DueTime = DramaLogic.Instance.m_ThewCountDownS;
			}
			m_DueTime -= m_CurTime;
			if (m_DueTime > 0)
			{
				m_TimeTxt.text = SystemTips.GetTipsContent(ETipsCode.Drama_ThewTips) + CalOnlineTime(m_DueTime);
				m_TimeTxt.gameObject.SetActive(true);
			}
		}
		else
		{
			m_CurTime = 0;
			m_TimeTxt.gameObject.SetActive(false);
		}
    }
	/// <summary>
	/// Formats whole seconds as hh:mm:ss, or as mm:ss when under an hour. For example, 3725 gives
	/// 01:02:05 and 125 gives 02:05.
	/// </summary>
	private string CalOnlineTime(float seconds)
	{
		int secondInt = (int)seconds;
		int hour = secondInt / 3600;
		int minute = (secondInt - hour * 3600) / 60;
		int second = secondInt - hour * 3600 - minute * 60;
		if (hour > 0)
		{
			return string.Format("{0:D2}:{1:D2}:{2:D2}", hour,minute, second);
		}
		else 
		{
			return string.Format("{0:D2}:{1:D2}", minute, second);
		}

	}
    #region Handle H2CEvent
    public void OnHandleStageRushUpdateNtf(int stageId)
    {
        // Updates for other stages are ignored, because RefreshView only reads the rush data for
        // m_StageId.
        if(m_StageId == stageId)
        {
            RefreshView();
        }
    }


    #endregion


    void OnEnable()
    {
        // Each listener added here is removed in OnDisable with the same name and handler, so the
        // two lists must match.
        EventManager.AddL2UEventListener<int>("L2U_Drama_StageRushUpdateNtf", OnHandleStageRushUpdateNtf);
		EventManager.AddL2UEventListener("L2U_Drama_ThewRefreshNtf", RefreshThew);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<int>("L2U_Drama_StageRushUpdateNtf", OnHandleStageRushUpdateNtf);
		EventManager.RemoveL2UEventListener("L2U_Drama_ThewRefreshNtf", RefreshThew);
    }
}
