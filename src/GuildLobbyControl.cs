/*
 * Hosts the dance-group lobby view as a UI window. On show it initialises GuildLobbyView and adds
 * a GuildLobby ban to the love-tips control, which is removed after hiding. While enabled it
 * listens for the group-list page response, handed to the view's RefreshView, and for the
 * applied-list response, shown in an AppliedGuildView created on first use. Enable and disable add
 * and remove the same two listeners, keeping them paired.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;

public class GuildLobbyControl : UIWindow
{
    [SerializeField]
    private GuildLobbyView m_GuildLobbyView;
    [SerializeField]
    private GameObject m_AppliedGuildViewPreb;

    private AppliedGuildView m_AppliedGuildView = null;
    /// <summary>
    /// Built lazily from the prefab on first access. It is parented to this window with zero offset
    /// and zero sizeDelta, then cached for later responses.
    /// </summary>
    private AppliedGuildView AppliedGuildView
    {
        get
        {
            if (m_AppliedGuildView == null)
            {
                GameObject obj = Instantiate(m_AppliedGuildViewPreb);
                obj.name = "AppliedGuildView";
                obj.transform.SetParent(transform);
                obj.transform.localScale = Vector3.one;
                obj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                obj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                m_AppliedGuildView = obj.GetComponent<AppliedGuildView>();
            }
            return m_AppliedGuildView;
        }
    }

    protected override void PrepareToShow(object uiData)
    {
        m_GuildLobbyView.InitView();
        CommonUI.Instance.LoveTipsControl.AddBan(EGreetingBanType.GuildLobby);
    }

    protected override void AlreadyHide()
    {
        base.AlreadyHide();
        CommonUI.Instance.LoveTipsControl.RemoveBan(EGreetingBanType.GuildLobby);
    }

    protected override void OnDoEnable()
    {
        EventManager.AddL2UEventListener<GetDanceGroupListPagingInfoRsp>("L2U_DanceGroup_GetGroupListPagingInfoRsp", OnHandleDanceGroupListRsp);
        EventManager.AddL2UEventListener<List<DanceGroupInfoApplied>, byte, byte>("L2U_DanceGroup_GetAppliedListRsp", OnHandleGetAppliedListRsp);
    }

    protected override void OnDoDisable()
    {
        EventManager.RemoveL2UEventListener<GetDanceGroupListPagingInfoRsp>("L2U_DanceGroup_GetGroupListPagingInfoRsp", OnHandleDanceGroupListRsp);
        EventManager.RemoveL2UEventListener<List<DanceGroupInfoApplied>, byte, byte>("L2U_DanceGroup_GetAppliedListRsp", OnHandleGetAppliedListRsp);
    }

    /// <summary>
    /// 关闭按钮点击
    /// </summary>
    public void OnCloseBtnClick()
    {
        // In the world location the lobby is hidden and the world camera reset, if the current
        // scene has a WorldScene. Elsewhere the current scene's own window is shown, with this
        // window's id passed along.
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WORLD)
        {
            UIManager.HideUI(EWndID.UI_GuildLobby);
            WorldScene scene = MSceneBehaviour.Current.GetComponent<WorldScene>();
            if (scene != null)
            {
                scene.ResetCamera(EWndID.UI_World,true);
            }
        }
        else
        {
            UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_GuildLobby);
        }
    }

    private void OnHandleDanceGroupListRsp(GetDanceGroupListPagingInfoRsp rsp)
    {
        m_GuildLobbyView.RefreshView(rsp);
    }

    private void OnHandleGetAppliedListRsp(List<DanceGroupInfoApplied> appliedList, byte appliedCount, byte availableCount)
    {
        // Reading AppliedGuildView creates the view on the first applied-list response.
        AppliedGuildView.ShowView(appliedList, appliedCount, availableCount);
    }
}
