/*
 * Runs the guild boss map window: it places one marker per boss stage, shows the challenges left,
 * and opens fight, report, exchange and intro panels on demand. Both the map response and the
 * later blood replies replace m_LeftBloodPers, a map from stage id to remaining-blood fraction.
 * The markers and GetFightingStageId read that map, and the fight and report views are handed this
 * window through RegisterParent. If the phase is Start when the window is enabled, ReqLeftBloods
 * runs every ten seconds, and each reply refreshes the markers and any open fight or report view.
 * Server replies arrive as events that are subscribed on enable and removed on disable.
 */
using ProtoBuf;
using Protocols;
using System.Collections.Generic;
using System;
using StaticData;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;

//仙盟BOSS 大厅地图界面
public class GuildBossControl : UIWindow
{
    [SerializeField]
    private GBossFightView m_GBossFightViewPreb;
    [SerializeField]
    private GBossMapStageItem m_GBossMapStageItemPreb;
    [SerializeField]
    private Text m_LeftTimes;
    [SerializeField]
    private RectTransform[] m_Positions;
    [SerializeField]
    private Transform m_MenuBarAttachPoint;
    [SerializeField]
    private Transform m_ChatAttachPoint;
    [SerializeField]
    private GameObject m_SystemInfoPreb;
    [SerializeField]
    private Canvas m_CanvasMap;
    [SerializeField]
    private GuildBossMapExchangeView m_GuildBossMapExchangeViewPreb;
    [SerializeField]
    private GBossReportView m_GBossReportViewPrefab;

    private GBossFightView m_GBossFightView;

    private SystemIntro m_SystemIntro;

    private GuildBossMapExchangeView m_GuildBossMapExchangeView;

    private GBossReportView m_GBossReportView;

    //strigid-bloodpro
    private Dictionary<int, float> m_LeftBloodPers = new Dictionary<int, float>();
    //strigid-stage
    private Dictionary<int, GBossMapStageItem> m_GBossMapStageItems = new Dictionary<int, GBossMapStageItem>();
    
    //兑换碎片视图
    private GuildBossMapExchangeView GuildBossMapExchangeView
    {
        get
        {
            if (m_GuildBossMapExchangeView == null)
            {
                // Created on first use under this window. Zero local position, unit scale and zero
                // sizeDelta place it at the parent origin, with its size set only by its anchors.
                GameObject obj = GameObject.Instantiate(m_GuildBossMapExchangeViewPreb.gameObject);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                
                RectTransform rect = obj.GetComponent<RectTransform>();
                rect.anchoredPosition3D = Vector3.zero;
                rect.sizeDelta = Vector2.zero;

                m_GuildBossMapExchangeView = obj.GetComponent<GuildBossMapExchangeView>();
            }
            return m_GuildBossMapExchangeView;
        }
    }

    //战报界面
    private GBossReportView GBossReportView
    {
        get
        {
            if (m_GBossReportView == null)
            {
                GameObject obj = GameObject.Instantiate(m_GBossReportViewPrefab.gameObject);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                RectTransform rect = obj.GetComponent<RectTransform>();
                rect.anchoredPosition3D = Vector3.zero;
                rect.sizeDelta = Vector2.zero;

                m_GBossReportView = obj.GetComponent<GBossReportView>();
                // Only the fight and report views are given this window; the exchange view and the
                // intro are not.
                m_GBossReportView.RegisterParent(this);
            }
            return m_GBossReportView;
        }
    }

    //系统介绍
    private SystemIntro SystemIntro
    {
        get
        {
            if (m_SystemIntro == null)
            {
                GameObject obj = GameObject.Instantiate(m_SystemInfoPreb);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                RectTransform rect = obj.GetComponent<RectTransform>();
                rect.anchoredPosition3D = Vector3.zero;
                rect.sizeDelta = Vector2.zero;

                m_SystemIntro = obj.GetComponent<SystemIntro>();
            }
            return m_SystemIntro;
        }
    }
    
    public float GetLeftBloodPerByStageId(int stageId)
    {
        // An unknown stage returns 0, the same value that GetFightingStageId treats as a stage not
        // being fought.
        if (m_LeftBloodPers.ContainsKey(stageId))
        {
            return m_LeftBloodPers[stageId];
        }
        else
        {
            return 0;
        }
    }

    //获取当前攻击的BOSS的stageId
    public int GetFightingStageId()
    {
        //战斗已结束
        if (GuildBossLogic.Instance.State != GuildBossPhase.Start)
        {
            return -1;
        }
                
        // Picks the first stage, in the dictionary's enumeration order, whose fraction is
        // non-zero. For example, {101: 0, 102: 0.6, 103: 1} gives 102, and all zeros give -1.
        foreach (KeyValuePair<int, float> pair in m_LeftBloodPers)
        {
            if (pair.Value != 0)
            {
                return pair.Key;
            }
        }
        return -1;
    }

    //战斗界面
    private GBossFightView GBossFightView
    {
        get
        {
            if (m_GBossFightView == null)
            {
                // Unlike the other lazy views, this one keeps its prefab's local position and
                // scale. Its offsets are set before GlobalFunc.InitialRectTransform is applied.
                GameObject obj = GameObject.Instantiate(m_GBossFightViewPreb.gameObject);
                obj.transform.SetParent(transform);

                RectTransform rect = obj.GetComponent<RectTransform>();
                if (rect != null)
                {
                    rect.offsetMin = new Vector2(0, 0);
                    rect.offsetMax = new Vector2(1, 1);
                    GlobalFunc.InitialRectTransform(rect);
                }
                
                m_GBossFightView = obj.GetComponent<GBossFightView>();
                m_GBossFightView.RegisterParent(this);
            }

            return m_GBossFightView;
        }
    }

    protected override void OnDoAwake()
    {
        m_CanvasMap.renderMode = RenderMode.WorldSpace;
        m_CanvasMap.worldCamera = UIManager.GetUICamera();
    }

    protected override void PrepareToShow(object uiData)
    {
        //公用菜单栏
        CommonUI.Instance.PersonalBoard.RegisterAttach(UICanvas.transform);
        // Shared widgets are attached here, before InitUI, and released in AlreadyHide. The two
        // lists must stay in step so that nothing stays attached after the window hides.
        CommonUI.Instance.MenuBar.AttachTo(m_MenuBarAttachPoint, false);
        CommonUI.Instance.MiniChatControl.AttachTo(m_ChatAttachPoint, false);
        CommonUI.Instance.HalfChatControl.AttachTo(UICanvas.transform);
        CommonUI.Instance.EmotionPopupControl.AttachTo(UICanvas.transform);
        CommonUI.Instance.CommonRecord.AttachTo(UICanvas.transform);
        CommonUI.Instance.ItemDetailView.AttachTo(UICanvas.transform);
        CommonUI.Instance.OperatePanel.RegisterAttach(UICanvas.transform);

        // uiData must be the map response. For any other type the as-cast yields null, and InitUI
        // would then fail on its first field access.
        InitUI(uiData as GuildBossPlayerOpenBossMapUiRsp);
    }

    protected override void ReadyToShow(object uiData)
    {
        CommonUI.Instance.MenuBar.ShowUI(null);
        CommonUI.Instance.MiniChatControl.ShowUI(null);

        // The report list is requested only during Start or Idle, only when GuildBossLogic says no
        // request has been made yet, and only with a main player present. The net wait lasts until
        // the report list reply arrives.
        if (GuildBossLogic.Instance.State == GuildBossPhase.Start || GuildBossLogic.Instance.State == GuildBossPhase.Idle)
        {
            if (!GuildBossLogic.Instance.HasReqReports)
            {
                if (GamePlayer.MainPlayer != null)
                {
                    CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_REPORT_LIST_RSP);
                    GuildBossReportListReq req = new GuildBossReportListReq();
                    req.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
                    ClientNet.SendMessage(req);
                }
            }
        }
    }
    
    //弹窗界面隐藏
    protected override void AlreadyHide()
    {
        //公用菜单栏
        CommonUI.Instance.PersonalBoard.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.MenuBar.Free();
        CommonUI.Instance.MiniChatControl.Free();
        CommonUI.Instance.HalfChatControl.Free();
        CommonUI.Instance.EmotionPopupControl.Free();
        CommonUI.Instance.CommonRecord.Free();
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.OperatePanel.UnRegisterAttach(UICanvas.transform);
        
        // An open fight view is closed along with the map.
        if (m_GBossFightView != null && m_GBossFightView.gameObject.activeSelf)
        {
            m_GBossFightView.HideView();
        }
    }

    protected override void OnDoEnable()
    {
        // The poll starts only if the phase is Start at enable time. Its first call comes after 10
        // seconds, so the starting fractions come from the map response.
        if (GuildBossLogic.Instance.State == GuildBossPhase.Start)
        {
            InvokeRepeating("ReqLeftBloods", 10, 10);
        }

        // Each listener added here has a matching removal in OnDoDisable, so a disabled window
        // receives no replies.
        EventManager.AddL2UEventListener<GuildBossPlayerOpenBossStageUiRsp>(L2UGameEvent.L2U_GuildBoss_PlayerOpenBossStageUiRsp, OnHandleGuildBossPlayerOpenBossStageUiRsp);
        EventManager.AddL2UEventListener(L2UGameEvent.L2U_GuildBoss_PlayerBuyFightTimesRsp, OnHandleGuildBossPlayerBuyFightTimesRsp);
        EventManager.AddL2UEventListener<GuildBossPlayerBossBloodRsp>(L2UGameEvent.L2U_GuildBoss_PlayerOpenMapBloodRsp, OnHandleGuildBossPlayerBossBloodRsp);
        EventManager.AddL2UEventListener(L2UGameEvent.L2U_DanceGroup_PlayerKickMemberNtf, HandleKickDGMemberNtf);
        EventManager.AddL2UEventListener<GuildBossPlayerOpenRewardUiRsp>(L2UGameEvent.L2U_GuildBoss_PlayerOpenRewardUiRsp, OnHandlePlayerOpenRewardUIRsp);
    }

    protected override void OnDoDisable()
    {
        // This cancels the repeating poll whenever it is running, whatever the current phase.
        if (IsInvoking("ReqLeftBloods"))
        {
            CancelInvoke("ReqLeftBloods");
        }

        EventManager.RemoveL2UEventListener<GuildBossPlayerOpenBossStageUiRsp>(L2UGameEvent.L2U_GuildBoss_PlayerOpenBossStageUiRsp, OnHandleGuildBossPlayerOpenBossStageUiRsp);
        EventManager.RemoveL2UEventListener(L2UGameEvent.L2U_GuildBoss_PlayerBuyFightTimesRsp, OnHandleGuildBossPlayerBuyFightTimesRsp);
        EventManager.RemoveL2UEventListener<GuildBossPlayerBossBloodRsp>(L2UGameEvent.L2U_GuildBoss_PlayerOpenMapBloodRsp, OnHandleGuildBossPlayerBossBloodRsp);
        EventManager.RemoveL2UEventListener(L2UGameEvent.L2U_DanceGroup_PlayerKickMemberNtf, HandleKickDGMemberNtf);
        EventManager.RemoveL2UEventListener<GuildBossPlayerOpenRewardUiRsp>(L2UGameEvent.L2U_GuildBoss_PlayerOpenRewardUiRsp, OnHandlePlayerOpenRewardUIRsp);
    }

    /// <summary>
    /// Sends only the role id; the reply arrives as the L2U_GuildBoss_PlayerOpenMapBloodRsp event
    /// handled below.
    /// </summary>
    private void ReqLeftBloods()
    {
        GuildBossPlayerBossBloodReq req = new GuildBossPlayerBossBloodReq();
        req.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        ClientNet.SendMessage(req);
    }

    private void HandleKickDGMemberNtf()
    {
        // Being kicked from the dance group closes the map by returning to the world.
        OnClickCloseBtn();
    }

    private void OnHandlePlayerOpenRewardUIRsp(GuildBossPlayerOpenRewardUiRsp rsp)
    {
        GuildBossMapExchangeView.ShowView(rsp);
    }

    private void OnHandleGuildBossPlayerBossBloodRsp(GuildBossPlayerBossBloodRsp rsp)
    {
        // The dictionary is replaced before the loop, so GetFightingStageId, called for each
        // marker, sees the new fractions.
        m_LeftBloodPers = rsp.LeftBloodPerList;

        foreach (KeyValuePair<int, float> pair in rsp.LeftBloodPerList)
        {
            // Only stages that already have a marker are refreshed; ids not built in InitUI are
            // ignored.
            if (m_GBossMapStageItems.ContainsKey(pair.Key))
            {
                m_GBossMapStageItems[pair.Key].ShowView(pair.Key, rsp.LeftBloodPerList[pair.Key], GetFightingStageId());
            }
        }
    
        if (m_GBossFightView != null && m_GBossFightView.gameObject.activeSelf)
        {
            m_GBossFightView.RefreshBlood();           
        }

        if (m_GBossReportView != null && m_GBossReportView.gameObject.activeSelf)
        {
            m_GBossReportView.RefreshBossInfo();
        }
    }

    //请求Boss战斗界面数据
    private void OnHandleGuildBossPlayerOpenBossStageUiRsp(GuildBossPlayerOpenBossStageUiRsp rsp)
    {
        // The fight view is created on the first stage reply and reused after that.
        this.GBossFightView.ShowView(rsp);
    }

    //请求购买挑战次数
    private void OnHandleGuildBossPlayerBuyFightTimesRsp()
    {
        RefreshLeftTimes();
    }

    private void RefreshLeftTimes()
    {
        // Free, bought and VIP times minus used times, floored at 0. For example, 3 + 1 + 2 - 4 =
        // 2, while 3 + 1 + 2 - 7 = -1 is shown as 0.
        int left = Mathf.Max(0, GuildBossLogic.Instance.FeeFightTimes + GuildBossLogic.Instance.AlreayBuyFightTimes +
            GuildBossLogic.Instance.VipFairyTimes - GuildBossLogic.Instance.AlreayUseFightTimes);
        m_LeftTimes.text = SystemTips.GetTipsContent("GuildBoss_ChallengeRemainingCount", left.ToString());
    }
    
    private void InitUI(GuildBossPlayerOpenBossMapUiRsp rsp)
    {
        // Stored before the markers are built, because each marker's fighting-stage argument is
        // read from this map.
        m_LeftBloodPers = rsp.LeftBloodPerList;

        RefreshLeftTimes();

        int index = 0;
        foreach (KeyValuePair<int, float> pair in rsp.LeftBloodPerList)
        {
            // Markers fill m_Positions in enumeration order; stages beyond the last slot log an
            // error and are dropped.
            if (index < m_Positions.Length)
            {
                GameObject obj = GameObject.Instantiate(m_GBossMapStageItemPreb.gameObject);
                obj.transform.SetParent(m_Positions[index]);

                RectTransform rect = obj.GetComponent<RectTransform>();
                if (rect != null)
                {
                    GlobalFunc.InitialRectTransform(rect);
                }

                GBossMapStageItem item = obj.GetComponent<GBossMapStageItem>();
                item.ShowView(pair.Key, pair.Value, GetFightingStageId());

                // Keyed by stage id so that later blood replies can find the marker.
                m_GBossMapStageItems.Add(pair.Key, item);
            }
            else
            {
                GlobalFunc.LogError("Positions.length is less than stages.length");
                break;
            }
            index++;
        }
    }

    public void OnClickAddBtn()
    {
        // Purchases are capped at MaxBuyFightTimes, and the confirmation below prices the next
        // purchase, AlreayBuyFightTimes + 1.
        if (GuildBossLogic.Instance.AlreayBuyFightTimes >= GuildBossLogic.Instance.MaxBuyFightTimes)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("GuildBossMaxBuyFightTimes"));
            return;
        }

        GuildBossBuyFightTimesConf conf = GuildBossLogic.Instance.GetBossBuyFightTimesConf(GuildBossLogic.Instance.AlreayBuyFightTimes + 1);
        // If either the purchase config or the resource data is missing, the click does nothing.
        if (conf != null)
        {
            SpecialItemResStaticData resData = StaticDataVisitor.Instance.GetDataById<SpecialItemResStaticData>(conf.CostMoneyType);
            if (resData != null)
            {

                // The first argument joins the cost number with the resource entry's Res text. The
                // second is the number of purchases still allowed, so a max of 5 with 2 bought
                // shows 3.
                string content = SystemTips.GetTipsContent("GuildBoss_CheckBuyTimes", (conf.CoustMoneyNum + resData.Res), (GuildBossLogic.Instance.MaxBuyFightTimes - GuildBossLogic.Instance.AlreayBuyFightTimes).ToString());
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(content, string.Empty), AddFightTimesYes);
            }
        }
    }

    private void AddFightTimesYes()
    {
        // Re-reads the config for the next purchase at confirm time, and checks the balance before
        // sending.
        GuildBossBuyFightTimesConf conf = GuildBossLogic.Instance.GetBossBuyFightTimesConf(GuildBossLogic.Instance.AlreayBuyFightTimes + 1);
        if (conf != null)
        {
            if (ItemBagLogic.Instance.GetResCount(conf.CostMoneyType) < conf.CoustMoneyNum)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("NotEnoughCurrency"));
                return;
            }
            // The wait lasts until the buy reply arrives; that reply's event then calls
            // RefreshLeftTimes.
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_PLAYER_BUY_FIGHT_TIMES_RSP);

            GuildBossPlayerBuyFightTimesReq req = new GuildBossPlayerBuyFightTimesReq();
            req.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
            ClientNet.SendMessage(req);
        }
    }

    public void ShowSystemIntro(string str)
    {
        SystemIntro.ShowView(str);
    }

    public void OnClickCloseBtn()
    {
        // Runs on GameMain's coroutine runner instead of this window, so the return trip is not
        // tied to this window's lifetime.
        GameMain.maingame.StartCoroutine(GuildBossLogic.Instance.BackToWorld(EWndID.UI_World));
    }

    public void OnClickTipsBtn()
    {
        ShowSystemIntro(SystemTips.GetIntroContent("GuildBoss_Map"));
    }

    public void OnClickExchangeBtn()
    {
        // The exchange view opens only when the reward reply event arrives.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_PLAYER_OPEN_REWARD_UI_RSP);

        GuildBossPlayerOpenRewardUiReq req = new GuildBossPlayerOpenRewardUiReq();
        req.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        ClientNet.SendMessage(req);
    }

    public void OnClickReportBtn()
    {
        GBossReportView.ShowView();
    }

    public string GetLeftTime(DateTime endTime)
    {
        DateTime now = ServerTime.Instance.CurServerTime;
        TimeSpan ts = endTime - now;
        double totalSecond = ts.TotalSeconds;
        int hour = 0;
        int minute = 0;
        int second = 0;

        // An end time at or before now gives 00:00:00. Otherwise the seconds are split into h:m:s,
        // so 3725 gives 01:02:05, and hours above 99 print in full.
        if (totalSecond > 0)
        {
            hour = (int)totalSecond / 3600;
            minute = ((int)totalSecond - hour * 3600) / 60;
            second = (int)totalSecond - hour * 3600 - minute * 60;
        }

        return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
    }
}
