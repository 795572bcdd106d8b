/*
 * Drives the Star Dance activity window: on show it attaches the shared item detail view and
 * refreshes the main StarDanceView, and while enabled it listens for activity events. The rank and
 * exchange buttons send requests and start a network wait keyed by the response protocol id, and
 * the matching events then open the rank or exchange panel. Those panels and the system intro are
 * created from prefabs as children of this window the first time their property is read, then kept
 * in fields for reuse. Notifications about activity state or guild membership refresh the main
 * view or just its guild button.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarDanceControl : UIWindow
{
    [SerializeField]
    private GameObject m_RankPreb;
    [SerializeField]
    private GameObject m_ExgViewPreb;
    [SerializeField]
    private StarDanceView m_StarDanceView;
    [SerializeField]
    private GameObject m_SystemDescriptionPre;

    private SystemIntro m_SystemIntro;
    private StarDanceRankView m_RankView;
    private StarDanceExgView m_ExgView;

    /// <summary>
    /// Creates the intro panel on first access and reuses it afterwards; a zero anchored position
    /// and zero sizeDelta leave its rect exactly covering its anchor area inside this window.
    /// </summary>
    private SystemIntro SystemIntro
    {
        get
        {
            if (m_SystemIntro == null)
            {
                GameObject go = GameObject.Instantiate(m_SystemDescriptionPre);
                go.transform.SetParent(transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                RectTransform rtf = go.GetComponent<RectTransform>();
                rtf.anchoredPosition3D = Vector3.zero;
                rtf.sizeDelta = Vector2.zero;

                m_SystemIntro = go.GetComponent<SystemIntro>();
            }

            return m_SystemIntro;
        }
    }

    /// <summary>
    /// Built the same way as SystemIntro, from the rank prefab; only OnHandleGetRankRsp reads this
    /// property, so the panel first appears when a rank response arrives.
    /// </summary>
    private StarDanceRankView RankView
    {
        get
        {
            if (m_RankView == null)
            {
                GameObject go = GameObject.Instantiate(m_RankPreb);
                go.transform.SetParent(transform);
                go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                go.GetComponent<RectTransform>().sizeDelta = Vector3.zero;
                go.transform.localScale = Vector3.one;

                m_RankView = go.GetComponent<StarDanceRankView>();
            }

            return m_RankView;
        }
    }

    /// <summary>
    /// Created from the exchange prefab on the first read, which happens when the open-exchange
    /// response is handled.
    /// </summary>
    public StarDanceExgView ExgView
    {
        get
        {
            if (m_ExgView == null)
            {
                GameObject go = GameObject.Instantiate(m_ExgViewPreb);
                go.transform.SetParent(transform);
                go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                go.GetComponent<RectTransform>().sizeDelta = Vector3.zero;
                go.transform.localScale = Vector3.one;

                m_ExgView = go.GetComponent<StarDanceExgView>();
            }

            return m_ExgView;
        }
    }

    /// <summary>
    /// The shared item detail view is parented under this window before the main view is refreshed.
    /// </summary>
    protected override void PrepareToShow(object uiData)
    {
        CommonUI.Instance.ItemDetailView.AttachTo(transform, false);
        RefreshView();
    }

    /// <summary>
    /// Reading SystemIntro here instantiates the intro panel if it was never opened, so after the
    /// first hide it exists even when the info button was never pressed; the detail view is freed
    /// to match the attach in PrepareToShow.
    /// </summary>
    protected override void AlreadyHide()
    {
        SystemIntro.HideView();
        CommonUI.Instance.ItemDetailView.Free();
    }

    /// <summary>
    /// Listeners live only while the window is enabled, and each one added here is removed in
    /// OnDoDisable; the activity notification and the activity-list state notification both route
    /// to the same refresh handler.
    /// </summary>
    protected override void OnDoEnable()
    {
        EventManager.AddL2UEventListener<List<Protocols.StarLightRankingInfo>, bool>("L2U_PlayerActivityStarDanceListRsp", this.OnHandleGetRankRsp);
        EventManager.AddL2UEventListener("L2U_PlayerActivityStarDanceNtf", this.OnHandleGetStarDanceNtf);
        EventManager.AddL2UEventListener("L2U_Activity_PlayerActivityListStateNtf", this.OnHandleGetStarDanceNtf);
        EventManager.AddL2UEventListener<Protocols.PlayerActivityStarDanceOpenExchangeUIRsp>("L2U_PlayerActivityStarDanceOpenExgUIRsp", this.OnHandleOpenExgUiRsp);
        EventManager.AddL2UEventListener<Protocols.PlayerActivityStarDanceListClaimRewardRsp>("L2U_PlayerActivityStarDanceClaimRewardRsp", this.OnHandleClaimRewardRsp);
        EventManager.AddL2UEventListener("L2U_DanceGroup_HasGroupNtf", this.OnHandleHasGroupNtf);
    }

    protected override void OnDoDisable()
    {
        EventManager.RemoveL2UEventListener<List<Protocols.StarLightRankingInfo>, bool>("L2U_PlayerActivityStarDanceListRsp", this.OnHandleGetRankRsp);
        EventManager.RemoveL2UEventListener("L2U_PlayerActivityStarDanceNtf", this.OnHandleGetStarDanceNtf);
        EventManager.RemoveL2UEventListener<Protocols.PlayerActivityStarDanceOpenExchangeUIRsp>("L2U_PlayerActivityStarDanceOpenExgUIRsp", this.OnHandleOpenExgUiRsp);
        EventManager.RemoveL2UEventListener<Protocols.PlayerActivityStarDanceListClaimRewardRsp>("L2U_PlayerActivityStarDanceClaimRewardRsp", this.OnHandleClaimRewardRsp);
        EventManager.RemoveL2UEventListener("L2U_DanceGroup_HasGroupNtf", this.OnHandleHasGroupNtf);
        EventManager.RemoveL2UEventListener("L2U_Activity_PlayerActivityListStateNtf", this.OnHandleGetStarDanceNtf);
    }

    /// <summary>
    /// Both navigation buttons call ShowUISync with UI_StarDance as the last argument; close
    /// targets whatever window GlobalFunc reports for the current scene.
    /// </summary>
    public void OnCloseBtnClick()
    {
        UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_StarDance);
    }

    public void OnJoinGuildBtnClick()
    {
        UIManager.ShowUISync(EWndID.UI_GuildLobby, null, EWndID.UI_StarDance);
    }

    /// <summary>
    /// The activity id is looked up by type on every click; the wait is keyed to the list response
    /// protocol id, and the data comes back through the L2U_PlayerActivityStarDanceListRsp event.
    /// </summary>
    public void OnRankBtnClick()
    {
        Protocols.PlayerActivityStarDanceListReq req = new Protocols.PlayerActivityStarDanceListReq();
        req.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(StaticData.ACTIVITY_TYPE.StarDance);
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_PLAYER_ACTIVITY_StarDance_List_Rsp);
    }

    /// <summary>
    /// Same pattern as OnRankBtnClick for the exchange UI; the response reaches
    /// OnHandleOpenExgUiRsp.
    /// </summary>
    public void OnExchangeBtnClick()
    {
        Protocols.PlayerActivityStarDanceOpenExchangeUIReq req = new Protocols.PlayerActivityStarDanceOpenExchangeUIReq();
        req.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(StaticData.ACTIVITY_TYPE.StarDance);
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_PLAYER_ACTIVITY_StarDance_OpenExchangeUI_Rsp);
    }

    public void OnInfoBtnClick()
    {
        ShowSyetemView(SystemTips.GetIntroContent("Activity_StarDance"));
    }

    private void ShowSyetemView(string content)
    {
        SystemIntro.ShowView(content);
    }

    private void RefreshView()
    {
        m_StarDanceView.RefreshView();
    }

    /// <summary>
    /// ShowSyetemView is passed as a callback so the rank panel can open the shared intro panel
    /// with its own text.
    /// </summary>
    private void OnHandleGetRankRsp(List<Protocols.StarLightRankingInfo> rankList, bool hasReward)
    {
        RankView.ShowView(rankList, hasReward, ShowSyetemView);
    }

    private void OnHandleGetStarDanceNtf()
    {
        RefreshView();
    }

    /// <summary>
    /// The item list, star light list and close time feed StarDanceExgView.ShowView, which rejects
    /// the data when the two lists differ in length.
    /// </summary>
    private void OnHandleOpenExgUiRsp(Protocols.PlayerActivityStarDanceOpenExchangeUIRsp rsp)
    {
        ExgView.ShowView(rsp.itemList, rsp.starLightList, rsp.starLightEmptyTime);
    }

    /// <summary>
    /// Only arg 1 opens the reward view; any other value is ignored. It reads the m_RankView field,
    /// not the RankView property, so this handler never creates the rank panel.
    /// </summary>
    private void OnHandleClaimRewardRsp(Protocols.PlayerActivityStarDanceListClaimRewardRsp rsp)
    {
        if (rsp.arg == 1)
        {
            m_RankView.ShowRewardView(rsp.rank, rsp.danceGroupName, rsp.rewards);
        }
    }

    /// <summary>
    /// Guild membership changes touch only the guild button, not the whole main view.
    /// </summary>
    private void OnHandleHasGroupNtf()
    {
        m_StarDanceView.RefreshGuildBtnStatus();
    }
}
