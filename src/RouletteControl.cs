/*
 * Drives the roulette activity window. When the window is shown, it sends an open request with
 * OpCode 1 and waits for the state notification; when hidden, it sends OpCode 0. Each state
 * notification is cached and, unless the draw view is mid-draw, RefreshView pushes its values into
 * the draw view, the points text and the draw-record list. Listeners added in OnDoEnable and
 * removed in OnDoDisable route draw responses, state notifications, exchange responses and
 * item-add notifications to the handlers. The exchange view and the intro panel are built from
 * prefabs only on first access.
 */
using System;
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class RouletteControl : UIWindow
{
    [SerializeField] private RltDrawView m_RltDrawView;
    [SerializeField] private GameObject m_ExchangeViewPreb;
    [SerializeField] private Text m_RoulettePointsText;
    [SerializeField] private GameObject m_RecordItemPreb;
    [SerializeField] private Transform m_RecordLayout;
    [SerializeField] private List<RltRecordItem> m_RecordItemList;
    [SerializeField] private GameObject m_SystemDescriptionPre;
    [SerializeField] private Text m_RltPointsTipText;

    PlayerActivityRouletteStateNtf m_RouletteStateNtf;
    RltPointsExchangeView m_ExchangeView;
    /// <summary>
    /// Created on first read and cached, so later reads reuse the same instance. A destroyed Unity
    /// object compares equal to null, so the view is rebuilt from the prefab if it was destroyed.
    /// </summary>
    RltPointsExchangeView ExchangeView
    {
        get
        {
            if (m_ExchangeView == null)
            {
                GameObject viewObj = Instantiate(m_ExchangeViewPreb);
                viewObj.name = "ExchangeView";
                viewObj.transform.SetParent(transform);
                viewObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                viewObj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                viewObj.transform.localScale = Vector3.one;
                m_ExchangeView = viewObj.GetComponent<RltPointsExchangeView>();
            }
            return m_ExchangeView;
        }
    }
    SystemIntro m_SystemIntro;
    /// <summary>
    /// Built lazily and cached in the same way as ExchangeView; parented under this window with
    /// zeroed local and anchored position.
    /// </summary>
    SystemIntro SystemIntro
    {
        get
        {
            if (m_SystemIntro == null)
            {
                GameObject go = Instantiate(m_SystemDescriptionPre);
                go.transform.SetParent(transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                RectTransform rect = go.GetComponent<RectTransform>();
                rect.anchoredPosition3D = Vector3.zero;
                rect.sizeDelta = Vector2.zero;

                m_SystemIntro = go.GetComponent<SystemIntro>();
            }

            return m_SystemIntro;
        }
    }

    /// <summary>
    /// Attaches the shared item detail view to this window and bans roulette love tips; AlreadyHide
    /// frees the view and removes the ban, so the two must stay paired.
    /// </summary>
    protected override void PrepareToShow(object uiData)
    {
        base.PrepareToShow(uiData);

        CommonUI.Instance.ItemDetailView.AttachTo(transform, false);

        CommonUI.Instance.LoveTipsControl.AddBan(EGreetingBanType.Roulette);
    }

    #region Show/Hide
    /// <summary>
    /// Reading SystemIntro here instantiates the intro panel on the first show, so it starts
    /// hidden. The open request's reply is expected as the state notification that StartWaiting
    /// watches for, and OnHandlePlayerActivityRouletteStateNtf then caches and displays it.
    /// </summary>
    protected override void ReadyToShow(object uiData)
    {
        base.ReadyToShow(uiData);

        SystemIntro.HideView();

        PlayerActivityRouletteOpenUIReq openReq = new PlayerActivityRouletteOpenUIReq();
        openReq.OpCode = 1;
        openReq.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(ACTIVITY_TYPE.Roulette);
        ClientNet.SendMessage(openReq);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_Roulette_State_Ntf);
    }

    /// <summary>
    /// Mirrors ReadyToShow with OpCode 0, telling the server the roulette UI is closed, after
    /// hiding the draw view and undoing PrepareToShow's attach and ban.
    /// </summary>
    protected override void AlreadyHide()
    {
        base.AlreadyHide();

        m_RltDrawView.SetViewVisible(false);
        CommonUI.Instance.ItemDetailView.Free();

        CommonUI.Instance.LoveTipsControl.RemoveBan(EGreetingBanType.Roulette);

        PlayerActivityRouletteOpenUIReq openReq = new PlayerActivityRouletteOpenUIReq();
        openReq.OpCode = 0;
        openReq.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(ACTIVITY_TYPE.Roulette);
        ClientNet.SendMessage(openReq);
    }
    #endregion

    #region Button
    /// <summary>
    /// Returns to the activity center when a mall recommendation is cached, otherwise to the
    /// current scene's window, passing this window's ID as the one being left.
    /// </summary>
    public void OnCloseBtnClick()
    {
        if (ActivityLogic.Instance.GetActivityData().MallRecommendCache != null)
        {
            UIManager.ShowUISync(EWndID.UI_ActivityCenter, null, EWndID.UI_Roulette);
        }
        else
        {
            UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_Roulette);
        }
    }

    /// <summary>
    /// The exchange view is not opened here; it appears only when the response arrives through
    /// OnHandleOpenExchangeViewRsp.
    /// </summary>
    public void OnExchangeBtnClick()
    {
        PlayerActivityRouletteOpenExchangeUIReq openReq = new PlayerActivityRouletteOpenExchangeUIReq();
        openReq.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(ACTIVITY_TYPE.Roulette);
        ClientNet.SendMessage(openReq);

        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_Roulette_OpenExchangeUI_Rsp);
    }

    public void OnInfoBtnClick()
    {
        SystemIntro.ShowView(SystemTips.GetIntroContent("Activity_Roulette"));
    }
    #endregion

    #region 状态刷新
    //开始刷新或轮盘次数更新时进行刷新
    public void RefreshView()
    {
        // Nothing is shown until the first state notification is cached. Otherwise the draw view
        // receives the seconds left until reset, computed as resetTime minus serverTime (a reset
        // 90 s after server time gives 90), along with this window.
        if (m_RouletteStateNtf == null)
        {
            return;
        }

        //抽奖界面
        m_RltDrawView.ShowView((m_RouletteStateNtf.version), (int)m_RouletteStateNtf.resetTime.Subtract(m_RouletteStateNtf.serverTime).TotalSeconds, m_RouletteStateNtf.luckyPoints, m_RouletteStateNtf.rouletteCoinNumber,
                                (m_RouletteStateNtf.lootSlots), m_RouletteStateNtf.rouletteItemId, this);

        //积分
        ChangeRltPointsText(m_RouletteStateNtf.roulettePoints.ToString());
        // The points tip is filled with the bonus value from the notification as its single format
        // argument.
        m_RltPointsTipText.text = SystemTips.GetTipsContent("Roulette_PointsTipText", new string[] { (m_RouletteStateNtf.roulettePointsBonus).ToString() });

        // Makes sure pooled record rows can be appended when no list was assigned.
        if (m_RecordItemList == null)
        {
            m_RecordItemList = new List<RltRecordItem>();
        }

        // Every pooled row is hidden first, so rows left over from an earlier, longer record list
        // stay hidden; rows reused below are reinitialized by InitItem.
        for (int i = 0; i < m_RecordItemList.Count; i++)
        {
            m_RecordItemList[i].SetViewVisible(false);
        }

        //排序
        m_RouletteStateNtf.drawRecords.Sort(
            (RouletteDrawRecord record1, RouletteDrawRecord record2) =>
            {
                // Sorts the cached record list in place by createTime, newest first.
                return record2.createTime.CompareTo(record1.createTime);
            }
        );

        //记录
        for (int i = 0; i < m_RouletteStateNtf.drawRecords.Count; ++i)
        {
            // At most 30 rows are filled; on the 31st record the method logs the total count and
            // returns, dropping the rest.
            if (i >= 30)
            {
                GlobalFunc.LogError("too much:" +m_RouletteStateNtf.drawRecords.Count);
                return;
            }

            RltRecordItem item;
            // Existing rows are reused by index, and new ones are instantiated under the record
            // layout only when the pool is too small; the pool grows but never shrinks.
            if (i < m_RecordItemList.Count)
            {
                item = m_RecordItemList[i];
            }
            else
            {
                GameObject go = Instantiate(m_RecordItemPreb);
                go.transform.SetParent(m_RecordLayout);
                go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                go.transform.localScale = Vector3.one;
                
                item = go.GetComponent<RltRecordItem>();
                m_RecordItemList.Add(item);
            }

            // Moving each row to last sibling keeps layout order equal to the sorted order, even
            // for reused rows.
            item.transform.SetAsLastSibling();
            item.InitItem(m_RouletteStateNtf.drawRecords[i].roleName,
                          m_RouletteStateNtf.drawRecords[i].itemId,
                          m_RouletteStateNtf.drawRecords[i].itemCount,
                          m_RouletteStateNtf.drawRecords[i].itemDuration);
        }
    }

    /// <summary>
    /// 改变积分 text
    /// </summary>
    void ChangeRltPointsText(string text)
    {
        // The scale is reset first, so a pulse that was interrupted cannot leave the text
        // enlarged. The pulse itself runs only when the displayed text actually changes.
        m_RoulettePointsText.transform.localScale = Vector3.one;

        if (text != m_RoulettePointsText.text)
        {
            m_RoulettePointsText.text = text;

            // The callback counts its calls; on the second call it restores scale one and destroys
            // the TweenScale component, ending the ping-pong pulse to 1.5x.
            int times = 0;
            TweenScale.Tween(m_RoulettePointsText.gameObject, new Vector3(1.5f, 1.5f, 1.5f), EaseType.Linear, LoopType.Pingpong, 0.3f, delegate()
            {
                times++;
                if (times == 2)
                {
                    m_RoulettePointsText.transform.localScale = Vector3.one;
                    Destroy(m_RoulettePointsText.GetComponent<TweenScale>());
                }
            });
        }
    }
    #endregion

    #region Logic
    void OnHandlePlayerActivityRouletteDrawRsp(PlayerActivityRouletteDrawRsp rsp)
    {
        m_RltDrawView.OnGetDrawRsp(rsp);
    }

    /// <summary>
    /// The notification is always cached, even during a draw. The remaining draws are max minus
    /// used, for example 20 − 17 = 3, and they appear in the prompt only when promptFor20Times is
    /// set. The view refresh is skipped while the draw view reports it is drawing.
    /// </summary>
    void OnHandlePlayerActivityRouletteStateNtf(PlayerActivityRouletteStateNtf ntf)
    {
        m_RouletteStateNtf = ntf;

        int leftDrawTimes = 0;
        if (m_RouletteStateNtf != null)
        {
            leftDrawTimes = m_RouletteStateNtf.rouletteMaxTimes - m_RouletteStateNtf.rouletteTimes;

            if (ntf.promptFor20Times)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Roulette_PromptFor20Times", new string[] { (m_RouletteStateNtf.rouletteMaxTimes).ToString(), leftDrawTimes.ToString() })), null);
            }
        }

        if (!m_RltDrawView.IsDrawing)
        {
            RefreshView();
        }
    }

    /// <summary>
    /// The first exchange response instantiates the exchange view through the lazy property.
    /// </summary>
    void OnHandleOpenExchangeViewRsp(int rltPoints, List<ItemAddInfo> itemList, List<int> rltPointsList)
    {
        ExchangeView.ShowView(rltPoints, itemList, rltPointsList, false);
    }

    /// <summary>
    /// Item counts are refreshed only while no draw is in progress.
    /// </summary>
    void OnHandleItemAddNtf()
    {
        if (!m_RltDrawView.IsDrawing)
        {
            m_RltDrawView.RefreshRltItemCount();
        }
    }
    #endregion

    #region Proto Event
    /// <summary>
    /// Each listener here has a matching removal in OnDoDisable with the same key and handler; both
    /// lists must change together.
    /// </summary>
    protected override void OnDoEnable()
    {
        EventManager.AddL2UEventListener<PlayerActivityRouletteDrawRsp>("L2U_PlayerActivityRouletteDrawRsp", OnHandlePlayerActivityRouletteDrawRsp);
        EventManager.AddL2UEventListener<PlayerActivityRouletteStateNtf>("L2U_PlayerActivityRouletteStateNtf", OnHandlePlayerActivityRouletteStateNtf);
        EventManager.AddL2UEventListener<int, List<ItemAddInfo>, List<int>>("L2U_PlayerActivityRouletteOpenExchangeUIRsp", OnHandleOpenExchangeViewRsp);

        EventManager.AddL2UEventListener("L2U_ItemBag_ItemAddNtf", OnHandleItemAddNtf);
    } 
    protected override void OnDoDisable()
    {
        EventManager.RemoveL2UEventListener<PlayerActivityRouletteDrawRsp>("L2U_PlayerActivityRouletteDrawRsp", OnHandlePlayerActivityRouletteDrawRsp);
        EventManager.RemoveL2UEventListener<PlayerActivityRouletteStateNtf>("L2U_PlayerActivityRouletteStateNtf", OnHandlePlayerActivityRouletteStateNtf);
        EventManager.RemoveL2UEventListener<int, List<ItemAddInfo>, List<int>>("L2U_PlayerActivityRouletteOpenExchangeUIRsp", OnHandleOpenExchangeViewRsp);

        EventManager.RemoveL2UEventListener("L2U_ItemBag_ItemAddNtf", OnHandleItemAddNtf);
    } 
    #endregion
}
