/*
 * Shows one auction's goods, highest price and a phase badge with a countdown. ShowView stores the
 * config, reads the activity's status from AuctionLogic and passes it to StatusType. That setter
 * picks the badge sprite and the countdown's target time, then starts SetTimeText once per second;
 * HideView or an elapsed countdown stops that ticker. While enabled, the view listens for auction
 * status change events, re-runs the same setter for its own activity, and lets subclasses update
 * their buttons through DoCheckButtonState.
 */
using Protocols;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AuctionViewBase : MonoBehaviour
{
    [SerializeField]
    protected Text m_WinnersNumber;

    [SerializeField]
    private CommonItemBase m_CurGoods;

    [SerializeField]
    private Text m_GoodsName;

    [SerializeField]
    protected Text m_HighestPrice;

    [SerializeField]
    protected Image m_PhaseImg;

    /// <summary>
    /// Indexed 0, 1 and 2 for unopened, opening and closed, so the array needs at least three
    /// sprites.
    /// </summary>
    [SerializeField]
    private Sprite[] m_PhaseSprites;

    [SerializeField]
    private Text m_PhaseState;

    [SerializeField]
    private StaticData.AUCTION_TYPE m_AuctionType;

    [SerializeField]
    protected Text m_HasPayPrice;

    [SerializeField]
    protected AuctionWinnerInforGroup m_WinnerInforGroup;

    private StaticData.AuctionConf m_CurConf;

    private ACTIVITY_STATUS_TYPE m_StatusType;

    /// <summary>
    /// The moment the countdown runs toward; set by StatusType and compared with server time on
    /// each tick.
    /// </summary>
    private DateTime m_TargetTime = DateTime.MinValue;

    private AuctionItemParse m_ItemParse = new AuctionItemParse();

    public ACTIVITY_STATUS_TYPE StatusType
    {
        get
        {
            return this.m_StatusType;
        }
        // Unopened counts down to the activity's begin time, opening to its end time and closed to
        // its UI show end time. Any other status only logs, keeps the old sprite and target time,
        // and still restarts the ticker. If the activity's static data is missing, the badge is
        // hidden and no ticker starts.
        set
        {
            this.m_StatusType = value;
            StaticData.ActivityStaticData activityStaticDataById = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(this.Config.ActivityId);
            if (activityStaticDataById != null)
            {
                this.m_PhaseImg.gameObject.SetActive(true);
                if (value == ACTIVITY_STATUS_TYPE.UNOPENED)
                {
                    this.m_PhaseImg.sprite = this.m_PhaseSprites[0];
                    this.m_TargetTime = DateTime.Parse(activityStaticDataById.BeginTime);
                }
                else if (value == ACTIVITY_STATUS_TYPE.OPENING)
                {
                    this.m_PhaseImg.sprite = this.m_PhaseSprites[1];
                    this.m_TargetTime = DateTime.Parse(activityStaticDataById.EndTime);
                }
                else if (value == ACTIVITY_STATUS_TYPE.CLOSED)
                {
                    this.m_PhaseImg.sprite = this.m_PhaseSprites[2];
                    this.m_TargetTime = activityStaticDataById.GetUIShowEndTime();
                }
                else
                {
                    GlobalFunc.LogError("activityStatus is Delete : " + this.Config.ActivityId);
                }
                this.m_PhaseImg.SetNativeSize();
                // The first tick runs at once, with delay 0, then every second.
                base.InvokeRepeating("SetTimeText", 0f, 1f);
            }
            else
            {
                this.m_PhaseImg.gameObject.SetActive(false);
                GlobalFunc.LogError("this activity is not exist: " + this.Config.ActivityId);
            }
        }
    }

    protected AuctionItemParse ItemParse
    {
        get
        {
            return this.m_ItemParse;
        }
    }

    public StaticData.AuctionConf Config
    {
        get
        {
            return this.m_CurConf;
        }
        set
        {
            this.m_CurConf = value;
        }
    }

    /// <summary>
    /// Needs Config set first; the item id that ItemParse pulls from the config drives the goods
    /// icon.
    /// </summary>
    public void SetConfigState()
    {
        this.m_ItemParse.Parse(this.m_CurConf);
        this.m_GoodsName.text = this.Config.ItemName;
        this.m_CurGoods.InitItem(this.m_ItemParse.ItemId, false, false);
        this.m_CurGoods.SetViewVisible(true);
        this.m_HighestPrice.text = this.m_CurConf.MaxPrice.ToString();
    }

    /// <summary>
    /// A null config leaves the view untouched; DoShowView runs last, after the config and phase
    /// state are in place.
    /// </summary>
    public void ShowView(StaticData.AuctionConf conf)
    {
        if (conf != null)
        {
            this.m_CurConf = conf;
            this.SetActivityPhaseState();
            base.gameObject.SetActive(true);
            this.DoShowView();
        }
    }

    public void HideView()
    {
        base.gameObject.SetActive(false);
        // Stops the countdown so it does not keep ticking while the view is hidden.
        base.CancelInvoke("SetTimeText");
    }

    protected virtual void DoShowView()
    {
    }

    protected virtual void OnDoEnable()
    {
    }

    protected virtual void OnDoDisable()
    {
    }

    protected virtual void DoCheckButtonState(ACTIVITY_STATUS_TYPE type)
    {
    }

    private void SetActivityPhaseState()
    {
        PlayerActivityStatus status = AuctionLogic.Instance.GetStatus(this.Config.ActivityId);
        if (status != null)
        {
            this.StatusType = status.activityStatus;
        }
        else
        {
            GlobalFunc.LogError("this activityStatus is not exist: " + this.Config.ActivityId);
        }
    }

    private void SetTimeText()
    {
        // Example: 1 day 5 hours 30 minutes 20 seconds left gives days 1, hours 29 % 24 = 5 and
        // minutes 30 % 60 + 1 = 31, so the minute figure is one above the whole minutes left; with
        // zero left it shows 0, 0 and 1.
        TimeSpan timeSpan = this.m_TargetTime - ServerTime.Instance.CurServerTime;
        if (timeSpan.TotalSeconds >= 0.0)
        {
            int days = (int)timeSpan.TotalDays;
            int hours = (int)timeSpan.TotalHours % 24;
            int minutes = (int)timeSpan.TotalMinutes % 60 + 1;
            this.m_PhaseState.text = string.Format(string.Concat(new object[]
            {
                days,
                SystemTips.GetTipsContent("All_Day"),
                hours,
                SystemTips.GetTipsContent("All_Hour"),
                minutes,
                SystemTips.GetTipsContent("All_Minute")
            }), new object[0]);
        }
        else
        {
            // Once the target time has passed, the badge is hidden and the ticker stops until a
            // new status is set.
            this.m_PhaseImg.gameObject.SetActive(false);
            base.CancelInvoke("SetTimeText");
        }
    }

    private void OnEnable()
    {
        EventManager.AddU2UEventListener<PlayerActivityStatus>("U2U_AuctionActivityStatusChange", new Callback<PlayerActivityStatus>(this.OnHandleStatusChange));
        this.OnDoEnable();
    }

    private void OnDisable()
    {
        EventManager.RemoveU2UEventListener<PlayerActivityStatus>("U2U_AuctionActivityStatusChange", new Callback<PlayerActivityStatus>(this.OnHandleStatusChange));
        this.OnDoDisable();
    }

    private void OnHandleStatusChange(PlayerActivityStatus status)
    {
        // Events for other auctions are ignored; only this view's activity id updates the badge,
        // countdown and buttons.
        if (status.activityId == this.Config.ActivityId)
        {
            this.StatusType = status.activityStatus;
            this.DoCheckButtonState(status.activityStatus);
        }
    }
}
