/*
 * Dance group lobby window. It asks the server for pages of groups and for the player's applied
 * list, and sends apply and cancel requests for the selected group. Responses arrive as L2U events
 * registered in OnDoEnable and removed in OnDoDisable. Each handler reads cached lists from
 * DanceGroupLobbyData and pushes them into the pagination list, the details panel or the applied
 * list box. m_SelectDanceGroupID is the shared selection: the list response and item clicks set
 * it, and the apply and cancel buttons send it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class DanceGroupLobbyContral : UIWindow
{
    [SerializeField]
    DanceGroupPagination m_DanceGroupPaginnation;

    [SerializeField]
    GameObject          m_CreateDanceGroup;

    [SerializeField]
    GameObject          m_CreatDanceGroupBtn;

    [SerializeField]
    DanceGroupParticularInfo    m_DanceGroupParticularInfo;

    [SerializeField]
    ApplyDGListBox              m_ApplyDGListBox;

    [SerializeField]
    GameObject                  m_ApplyListButton;

    [SerializeField]
    GameObject                  m_MyDanceGroupBtn;

    /// <summary>
    /// Keeps its previous value when a list response comes back empty.
    /// </summary>
    uint                        m_SelectDanceGroupID;

    /// <summary>
    /// Marks the lobby open in DanceGroupLobbyData (AlreadyHide clears the flag), requests page 1
    /// and sets the buttons now. The group list itself is drawn later, when the page response event
    /// arrives.
    /// </summary>
    protected override void PrepareToShow(object uiData)
    {
        DanceGroupLobbyData.dancegGroupLobbyData.IsOpen = true;

        GetDanceGroupListPagingInfoReq danceGrouppaginationReq = new GetDanceGroupListPagingInfoReq();
        danceGrouppaginationReq.CurPageIndex = 1;
        ClientNet.SendMessage(danceGrouppaginationReq);
        OnRefreshMyDancceDroupStatus();

        OnRefreshUI();
    }

    protected override void AlreadyHide()
    {
        base.AlreadyHide();
        DanceGroupLobbyData.dancegGroupLobbyData.IsOpen = false;
    }

    /// <summary>
    /// Each listener added here has a matching removal in OnDoDisable. The leave response only
    /// re-checks the my-group button, while the group info notice resets all three buttons.
    /// </summary>
    protected override void OnDoEnable()
    {
        EventManager.AddL2UEventListener<Protocols.Error.ErrorID, Protocols.GetDanceGroupListPagingInfoRsp>(EventManager.EventName.L2U_DanceGroup_GetGroupListPagingInfoRsp, OnHandleDanceGroupListRsp);
        EventManager.AddL2UEventListener(EventManager.EventName.L2U_DanceGroup_GetAppliedListRsp, OnHandleDGInfoAppliedListRsp);
        EventManager.AddL2UEventListener<uint>(EventManager.EventName.L2U_DanceGroup_ApplyJoinRsp, OnHandleJoinDanceGroupRsp);
        EventManager.AddL2UEventListener<uint>(EventManager.EventName.L2U_DanceGroup_CancelApplyJoinRsp, OnHandleCancelApplyDGRsp);
        EventManager.AddL2UEventListener<uint>(EventManager.EventName.L2U_DanceGroup_RejectJoinDanceGroupApplyNtf, OnHandleRejectJoinDanceGroupApplyNtf);
        EventManager.AddL2UEventListener<Protocols.Error.ErrorID>(EventManager.EventName.L2U_DanceGroup_PlayerCreateDanceGroupRsp, OnPlayerCreateDanceGroupRsp);
        EventManager.AddL2UEventListener(EventManager.EventName.L2U_DanceGroup_PlayerLeaveRsp, OnRefreshMyDancceDroupStatus);

        EventManager.AddL2UEventListener(EventManager.EventName.L2U_DanceGroup_UpdateDanceGroupInfoNtf, OnRefreshUI);    
    }
    protected override void OnDoDisable()
    {
        EventManager.RemoveL2UEventListener<Protocols.Error.ErrorID, Protocols.GetDanceGroupListPagingInfoRsp>(EventManager.EventName.L2U_DanceGroup_GetGroupListPagingInfoRsp, OnHandleDanceGroupListRsp);
        EventManager.RemoveL2UEventListener(EventManager.EventName.L2U_DanceGroup_GetAppliedListRsp, OnHandleDGInfoAppliedListRsp);
        EventManager.RemoveL2UEventListener<uint>(EventManager.EventName.L2U_DanceGroup_ApplyJoinRsp, OnHandleJoinDanceGroupRsp);
        EventManager.RemoveL2UEventListener<uint>(EventManager.EventName.L2U_DanceGroup_CancelApplyJoinRsp, OnHandleCancelApplyDGRsp);
        EventManager.RemoveL2UEventListener<uint>(EventManager.EventName.L2U_DanceGroup_RejectJoinDanceGroupApplyNtf,OnHandleRejectJoinDanceGroupApplyNtf);
        EventManager.RemoveL2UEventListener<Protocols.Error.ErrorID>(EventManager.EventName.L2U_DanceGroup_PlayerCreateDanceGroupRsp, OnPlayerCreateDanceGroupRsp);
        EventManager.RemoveL2UEventListener(EventManager.EventName.L2U_DanceGroup_PlayerLeaveRsp, OnRefreshMyDancceDroupStatus); 

        EventManager.RemoveL2UEventListener(EventManager.EventName.L2U_DanceGroup_UpdateDanceGroupInfoNtf, OnRefreshUI);
    }

    private void OnHandleDanceGroupListRsp(Protocols.Error.ErrorID error, Protocols.GetDanceGroupListPagingInfoRsp rsp)
    {
        if (error == Protocols.Error.ErrorID.Succ)
        {
            // The groups shown come from the DanceGroupLobbyData cache. rsp supplies only the page
            // numbers and the highlight id.
            List<BasicDanceGroup> danceGroupList = DanceGroupLobbyData.dancegGroupLobbyData.GetDanceGroupPagination();
            if (danceGroupList != null && danceGroupList.Count > 0)
            {
                
                m_DanceGroupPaginnation.SetPagination(rsp.CurPageIndex, rsp.PageIndexCount, danceGroupList);
                m_DanceGroupParticularInfo.gameObject.SetActive(true);
                // The details panel is filled from the page's first group, and the highlight id is
                // passed to the list cast to int.
                m_DanceGroupParticularInfo.InitDanceGroupParticlar(danceGroupList[0]);

                m_DanceGroupPaginnation.SetElemIsOn((int)rsp.HighlightGroupId);

                // With a highlight id of 0, the selection falls back to the first group on the
                // page. Otherwise the highlighted id becomes the selection.
                if (rsp.HighlightGroupId == 0)
                {
                    m_SelectDanceGroupID = danceGroupList[0].DanceGroupInfo.id;
                }
                else
                {
                    m_SelectDanceGroupID = rsp.HighlightGroupId;
                }
            }
            else
            {
                // An empty or null list still updates the page counters, and the details panel is
                // hidden.
                m_DanceGroupPaginnation.SetPagination(rsp.CurPageIndex, rsp.PageIndexCount, danceGroupList);
                m_DanceGroupParticularInfo.gameObject.SetActive(false);
            }
        }
        else
        {
            // On error no list is read from the cache, and the pagination is only asked to
            // refresh.
            m_DanceGroupPaginnation.RefreshPagination();
        }
    }

    public void OnRefreshMyDancceDroupStatus()
    {
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
        {
            m_MyDanceGroupBtn.SetActive(true);
        }
        else
        {
            m_MyDanceGroupBtn.SetActive(false);
        }
    }

    public void OnRefreshUI()
    {
        // Applying and creating are offered only to players without a group, and the my-group
        // button is shown only to players who have one.
        if (!GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
        {
            m_ApplyListButton.SetActive(true);
            m_CreatDanceGroupBtn.SetActive(true);
            m_MyDanceGroupBtn.SetActive(false);
        }
        else
        {
            m_ApplyListButton.SetActive(false);
            m_CreatDanceGroupBtn.SetActive(false);
            m_MyDanceGroupBtn.SetActive(true);
        } 
    }

    /// <summary>
    /// Redraws from cached data: the details panel with the group looked up by the response id, the
    /// applied box only if it is open, and the lobby list.
    /// </summary>
    private void OnHandleJoinDanceGroupRsp(uint dgId)
    {
        BasicDanceGroup danceGroupInfo = DanceGroupLobbyData.dancegGroupLobbyData.GetCurDanceGroupInfoByID(dgId);
        List<BasicDanceGroup> m_DanceGroupList = DanceGroupLobbyData.dancegGroupLobbyData.GetDanceGroupPagination();
        m_DanceGroupParticularInfo.RefrechDGParticlar(danceGroupInfo);
        if (m_ApplyDGListBox.gameObject.activeSelf)
        {
            List<BasicDanceGroup> appliedList = DanceGroupLobbyData.dancegGroupLobbyData.GetDanceGroupApplyList();
            m_ApplyDGListBox.SetPagination(appliedList);
        }
       
         m_DanceGroupPaginnation.SetPagination(m_DanceGroupList);
    }

    /// <summary>
    /// Makes the same redraws as the apply response, except that the details panel is refreshed
    /// only when the group is found in the cache.
    /// </summary>
    private void OnHandleCancelApplyDGRsp(uint dgId)
    {
        BasicDanceGroup danceGroupInfo = DanceGroupLobbyData.dancegGroupLobbyData.GetCurDanceGroupInfoByID(dgId);
        List<BasicDanceGroup> m_DanceGroupList = DanceGroupLobbyData.dancegGroupLobbyData.GetDanceGroupPagination();
        m_DanceGroupPaginnation.SetPagination(m_DanceGroupList);
        if (m_ApplyDGListBox.gameObject.activeSelf)
        {
            List<BasicDanceGroup> appliedList = DanceGroupLobbyData.dancegGroupLobbyData.GetDanceGroupApplyList();
            m_ApplyDGListBox.SetPagination(appliedList);
        }
        if (danceGroupInfo != null)
        {
            m_DanceGroupParticularInfo.RefrechDGParticlar(danceGroupInfo);
        }
 
        
    }

    private void OnHandleRejectJoinDanceGroupApplyNtf(uint groupId)
    {
        // The tip is filled with the numeric group id.
        CommonUI.Instance.TieshiTips.Push(SystemTips.GetTipsContent("Guild_BeRejectJoinTip", groupId.ToString()));
        BasicDanceGroup danceGroupInfo = DanceGroupLobbyData.dancegGroupLobbyData.GetCurDanceGroupInfoByID(groupId);
        if (danceGroupInfo != null)
        {
            // Clears the cached entry's applied flag. The details panel is redrawn only when the
            // rejected group is the selected one, so another group's details stay in place.
            danceGroupInfo.m_IsApplied = false;
            if (m_SelectDanceGroupID == groupId)
            {
                m_DanceGroupParticularInfo.RefrechDGParticlar(danceGroupInfo);
            }
        }
        List<BasicDanceGroup> m_DanceGroupList = DanceGroupLobbyData.dancegGroupLobbyData.GetDanceGroupPagination();
        m_DanceGroupPaginnation.SetPagination(m_DanceGroupList);
    }

    void    OnPlayerCreateDanceGroupRsp(Protocols.Error.ErrorID id)
    {
        if (id == Protocols.Error.ErrorID.Succ)
        {
            m_CreateDanceGroup.SetActive(false);
        }
    }

    void    OnHandleDGInfoAppliedListRsp()
    {
        m_ApplyDGListBox.gameObject.SetActive(true);
        List<BasicDanceGroup> DGApplyList = DanceGroupLobbyData.dancegGroupLobbyData.GetDanceGroupApplyList();
        m_ApplyDGListBox.SetPagination(DGApplyList);
    }

    /// <summary>
    /// Sends the current selection. The result comes back through OnHandleJoinDanceGroupRsp.
    /// </summary>
    public void OnClickApplayDG()
    {

        Protocols.PlayerApplyJoinDanceGroupReq ApplyReq = new PlayerApplyJoinDanceGroupReq();
        ApplyReq.id = m_SelectDanceGroupID;
        ClientNet.SendMessage(ApplyReq);
    }

    /// <summary>
    /// The result comes back through OnHandleCancelApplyDGRsp.
    /// </summary>
    public void OnCancelDGApply()
    {
        PlayerCancelApplyJoinDanceGroupReq cancelReq = new PlayerCancelApplyJoinDanceGroupReq();
        cancelReq.id = m_SelectDanceGroupID;
        ClientNet.SendMessage(cancelReq);
    }

    /// <summary>
    /// Looks up the clicked group in the lobby cache by its id, shows its details and makes it the
    /// selection for apply and cancel.
    /// </summary>
    public void OnClickCheckDGInfo(DanceGroupInfoElem element)
    {
        BasicDanceGroup danceGroupInfo = DanceGroupLobbyData.dancegGroupLobbyData.GetCurDanceGroupInfoByID(element.DanceGroupID);
        m_DanceGroupParticularInfo.InitDanceGroupParticlar(danceGroupInfo);
        m_SelectDanceGroupID = element.DanceGroupID;
    }

    /// <summary>
    /// Only sends the request. The box opens in OnHandleDGInfoAppliedListRsp when the applied list
    /// arrives.
    /// </summary>
    public void OnShowApplyDGListBox()
    {
        PlayerGetDanceGroupInfoAppliedListReq appliedListReq = new PlayerGetDanceGroupInfoAppliedListReq();
        ClientNet.SendMessage(appliedListReq);
    }

    public void OnCreateDanceGroup()
    {
        m_CreateDanceGroup.SetActive(true);
    }

    public void OnCloseDanceGroupLobby()
    {
        // Outside the world scene, the current scene's window is shown, with the lobby id passed
        // as a further argument. In the world scene, the lobby is hidden and the camera is reset
        // for the world window if a WorldScene component is found.
        if (GlobalDefine.s_CurPlayerLocation != ESceneType.SG_WorldSceneType)
        {
            UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_GuildLobby);
        }
        else
        {
            UIManager.HideUI(EWndID.UI_GuildLobby);
            WorldScene worldScene = MSceneBehaviour.Current.GetComponent<WorldScene>();
            if (worldScene != null)
            {
                worldScene.ResetCamera(EWndID.UI_World);
            }
        }
    }

    /// <summary>
    /// Resets the camera first, then waits in a coroutine so that the menu bar's dance group action
    /// and the lobby hide run only after the world window reports Shown.
    /// </summary>
    public void OnClickMyDanceGroupBtn()
    {
        WorldScene worldScene = MSceneBehaviour.Current.GetComponent<WorldScene>();
        if (worldScene != null)
        {
            worldScene.ResetCamera(EWndID.UI_World);
        }
        StartCoroutine(WaitToWorld());
    }

    IEnumerator WaitToWorld()
    {
        // Polls once per frame. The coroutine runs on this window, so deactivating its GameObject
        // before the world window is shown stops it, and the menu action never runs.
        while (UIManager.uimanager.GetUIWnd(EWndID.UI_World).UIState != UIWindow.State.Shown)
        {
            yield return null;
        }
        CommonUI.Instance.MenuBar.OnDanceGroupBtnClick();
        UIManager.HideUI(EWndID.UI_GuildLobby);
    }
}
