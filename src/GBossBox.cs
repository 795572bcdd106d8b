/*
 * Hosts the guild boss screen and switches between its sub-views (no boss chosen, boss chosen,
 * prepare) and a system intro panel. ShowView first hides any sub-view already created, then asks
 * the server for the screen that matches GuildBossLogic's current phase. The replies come back as
 * L2U events, and the handlers pass them to the right sub-view. Those listeners exist only while
 * this object is active. Each sub-view is created from its prefab on first access, parented here
 * and registered back to this box, and later calls reuse that instance.
 */
using System;
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using StaticData;

public class GBossBox : MonoBehaviour
{
    [SerializeField]
    GameObject m_UnSelectPreb = null;
    [SerializeField]
    GameObject m_SelectedPreb = null;
    [SerializeField]
    GameObject m_PreparePreb = null;
    [SerializeField]
    GameObject m_SystemInfoPreb = null;

    GBossUnSelectView m_UnSelectView = null;
    GBossSelectView m_SelectView = null;
    GBossPrepareView m_PrepareView = null;
    SystemIntro m_SystemIntro = null;
    /// <summary>
    /// Lazy accessor: on first use it instantiates the prefab under this transform, resets its
    /// rect, and calls RegisterParent so the view can reach this box. The SelectView and
    /// PrepareView accessors below follow the same pattern.
    /// </summary>
    GBossUnSelectView UnSelectView
    {
        get
        {
            if(m_UnSelectView == null)
            {
                var unSelectView = Instantiate(m_UnSelectPreb);
                unSelectView.transform.SetParent(transform);
                RectTransform rect = unSelectView.GetComponent<RectTransform>();
                if (rect != null)
                {
                    rect.offsetMin = new Vector2(0, 0);
                    rect.offsetMax = new Vector2(1, 1);
                    GlobalFunc.InitialRectTransform(rect);
                }
                m_UnSelectView = unSelectView.GetComponent<GBossUnSelectView>();
                m_UnSelectView.RegisterParent(this);
            }
            return m_UnSelectView;
        }
    }

    GBossSelectView SelectView
    {
        get
        {
            if(m_SelectView == null)
            {
                var selectedView = Instantiate(m_SelectedPreb);
                selectedView.transform.SetParent(transform);
                RectTransform rect = selectedView.GetComponent<RectTransform>();
                if (rect != null)
                {
                    rect.offsetMin = new Vector2(0, 0);
                    rect.offsetMax = new Vector2(1, 1);
                    GlobalFunc.InitialRectTransform(rect);
                }
                m_SelectView = selectedView.GetComponent<GBossSelectView>();
                m_SelectView.RegisterParent(this);
            }

            return m_SelectView;
        }
    }

    GBossPrepareView PrepareView
    {
        get
        {
            if(m_PrepareView == null)
            {
                var prepareView = Instantiate(m_PreparePreb);
                prepareView.transform.SetParent(transform);
                RectTransform rect = prepareView.GetComponent<RectTransform>();
                if (rect != null)
                {
                    rect.offsetMin = new Vector2(0, 0);
                    rect.offsetMax = new Vector2(1, 1);
                    GlobalFunc.InitialRectTransform(rect);
                }
                m_PrepareView = prepareView.GetComponent<GBossPrepareView>();
                m_PrepareView.RegisterParent(this);
            }

            return m_PrepareView;
        }
    }

    /// <summary>
    /// Unlike the other accessors, this one zeroes position, anchored position and size delta
    /// directly and registers no parent.
    /// </summary>
    SystemIntro SystemIntro
    {
        get
        {
            if(m_SystemIntro == null)
            {
                GameObject obj = Instantiate(m_SystemInfoPreb);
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

    /// <summary>
    /// Hiding only the views that already exist avoids creating prefabs just to hide them.
    /// Whichever view fits the phase is shown later, when the server reply arrives.
    /// </summary>
    public void ShowView()
    {
        if (m_UnSelectView != null)
        {
            m_UnSelectView.HideView(false);
        }
        if (m_SelectView != null)
        {
            m_SelectView.HideView(false);
        }
        if (m_PrepareView != null)
        {
            m_PrepareView.HideView(false);
        }
        if (m_SystemIntro != null)
        {
            m_SystemIntro.HideView();
        }

        // A player outside a guild gets a tip whose OK button opens the guild lobby, and no
        // request is sent.
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup() == false)
        {
            TipsBoxContent cnt = new TipsBoxContent(SystemTips.GetTipsContent("GuildBattle_NoGuildTip"));
            CommonUI.Instance.TipsBox.ShowOKTipsBox(cnt, () =>
            {
                UIManager.ShowUISync(EWndID.UI_GuildLobby, null, EWndID.UI_World);
            });

            return;
        }
        switch (GuildBossLogic.Instance.State)
        {
            case GuildBossPhase.SelectBoss://出现boss选择界面
                {
                    // The object is activated before sending so that OnEnable has registered the
                    // reply listeners by the time the response event is raised.
                    gameObject.SetActive(true);
                    GuildBossSelectBossOpenUiReq msg = new GuildBossSelectBossOpenUiReq();
                    msg.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
                    ClientNet.SendMessage(msg);
                    CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_SELECT_BOSS_OPEN_UI_RSP);
                }
                break;
            case GuildBossPhase.Scount:
            case GuildBossPhase.Start:
            case GuildBossPhase.Idle:
                {
                    gameObject.SetActive(true);
                    GuildBossPrepareOpenUiReq msg = new GuildBossPrepareOpenUiReq();
                    msg.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
                    ClientNet.SendMessage(msg);
                    CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_PREPARE_OPEN_UI_RSP);
                }
                break;
            // In any other phase the box is deactivated, which also removes its event listeners
            // through OnDisable.
            default:
                gameObject.SetActive(false);
                break;
        }
        // Moves the box to the end of its parent's children so it draws above its siblings.
        transform.SetAsLastSibling();
    }

    public void HideView()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// These subscriptions are paired one-to-one with the removals in OnDisable. Any new event must
    /// be added to both places.
    /// </summary>
    void OnEnable()
    {
        EventManager.AddL2UEventListener<GuildBossPhaseNtf>("L2U_GuildBoss_PhaseNtf", OnHandleGuildBossPhaseNtf);
        EventManager.AddL2UEventListener<BossInfo>("L2U_GuildBoss_SelectBossRsp", OnHandleGuildBossSelectBossRsp);
        EventManager.AddL2UEventListener<GuildBossSelectBossOpenUiRsp>("L2U_GuildBoss_SelectBossOpenUiRsp", OnHandleSelectBossOpenUiRsp);
        EventManager.AddL2UEventListener<GuildBossPrepareOpenUiRsp>("L2U_GuildBoss_PrepareOpenUiRsp", OnHandleGuildBossPrepareOpenUiRsp);
        EventManager.AddL2UEventListener<ScoutInfo>("L2U_GuildBoss_PlayerScountRsp", OnHandleGuildBossPlayerScountRsp);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<GuildBossPhaseNtf>("L2U_GuildBoss_PhaseNtf", OnHandleGuildBossPhaseNtf);
        EventManager.RemoveL2UEventListener<BossInfo>("L2U_GuildBoss_SelectBossRsp", OnHandleGuildBossSelectBossRsp);
        EventManager.RemoveL2UEventListener<GuildBossSelectBossOpenUiRsp>("L2U_GuildBoss_SelectBossOpenUiRsp", OnHandleSelectBossOpenUiRsp);
        EventManager.RemoveL2UEventListener<GuildBossPrepareOpenUiRsp>("L2U_GuildBoss_PrepareOpenUiRsp", OnHandleGuildBossPrepareOpenUiRsp);
        EventManager.RemoveL2UEventListener<ScoutInfo>("L2U_GuildBoss_PlayerScountRsp", OnHandleGuildBossPlayerScountRsp);
    }

    void OnHandleGuildBossPlayerScountRsp(ScoutInfo scoutInfo)
    {
        PrepareView.RefreshScoutInfo(scoutInfo, true);
    }

    void OnHandleGuildBossPrepareOpenUiRsp(GuildBossPrepareOpenUiRsp rsp)
    {
        PrepareView.ShowView(rsp);
    }

    /// <summary>
    /// After a boss is chosen, the unselected view is hidden and the selected view shows that boss.
    /// This creates either view if it does not exist yet.
    /// </summary>
    private void OnHandleGuildBossSelectBossRsp(BossInfo bossInfo)
    {
        UnSelectView.HideView(false);
        SelectView.ShowView(bossInfo);
    }

    /// <summary>
    /// A phase change reruns the whole ShowView flow, which may send a different open request or
    /// hide the box.
    /// </summary>
    void OnHandleGuildBossPhaseNtf(GuildBossPhaseNtf ntf)
    {
        ShowView();
    }

    /// <summary>
    /// The reply's IsSelect flag decides whether the player still has to pick a boss or sees the
    /// chosen one.
    /// </summary>
    void OnHandleSelectBossOpenUiRsp(GuildBossSelectBossOpenUiRsp rsp)
    {
        if (!rsp.IsSelect)
        {
            UnSelectView.ShowView();
        }else
        {
            SelectView.ShowView(rsp);
        }
    }

    /// <summary>
    /// Formats the time left until endTime as hh:mm:ss using server time. For example, 3725 seconds
    /// gives 01:02:05, and a past end time gives 00:00:00. The hour field has a minimum width of
    /// two digits, so it can grow beyond two.
    /// </summary>
    public string GetLeftTime(DateTime endTime)
    {
        TimeSpan span = endTime - ServerTime.Instance.CurServerTime;
        double seconds = span.TotalSeconds;
        int hour = 0;
        int minutes = 0;
        int second = 0;
        if (seconds > 0)
        {
            hour = ((int)seconds) / 3600;
            minutes = (((int)seconds) - hour * 3600) / 60;
            second = ((int)seconds) - hour * 3600 - minutes * 60;
        }
        return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minutes, second);
    }
    /// <summary>
    /// Shared helper for sub-views: confirming the box opens the recharge window.
    /// </summary>
    public void NotEnoughCurrencyM()
    {
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCurrencyM")), () =>
        {
            UIManager.ShowUISync(EWndID.UI_Recharge);
        });
    }

    public void ShowSystemIntro(string str)
    {
        SystemIntro.ShowView(str);
    }
}
