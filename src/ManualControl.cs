/*
 * Runs the manual window, which has four tabs: main, quest chain, exchange and agent task. Each
 * tab is backed by a child view, and tip images flag rewards waiting on the tabs. Changing tab
 * sets m_ManualTabs, syncs the toggles and labels through ChangeToggleState, and then calls
 * ShowView. ShowView hides the other views and sends the request for the chosen tab. The response
 * handler registered in OnDoEnable then fills the view. Most handlers also pass a ManualTipsInfo
 * to SetTipsStatus, and many read or write shared state on ManualLogic.Instance, such as level,
 * experience, exchange state and the cached reward info.
 */
using System;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class ManualControl : UIWindow
{
    /// <summary>
    /// Main view for an activated manual; it is redrawn from ManualLogic level and experience when
    /// a friend or rank list response arrives.
    /// </summary>
    [SerializeField]
    private ManualMainView m_MainView;
    /// <summary>
    /// Shown in place of m_MainView when ManualLogic's manual level is 0.
    /// </summary>
    [SerializeField]
    private InactiveMainView m_InactiveMainView;
    [SerializeField]
    private QuestLineView m_QuestChainView;
    [SerializeField]
    private AgentTaskView m_AgentTaskView;
    [SerializeField]
    private ManualExchangeView m_ManualExchangeView;

    /// <summary>
    /// Tip images: index 0 is the level reward, 1 is quest chain rewards and 2 is the exchange
    /// quest change. SetTipsStatus indexes all three, so at least three entries are needed.
    /// </summary>
    [SerializeField]
    private GameObject[] m_TipsImg;

    //Toggle
    [SerializeField]
    private Toggle[] m_Toggles;
    [SerializeField]
    private Toggle m_MainToggle;
    /// <summary>
    /// Tab labels in the same order as m_Toggles; only the current tab's label gets a non-white
    /// color.
    /// </summary>
    [SerializeField]
    private Text[] m_ToggleTxt;

    [SerializeField]
    private HonorTipsBox m_HonorTipBox;
    
    /// <summary>
    /// Current tab. While it holds the enum's default value, ShowView only refreshes the tips and
    /// sends nothing.
    /// </summary>
    private EManualTabs m_ManualTabs;
    /// <summary>
    /// Taken from is_honour in the server responses and passed to m_MainView.InitView.
    /// </summary>
    private bool m_IsHonor = false;
    
    /// <summary>
    /// Undoes the attachments made in ReadyToShow, using the same transform.
    /// </summary>
    protected override void AlreadyHide()
    {
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.PersonalBoard.UnRegisterAttach(transform);
        CommonUI.Instance.OperatePanel.UnRegisterAttach(transform);
        CommonUI.Instance.WishView.UnRegisterAttach(transform);
    }

    /// <summary>
    /// Each handler attached here has a matching detach in OnDoDisable. Adding a message here needs
    /// a detach there too, or the handler stays registered after the window is disabled.
    /// </summary>
    protected override void OnDoEnable()
    {
        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_GET_MANUAL_LEVEL_REWARD_RSP, OnHandleManualLevelRewardRsp);
        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_MANUAL_OPEN_MAIN_UI_RSP, OnHandleManualOpenUIRsp);
        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_OPEN_MANUAL_EXCHANGE_UI_RSP, OnHandleOpenManualExchangeUIRsp);
        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_ACTIVATED_MANUAL_BY_MONEY_RSP, OnHandleActivatedManualByMoneyRsp);
        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_ADD_MANUAL_EXP_BY_MONEY_RSP, OnHandleAddExpByMoneyRsp);
        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_BUY_MANUAL_POINTS_RSP, OnHandleManualPointsRsp);
        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_MANUAL_EXCHANGE_RSP, OnHandleExchangeRsp);
        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_FRIEND_GET_MANUAL_FRIEND_RSP, OnHandleGetManualFriendRsp);

        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_EXCHANGE_QUEST_REWARD_RSP, OnHandleExchangeQuestRewardRsp);
        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_OPEN_POINTS_REWARD_UI_RSP, OnHandleOpenPointsRewardUIRsp);
        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_GET_POINTS_REWARD_RSP, OnHandleGetPointsRewardRsp);
        
        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_OPEN_QUEST_CHAIN_MAIN_UI_RSP, OnHandleOpenQuestChainMainUIRsp);
        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_OPEN_QUEST_CHAIN_BRANCH_UI_RSP, OnHandleOpenBranchUIRsp);
        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_OPEN_AGENT_TASK_UI_RSP, OnHandleOpenAgentTaskUIRsp);

        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_PUBLISH_TASK_CHANGE_NTF, OnHandlePublishTaskChangeNtf);
        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_MANUL_TIPS_CHANGE_INFO_NTF, OnHandleManualTipsChangeInfoNtf);

        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_GET_MANUAL_RANK_RSP, OnHanleGetManualRankRsp);

        // Both reward responses go to one handler. It casts to GetQuestLevelRewardRsp, so a body
        // of any other type fails the cast and is ignored.
        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_GET_QUEST_CHAIN_STAR_REWARD_RSP, OnHandleGetQuestChainStarRewardRsp);
        AttachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_GET_QUEST_LEVEL_REWARD_RSP, OnHandleGetQuestChainStarRewardRsp);

        // A U2U_OnClickManualReward event from elsewhere selects the quest tab toggle; it is
        // removed in OnDoDisable.
        EventManager.AddU2UEventListener("U2U_OnClickManualReward", OnClickQuestChain);
    }

    protected override void OnDoDisable()
    {
        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_GET_MANUAL_LEVEL_REWARD_RSP);
        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_MANUAL_OPEN_MAIN_UI_RSP);
        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_OPEN_MANUAL_EXCHANGE_UI_RSP);
        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_ACTIVATED_MANUAL_BY_MONEY_RSP);
        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_ADD_MANUAL_EXP_BY_MONEY_RSP);
        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_BUY_MANUAL_POINTS_RSP);
        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_MANUAL_EXCHANGE_RSP);
        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_FRIEND_GET_MANUAL_FRIEND_RSP);

        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_EXCHANGE_QUEST_REWARD_RSP);
        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_OPEN_POINTS_REWARD_UI_RSP);
        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_GET_POINTS_REWARD_RSP);

        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_OPEN_QUEST_CHAIN_MAIN_UI_RSP);
        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_OPEN_QUEST_CHAIN_BRANCH_UI_RSP);
        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_OPEN_AGENT_TASK_UI_RSP);

        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_PUBLISH_TASK_CHANGE_NTF);
        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_MANUL_TIPS_CHANGE_INFO_NTF);

        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_GET_MANUAL_RANK_RSP);

        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_GET_QUEST_CHAIN_STAR_REWARD_RSP);
        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_GET_QUEST_LEVEL_REWARD_RSP);

        EventManager.RemoveU2UEventListener("U2U_OnClickManualReward", OnClickQuestChain);
    }

    /// <summary>
    /// The `as` cast yields null for a body of another type, and then nothing changes.
    /// </summary>
    private void OnHandleGetQuestChainStarRewardRsp(Protocol netmsg)
    {
        var rsp = netmsg.GetBody() as GetQuestLevelRewardRsp;
        if (rsp != null)
        {
            SetTipsStatus(rsp.tipsInfo);
        }
    }

    /// <summary>
    /// Hides the quest chain view when the window is destroyed.
    /// </summary>
    protected override void OnDoDestroy()
    {
        m_QuestChainView.HideView();
    }

    /// <summary>
    /// Always refreshes the tip images. Unless isActivityIconClose is set, it also reruns ShowView
    /// for the current tab, which resends that tab's request.
    /// </summary>
    private void OnHandleManualTipsChangeInfoNtf(Protocol netmsg)
    {
        var ntf = netmsg.GetBody() as ManualTipsInfoNtf;
        if (ntf != null)
        {
            SetTipsStatus(ntf.info);
            if (!ntf.isActivityIconClose)
            {
                ShowView();
            }
        }
    }

    /// <summary>
    /// The rank list is only tested for null here. A non-null list just redraws the main view from
    /// level and experience cached on ManualLogic.
    /// </summary>
    private void OnHanleGetManualRankRsp(Protocol netmsg)
    {
        var rsp = netmsg.GetBody() as GetManualRankRsp;
        if (rsp.rankList != null)
        {
            m_MainView.InitView(ManualLogic.Instance.m_ManualLevel, ManualLogic.Instance.m_CurExp, m_IsHonor);
            return;
        }
    }

    //当前执行中悬赏任务更新通知ntf
    private void OnHandlePublishTaskChangeNtf(Protocol netmsg)
    {
        var ntf = netmsg.GetBody() as PublishTaskChaneNtf;
        if (ntf != null)
        {
            m_AgentTaskView.RefreshList(ntf.publishTaskList);
        }
    }

    /// <summary>
    /// Fills the agent view with the task list and remaining agent count only on success.
    /// </summary>
    private void OnHandleOpenAgentTaskUIRsp(Protocol netmsg)
    {
        var rsp = netmsg.GetBody() as OpenAgentTaskUIRsp;
        if(rsp.error_code == Protocols.Error.ErrorID.SUCCESS)
        {
            m_AgentTaskView.ShowView(rsp.publishTaskList, rsp.leftAgentTimes);
        }
    }

    /// <summary>
    /// On success the tips are refreshed and the whole response is handed to the quest chain view
    /// to build the branch.
    /// </summary>
    private void OnHandleOpenBranchUIRsp(Protocol netmsg)
    {
        var rsp = netmsg.GetBody() as OpenQuestChainBranchUIRsp;
        if (rsp == null)
        {
            return;
        }
        if(rsp.error_code == Protocols.Error.ErrorID.SUCCESS)
        {
            SetTipsStatus(rsp.tipsInfo);
            m_QuestChainView.OpenBranchUI(rsp);
        }
    }

    /// <summary>
    /// The chain types with claimable rewards drive both tip image 1 and the view's own markers.
    /// </summary>
    private void OnHandleOpenQuestChainMainUIRsp(Protocol netmsg)
    {
        var rsp = netmsg.GetBody() as OpenQuestChainMainUIRsp;
        if (rsp == null)
        {
            return;
        }
        if (rsp.error_code == Protocols.Error.ErrorID.SUCCESS)
        {
            SetTipsStatus(rsp.tipsInfo);
            m_QuestChainView.ShowView(rsp.tipsInfo.canGetRewardChainTypeList);
        }
    }

    /// <summary>
    /// The view is told which points reward ids are already claimed so it can update their status.
    /// </summary>
    private void OnHandleGetPointsRewardRsp(Protocol netmsg)
    {
        var rsp = netmsg.GetBody() as GetPointsRewardRsp;
        if (rsp == null)
        {
            return;
        }
        if(rsp.error_code == Protocols.Error.ErrorID.SUCCESS)
        {
            m_ManualExchangeView.RefreshRewardStatus(rsp.alreadyGetRewardIdSet);
        }
    }

    /// <summary>
    /// Exchange-tab response for a manual at level 0. When the state is Checked,
    /// exchangeQuestChanged is cleared on the cached info, so tip image 2 turns off. The view is
    /// initialized whatever the state.
    /// </summary>
    private void OnHandleOpenPointsRewardUIRsp(Protocol netmsg)
    {
        var rsp = netmsg.GetBody() as OpenPointsRewardUIRsp;
        if (rsp == null)
        {
            return;
        }
        if (rsp.curExchangeQuestState == EExchangeQuestState.Checked)
        {
            if(ManualLogic.Instance.m_RewardInfo != null)
            {
                ManualLogic.Instance.m_RewardInfo.exchangeQuestChanged = false;
            }
            SetTipsStatus(ManualLogic.Instance.m_RewardInfo);
        }
        m_ManualExchangeView.InitInactivedUI(rsp);
    }

    /// <summary>
    /// The state and tips are cached on ManualLogic before the error code is checked, so a failed
    /// response still overwrites them.
    /// </summary>
    private void OnHandleExchangeQuestRewardRsp(Protocol netmsg)
    {
        var rsp = netmsg.GetBody() as GetExchangeQuestRewardRsp;
        if (rsp == null)
        {
            return;
        }
        ManualLogic.Instance.m_State = rsp.curExchangeQuestState;
        ManualLogic.Instance.m_RewardInfo = rsp.tipsInfo;
        SetTipsStatus(rsp.tipsInfo);
        if (rsp.error_code == Protocols.Error.ErrorID.SUCCESS)
        {
            // The flag is cleared after SetTipsStatus has already run. Tip image 2 keeps the
            // response's value until the next refresh from the cached info.
            if(rsp.curExchangeQuestState == EExchangeQuestState.Unopen || rsp.exchangeQuestComplated)
            {
                ManualLogic.Instance.m_RewardInfo.exchangeQuestChanged = false;
            }
            ManualLogic.Instance.m_CurQuest = rsp.curExchangeQuestId;
            ManualLogic.Instance.m_ExchangeQuestFinish = rsp.exchangeQuestComplated;
            m_ManualExchangeView.RefreshUI(rsp.cur_points, rsp.template, rsp.curExchangeQuestState);
        }
    }

    /// <summary>
    /// This is the response that ShowView and OnHandleAddExpByMoneyRsp wait on. Like the rank
    /// response, a non-null list only triggers a redraw from ManualLogic.
    /// </summary>
    private void OnHandleGetManualFriendRsp(Protocol netmsg)
    {
        var rsp = netmsg.GetBody() as GetFriendManualRankRsp;
        if (rsp.listFriend != null)
        {
            m_MainView.InitView(ManualLogic.Instance.m_ManualLevel, ManualLogic.Instance.m_CurExp, m_IsHonor);
            return;
        }
    }

    /// <summary>
    /// Redraws with the new points, using the template and exchange state cached on ManualLogic by
    /// the open-exchange handlers.
    /// </summary>
    private void OnHandleExchangeRsp(Protocol netmsg)
    {
        var rsp = netmsg.GetBody() as ManualExchangeRsp;
        if (rsp.error_code == Protocols.Error.ErrorID.SUCCESS)
        {
            m_ManualExchangeView.RefreshUI(rsp.curPoints, ManualLogic.Instance.m_ExchangeTemplate, ManualLogic.Instance.m_State);
        }
    }
     
    /// <summary>
    /// On success, the bought-points count is stored and the view redrawn. NotEnoughCurrencyM asks
    /// yes/no, and yes opens the recharge window. Other errors show an OK box whose text is looked
    /// up by the error code's name.
    /// </summary>
    private void OnHandleManualPointsRsp(Protocol netmsg)
    {
        var rsp = netmsg.GetBody() as BuyManualPointsRsp;
        if(rsp == null)
        {
            return;
        }
        if (rsp.error_code == Protocols.Error.ErrorID.SUCCESS)
        {
            ManualLogic.Instance.m_AlreadyBuyPoints = rsp.areadyBuyPoints;
            m_ManualExchangeView.RefreshUI(rsp.cur_points, ManualLogic.Instance.m_ExchangeTemplate, ManualLogic.Instance.m_State);
        }
        else if (rsp.error_code == Error.ErrorID.NotEnoughCurrencyM)
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.error_code.ToString()), string.Empty), delegate ()
            {
                UIManager.ShowUISync(EWndID.UI_Recharge);
            }, null);
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.error_code.ToString())));
        }
    }

    static TipsBoxControl.CallBKNoData vg;

    /// <summary>
    /// After experience is bought, the friend rank list is requested and waited on. Its response
    /// redraws the main view with ManualLogic's level and experience.
    /// </summary>
    private void OnHandleAddExpByMoneyRsp(Protocol netmsg)
    {
        var rsp = netmsg.GetBody() as AddManualExpByMoneyRsp;
        if (rsp.error_code == Protocols.Error.ErrorID.SUCCESS)
        {
            SetTipsStatus(ManualLogic.Instance.m_RewardInfo);
            Protocols.GetFriendManualRankReq req = new Protocols.GetFriendManualRankReq();
            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_FRIEND_GET_MANUAL_FRIEND_RSP);
        }
    }

    /// <summary>
    /// If the exchange tab is open, ShowView reloads it. Otherwise OnClickMainToggle runs, and it
    /// only acts if m_MainToggle is on and the window is active.
    /// </summary>
    private void OnHandleActivatedManualByMoneyRsp(Protocol netmsg)
    {
        var rsp = netmsg.GetBody() as ActivatedManualByMoneyRsp;
        if (rsp.error_code == Protocols.Error.ErrorID.SUCCESS)
        {
            SetTipsStatus(ManualLogic.Instance.m_RewardInfo);
            m_IsHonor = rsp.is_honour;
            if(m_ManualTabs == EManualTabs.ManualExchange)
            {
                ShowView();
            }
            else
            {
                OnClickMainToggle(m_MainToggle);
            }
        }
    }

    /// <summary>
    /// The exchange state is cached on ManualLogic because the exchange and buy-points handlers
    /// pass it back to RefreshUI.
    /// </summary>
    private void OnHandleOpenManualExchangeUIRsp(Protocol netmsg)
    {
        var rsp = netmsg.GetBody() as OpenManualExchangeUIRsp;
        if(rsp != null)
        {
            if(rsp.tipsInfo != null)
            {
                SetTipsStatus(rsp.tipsInfo);
            }
            ManualLogic.Instance.m_State = rsp.curExchangeQuestState;
            m_ManualExchangeView.InitUI(rsp.curPoints, rsp.curExchangeQuestState, rsp.template);
        }
    }

    /// <summary>
    /// Example: canGetLevelReward true, a list of two chain types and exchangeQuestChanged false
    /// turn images 0 and 1 on and image 2 off. A null info turns all three off. The quest chain
    /// view receives the list, which may be null, before the images change.
    /// </summary>
    private void SetTipsStatus(ManualTipsInfo info)
    {
        if (info != null)
        {
            m_QuestChainView.RefreshTipsStatus(info.canGetRewardChainTypeList);
            m_TipsImg[0].SetActive(info.canGetLevelReward);
            if (info.canGetRewardChainTypeList != null)
            {
                m_TipsImg[1].SetActive(info.canGetRewardChainTypeList.Count > 0);
            }
            else
            {
                m_TipsImg[1].SetActive(false);
            }

            m_TipsImg[2].SetActive(info.exchangeQuestChanged);
        }
        else
        {
            m_TipsImg[0].SetActive(false);
            m_TipsImg[1].SetActive(false);
            m_TipsImg[2].SetActive(false);
        }
    }

    /// <summary>
    /// Handles replies to both isOpen true and false requests from ShowView; each one refreshes the
    /// tips and the honor flag.
    /// </summary>
    private void OnHandleManualOpenUIRsp(Protocol netMsg)
    {
        var rsp = netMsg.GetBody() as ManualOpenMainUIRsp;
        SetTipsStatus(rsp.tipsInfo);
        m_IsHonor = rsp.is_honour;        
    }

    /// <summary>
    /// Refreshes the tips only on success.
    /// </summary>
    private void OnHandleManualLevelRewardRsp(Protocols.Protocol netmsg)
    {
        Protocols.GetManualLevelRewardRsp rsp = netmsg.GetBody() as Protocols.GetManualLevelRewardRsp;
        if (rsp.error_code == Protocols.Error.ErrorID.SUCCESS)
        {
            SetTipsStatus(rsp.tipsInfo);
        }
    }

    /// <summary>
    /// Attaches the shared panels to this window; AlreadyHide detaches them.
    /// </summary>
    protected override void ReadyToShow(object uiData)
    {
        CommonUI.Instance.OperatePanel.RegisterAttach(transform);
        CommonUI.Instance.ItemDetailView.AttachTo(transform, false);
        CommonUI.Instance.PersonalBoard.RegisterAttach(transform);
        CommonUI.Instance.WishView.RegisterAttach(transform);
    }

    /// <summary>
    /// Three ways in. A returning stage opens Quest. A ManualOpenMainUIRsp in uiData opens Main.
    /// With no data and no stage return, Agent opens.
    /// </summary>
    protected override void PrepareToShow(object uiData)
    {
        // When returning with null data, the quest tab shows here. The else branch below rechecks
        // m_Return and skips, so ShowView runs once. A non-null uiData of any other type selects
        // no tab and shows nothing.
        if (ManualStageLogic.Instance.m_Return && uiData == null)
        {
            m_Toggles[1].isOn = true;
            m_ManualTabs = EManualTabs.ManualQuest;
            ShowView();
        }

        if (uiData != null)
        {
            Protocols.ManualOpenMainUIRsp rsp = uiData as Protocols.ManualOpenMainUIRsp;
            if (rsp != null)
            {
                m_IsHonor = rsp.is_honour;
                m_ManualTabs = EManualTabs.ManualMain;
                ChangeToggleState();
                ShowView();
            }
        }
        else
        {
            if (!ManualStageLogic.Instance.m_Return)
            {
                m_Toggles[3].isOn = true;
                m_ManualTabs = EManualTabs.ManualAgent;
                ShowView();
            }
        }
    }

    /// <summary>
    /// Each toggle is on only for the current tab. Example: ManualExchange turns on toggle 2 and
    /// colors label 2, and the other three go off and white.
    /// </summary>
    private void ChangeToggleState()
    {
        m_Toggles[0].isOn = m_ManualTabs == EManualTabs.ManualMain;
        m_Toggles[1].isOn = m_ManualTabs == EManualTabs.ManualQuest;
        m_Toggles[2].isOn = m_ManualTabs == EManualTabs.ManualExchange;
        m_Toggles[3].isOn = m_ManualTabs == EManualTabs.ManualAgent;

        m_ToggleTxt[0].color = m_ManualTabs != EManualTabs.ManualMain ? Color.white : new Color(0, 255, 255);
        m_ToggleTxt[1].color = m_ManualTabs != EManualTabs.ManualQuest ? Color.white : new Color(0, 255, 255);
        m_ToggleTxt[2].color = m_ManualTabs != EManualTabs.ManualExchange ? Color.white : new Color(0, 255, 255);
        m_ToggleTxt[3].color = m_ManualTabs != EManualTabs.ManualAgent ? Color.white : new Color(0, 255, 255);
    }

    //兑换任务
    public void OnClickExchangeQuest()
    {
        // m_ManualTabs is not set here. ChangeToggleState re-applies every toggle and label from
        // its current value.
        m_Toggles[2].isOn = true;
        ChangeToggleState();
    }

    //任务（重做）
    public void OnClickQuestChain()
    {
        // Also reached from the U2U_OnClickManualReward event. As with the exchange method,
        // m_ManualTabs is left unchanged before ChangeToggleState.
        m_Toggles[1].isOn = true;
        ChangeToggleState();
    }

    public void OnClickToggleQuest(Toggle toggle)
    {
        // Acts only when the toggle turns on and the window is active. The off event of the
        // previously selected toggle, and changes while hidden, do nothing.
        if (toggle.isOn && gameObject.activeSelf)
        {
            m_ManualTabs = EManualTabs.ManualQuest;
            ChangeToggleState();
            ShowView();
        }
    }

    //兑换
    public void OnClickToggleExchange(Toggle toggle)
    {
        if (toggle.isOn && gameObject.activeSelf)
        {
            m_ManualTabs = EManualTabs.ManualExchange;
            ChangeToggleState();
            ShowView();
        }
    }

    //悬赏
    public void OnClickToggleDance(Toggle toggle)
    {
        if (toggle.isOn && gameObject.activeSelf)
        {
            m_ManualTabs = EManualTabs.ManualAgent;
            ChangeToggleState();
            ShowView();
        }
    }

    public void OnClickMainToggle(Toggle toggle)
    {
        if (toggle.isOn && gameObject.activeSelf)
        {
            m_ManualTabs = EManualTabs.ManualMain;
            ChangeToggleState();
            ShowView();
        }
    }

    /// <summary>
    /// Clearing m_Return stops the next PrepareToShow from jumping to the quest tab. The player
    /// location is set to the world before the world window is shown.
    /// </summary>
    public void OnClose()
    {
        ManualStageLogic.Instance.m_Return = false;
        m_ManualExchangeView.HideUI();
        CommonUI.Instance.HideActivityItemSelected();
        GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WORLD;
        UIManager.ShowUISync(EWndID.UI_World, null, EWndID.UI_Manual);
    }

    /// <summary>
    /// Each of the three hide methods closes its child view and turns the main toggle back on.
    /// </summary>
    public void OnHideQuestChain()
    {
        m_QuestChainView.HideView();
        m_Toggles[0].isOn = true;
        ChangeToggleState();
    }
    
    public void OnHideAgentTask()
    {
        m_AgentTaskView.HideView();
        m_Toggles[0].isOn = true;
        ChangeToggleState();
    }

    public void OnHideExchangeView()
    {
        m_ManualExchangeView.HideUI();
        m_Toggles[0].isOn = true;
        ChangeToggleState();
    }

    /// <summary>
    /// Opens the honor tips box.
    /// </summary>
    public void OnClickHonor()
    {
        m_HonorTipBox.ShowView();
    }

    /// <summary>
    /// The tips are refreshed from cached info before the default-tab check, so they update even
    /// when no tab is selected.
    /// </summary>
    private void ShowView()
    {
        SetTipsStatus(ManualLogic.Instance.m_RewardInfo);
        if (m_ManualTabs == default(EManualTabs))
        {
            return;
        }
        if (m_ManualTabs == EManualTabs.ManualMain)
        {
            // Level 0 shows the inactive view locally and sends no request.
            if (ManualLogic.Instance.m_ManualLevel == 0)
            {
                m_InactiveMainView.InitInactiveUI(this);
                m_MainView.HideUI();
                m_ManualExchangeView.HideUI();
                m_QuestChainView.HideView();
                m_AgentTaskView.HideView();
            }
            else
            {
                // Only the friend rank response is waited on; the main UI response is handled
                // whenever it arrives.
                Protocols.ManualOpenMainUIReq req = new Protocols.ManualOpenMainUIReq();
                req.isOpen = true;
                ClientNet.SendMessage(req);

                Protocols.GetFriendManualRankReq reqFriend = new Protocols.GetFriendManualRankReq();
                ClientNet.SendMessage(reqFriend);
                CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_FRIEND_GET_MANUAL_FRIEND_RSP);

                m_InactiveMainView.HideUI();
                m_ManualExchangeView.HideUI();
                m_QuestChainView.HideView();
                m_AgentTaskView.HideView();
            }
        }
        else if (m_ManualTabs == EManualTabs.ManualExchange)
        {
            // Level 0 opens the points reward UI instead of the manual exchange UI, and each path
            // waits on its own response.
            if (ManualLogic.Instance.m_ManualLevel == 0)
            {
                Protocols.OpenPointsRewardUIReq req = new Protocols.OpenPointsRewardUIReq();
                ClientNet.SendMessage(req);
                CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_OPEN_POINTS_REWARD_UI_RSP);
            }
            else
            {
                Protocols.OpenManualExchangeUIReq req = new Protocols.OpenManualExchangeUIReq();
                ClientNet.SendMessage(req);
                CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_OPEN_MANUAL_EXCHANGE_UI_RSP);
            }

            m_MainView.HideUI();
            m_InactiveMainView.HideUI();
            m_QuestChainView.HideView();
            m_AgentTaskView.HideView();
        }
        else if(m_ManualTabs == EManualTabs.ManualQuest)
        {
            Protocols.OpenQuestChainMainUIReq req = new Protocols.OpenQuestChainMainUIReq();
            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_OPEN_QUEST_CHAIN_MAIN_UI_RSP);

            m_MainView.HideUI();
            m_InactiveMainView.HideUI();
            m_ManualExchangeView.HideUI();
            m_AgentTaskView.HideView();
        }
        else if(m_ManualTabs == EManualTabs.ManualAgent)
        {
            // Without an active activity, a bubble tip is shown and the agent view opens empty
            // with zero remaining times.
            if (ManualLogic.Instance.m_ActivityStatus)
            {
                Protocols.OpenAgentTaskUIReq req = new Protocols.OpenAgentTaskUIReq();
                ClientNet.SendMessage(req);
                CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_OPEN_AGENT_TASK_UI_RSP);
            }
            else
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Manual_AgnetCanNotPoen"));
                m_AgentTaskView.ShowView(null, 0);
            }
            
            m_MainView.HideUI();
            m_InactiveMainView.HideUI();
            m_ManualExchangeView.HideUI();
            m_QuestChainView.HideView();
            
        }

        // Every tab other than main sends isOpen false. Any ManualOpenMainUIRsp that comes back
        // still updates the tips and honor flag.
        if (m_ManualTabs != EManualTabs.ManualMain)
        {
            Protocols.ManualOpenMainUIReq req = new Protocols.ManualOpenMainUIReq();
            req.isOpen = false;
            ClientNet.SendMessage(req);
        }
    }
}
