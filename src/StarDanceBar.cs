/*
 * Drives the collapsible StarDance activity bar. It shows current and maximum star light and a
 * countdown to the activity or reward end. Its button either opens the activity window or asks the
 * server for the exchange view. ShowView must run first, since it sets the countdown target, the
 * empty flag and the parent for the exchange view. The exchange view is built lazily when the
 * server's open-exchange response arrives, which is listened for only while the bar is enabled. An
 * arrow button slides the bar between its shown and tucked positions.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class StarDanceBar : MonoBehaviour
{
    [SerializeField]
    private Text m_StarCountText;
    [SerializeField]
    private Text m_CloseTimeText;
    [SerializeField]
    private Text m_CloseTimeLabel;
    [SerializeField]
    private Text m_BtnText;
    [SerializeField]
    private GameObject m_ExgViewPreb;
    [SerializeField]
    private Image m_ArrowImg;

    /// <summary>
    /// Set by ShowView; the lazily created exchange view is parented here.
    /// </summary>
    private Transform m_ExgViewParent;

    private bool m_Empty;
    private System.DateTime m_TargetTime;       //用于倒计时的终点
    private StarDanceExgView m_ExgView;
    private bool m_Unfold;      //true为展开;false为收起

    //显示星能兑换按钮; 显示兑换界面

    StarDanceExgView ExgView
    {
        get
        {
            // Created once from the prefab and reused. After reparenting, its anchored position
            // and size are zeroed and its scale is reset to one.
            if (m_ExgView == null)
            {
                GameObject exgViewGO = Instantiate(m_ExgViewPreb);
                exgViewGO.transform.SetParent(m_ExgViewParent);
                exgViewGO.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                exgViewGO.GetComponent<RectTransform>().sizeDelta = Vector3.zero;
                exgViewGO.transform.localScale = Vector3.one;
                m_ExgView = exgViewGO.GetComponent<StarDanceExgView>();
            }
            return m_ExgView;
        }
    }

    /// <summary>
    /// 显示 StarDanceBar
    /// </summary>
    public void ShowView(Transform exgViewParent)
    {
        StarDanceData starDanceData = ActivityLogic.Instance.GetActivityData().StarDanceData;
        m_StarCountText.text = starDanceData.CurStarLight + "/" + starDanceData.MaxStarLight;  //刷新已有星能
        m_StarCountText.transform.localScale = Vector3.one;

        // Full star light turns the count red and pulses its scale between 1 and 1.2. Otherwise
        // any pulse component is destroyed, and the scale was already reset above.
        if(starDanceData.CurStarLight == starDanceData.MaxStarLight)
        {
            m_StarCountText.color = Color.red;
            TweenScale.Tween(m_StarCountText.gameObject, new Vector3(1.2f, 1.2f, 1.2f), EaseType.Linear, LoopType.Pingpong, 0.25f, null);
        }
        else
        {
            m_StarCountText.color = Color.white;
            Destroy(m_StarCountText.GetComponent<TweenScale>());
        }

        GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        // The bar starts unfolded at x 0 with the arrow unrotated.
        m_Unfold = true; //开始只可收起
        m_ArrowImg.transform.localRotation = Quaternion.Euler(0, 0, 0);

        // A maximum of 0 means no bottle yet, so the button offers joining instead of exchange.
        m_Empty = starDanceData.MaxStarLight == 0;  //判断是否空瓶子
        m_BtnText.text = m_Empty ? SystemTips.GetTipsContent("StarDance_BarJoinIn") : SystemTips.GetTipsContent("StarDance_BarExchange");    //设置显示文本

        //判断活动ing或end 设置控件信息
        if (ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.StarDance).activityStatus ==
            ACTIVITY_STATUS_TYPE.OPENING)
        {
            // While the activity is open the countdown targets its end time. For any other status
            // it targets StarEmptyTime under the reward-end label.
            m_CloseTimeLabel.text = SystemTips.GetTipsContent("StarDance_EndTimeLabel");
            m_TargetTime = starDanceData.EndTime;
        }
        else
        {
            m_CloseTimeLabel.text = SystemTips.GetTipsContent("StarDance_RewardEndTimeLabel");
            m_TargetTime = starDanceData.StarEmptyTime;
        }
        // CountDown runs at once and then every second until it cancels itself.
        InvokeRepeating("CountDown", 0, 1f);    //每隔1秒，刷新一次倒计时

        m_ExgViewParent = exgViewParent;    //兑换界面的父容器
        SetViewVisible(true);
    }

    /// <summary>
    /// 隐藏 StarDanceBar
    /// </summary>
    public void HideView()
    {
        SetViewVisible(false);
    }

    //活动控件按钮点击
    public void OnExgBtnClick()
    {
        // With no bottle the activity window opens. Otherwise an open-exchange request is sent,
        // and the exchange view appears when the response event arrives.
        if (m_Empty)
        {
            UIManager.ShowUISync(EWndID.UI_StarDance, null, GlobalFunc.GetCurSceneWndID()); //经测试此处使用异步加载界面，好处理界面打开从新点击界面打开，会在界面上创建多个对象
        }
        else
        {
            PlayerActivityStarDanceOpenExchangeUIReq sendInfo = new PlayerActivityStarDanceOpenExchangeUIReq();
            sendInfo.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(StaticData.ACTIVITY_TYPE.StarDance);
            ClientNet.SendMessage(sendInfo); //获得兑换界面首次弹出信息
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_StarDance_OpenExchangeUI_Rsp);
        }
    }

    //展开and收缩控件
    public void OnArrowBtnClick()
    {
        // An unfolded bar slides to x 203 and a folded one back to 0 over 0.5 seconds; the flag
        // flips and the arrow rotates only when the tween completes.
        TweenPosition.Tween(gameObject, new Vector3(m_Unfold ? 203 : 0, 0, 0), true, EaseType.Linear, LoopType.None, 0.5f, () =>
        {
            m_Unfold = !m_Unfold;
            m_ArrowImg.transform.localRotation = Quaternion.Euler(0, m_Unfold ? 0 : -180, 0);
        });
    }

    /// <summary>
    /// 打开活动界面
    /// </summary>
    public void OnOpenStarDanceView()
    {
        UIManager.ShowUISync(EWndID.UI_StarDance, null, GlobalFunc.GetCurSceneWndID()); //经测试此处使用异步加载界面，好处理界面打开从新点击界面打开，会在界面上创建多个对象
    }

    /// <summary>
    /// 显示与隐藏 StarDanceBar
    /// </summary>
    /// <param name="flag"></param>
    void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// 实现倒计时的显示效果
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    string FormatTime(int time)
    {
        // Any whole hour shows hours only: 3700 seconds gives 1 with the hour label. Under an hour
        // it shows padded minutes and seconds: 125 gives 02 minutes 05 seconds.
        int hour = time / 3600;
        if (hour > 0)
        {
            return hour + SystemTips.GetTipsContent("All_Hour");
        }
        int remainderSecond = time%3600;
        int minute = (remainderSecond)/60;
        int second = remainderSecond%60;
        return minute.ToString("D2") + SystemTips.GetTipsContent("All_MinuteSimple") + second.ToString("D2") + SystemTips.GetTipsContent("All_Second");
    }

    /// <summary>
    /// 倒计时的显示
    /// </summary>
    private void CountDown()
    {
        var subTimeSpan = m_TargetTime.Subtract(ServerTime.Instance.CurServerTime);
        var totalSecond = subTimeSpan.TotalSeconds;

        // Once the target time has passed, the text is cleared and the repeating call stops;
        // exactly zero still shows 00 minutes 00 seconds.
        if (totalSecond < 0) //倒计时结束
        {
            m_CloseTimeText.text = string.Empty;
            CancelInvoke("CountDown");
        }
        else
        {
            // Fractional seconds are dropped by the int cast.
            m_CloseTimeText.text = FormatTime((int)totalSecond);
        }
    }

    void OnEnable()
    {
        // Subscribed only while enabled, so a response that arrives while the bar is inactive does
        // not build the exchange view; OnDisable removes the same handler.
        EventManager.AddL2UEventListener<PlayerActivityStarDanceOpenExchangeUIRsp>("L2U_PlayerActivityStarDanceOpenExgUIRsp", OnHandleGetOpenExgUiRsp);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<PlayerActivityStarDanceOpenExchangeUIRsp>("L2U_PlayerActivityStarDanceOpenExgUIRsp", OnHandleGetOpenExgUiRsp);
    }

    private void OnHandleGetOpenExgUiRsp(PlayerActivityStarDanceOpenExchangeUIRsp rsp)
    {
        // Reading ExgView creates the view on first use under m_ExgViewParent.
        ExgView.ShowView(rsp.itemList, rsp.starLightList, rsp.starLightEmptyTime);
    }

}
