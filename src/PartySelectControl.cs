/*
 * Drives the party theme selection window. Showing the window asks the server for the theme list,
 * and hiding it sends a close request. The first notification that yields any known scene is
 * sorted and turned into one UIPartySelectItem per theme under m_Root; later ones only refresh
 * popularity and click state. EnterLobby records the chosen scene id and requests the party lobby,
 * and when Party_JoinPartyLobby fires the party hall opens with that id.
 */
using System;
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;

public class PartySelectControl : UIWindow
{
    [SerializeField]
    private GameObject m_SceneItemPreb;

    [SerializeField]
    private Transform m_Root;

    /// <summary>
    /// Stays true until at least one theme with known scene data has been built, so a list with no
    /// known entries is built from scratch on the next notification.
    /// </summary>
    private bool m_FirstOpen = true;

    /// <summary>
    /// Keyed by theme entryId; filled on the first build and reused for later refreshes.
    /// </summary>
    private Dictionary<int, UIPartySelectItem> m_SelectItemList = new Dictionary<int, UIPartySelectItem>();

    private int m_SceneId = 0;

    /// <summary>
    /// 进入派对选择界面
    /// </summary>
    public void EnterLobby(int sceneId)
    {
        // Stored for OnHandleJoinPartyLobby, which passes it to the party hall once the lobby join
        // event arrives.
        m_SceneId = sceneId;
        SceneLogic.Instance.JoinLobbyReq(ESceneTypeDef.PartyLobby, true);
        GlobalDefine.s_CurPlayerLocation = EPlayerLocation.PARTYLOBBY;
    }

    /// <summary>
    /// 进入精婚登记界面
    /// </summary>
    public void EnterWeddingLobby()
    {
        SceneLogic.Instance.JoinLobbyReq(ESceneTypeDef.WeddingLobby, true);
        UIManager.ShowUISync(EWndID.UI_WeddingHall, null, EWndID.UI_PartySelect);
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public void OnClickClose()
    {
        // The location is set to WORLD before the leave request. If it is still WORLD afterwards,
        // the window closes and the world camera is reset; otherwise the current scene's window is
        // shown.
        GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WORLD;
        SceneLogic.Instance.PlayerLeaveSceneReq(true);
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WORLD)
        {
            UIManager.HideUI(EWndID.UI_PartySelect);
            WorldScene scene = MSceneBehaviour.Current.GetComponent<WorldScene>();
            if (scene != null)
            {
                scene.ResetCamera(EWndID.UI_World, true);
            }
        }
        else
        {
            UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_PartySelect);
        }
    }

    /// <summary>
    /// Each show requests a fresh theme list, which comes back through Party_PartyThemeListNtf.
    /// </summary>
    protected override void PrepareToShow(object uiData)
    {
        PartyThemeListReq req = new PartyThemeListReq();
        ClientNet.SendMessage(req);
    }

    protected override void AlreadyHide()
    {
        ThemeListUICloseReq req = new ThemeListUICloseReq();
        ClientNet.SendMessage(req);
    }

    private void OnHandlePartyThemeListRsp(PartyThemeListNtf ntf)
    {
        List<PartyThemeItemInfo> themeInfos = ntf.themeList;
        if (themeInfos != null)
        {
            // Themes missing scene data go first and are logged, then opening themes (IsOpening ==
            // 1), then by ascending entryId. Example: ids 3 open, 1 closed and 2 open sort to 2,
            // 3, 1.
            themeInfos.Sort((a1, a2) => {
                PartySceneEntry e1 = PartyLogic.partyLogic.PartyData.GetSceneDataById(a1.entryId);
                PartySceneEntry e2 = PartyLogic.partyLogic.PartyData.GetSceneDataById(a2.entryId);
                if (e1 == null)
                {
                    GlobalFunc.LogError("PartySceneEntry is null : " + a1.entryId);
                    return -1;
                }
                if (e2 == null)
                {
                    GlobalFunc.LogError("PartySceneEntry is null : " + a2.entryId);
                    return 1;
                }
                if (e1.IsOpening == 1 && e2.IsOpening != 1)
                {
                    return -1;
                }
                else if (e1.IsOpening != 1 && e2.IsOpening == 1)
                {
                    return 1;
                }
                return a1.entryId - a2.entryId;
            });
            if (m_FirstOpen)
            {
                for (int i = 0; i < themeInfos.Count; ++i)
                {
                    PartySceneEntry sceneEntry = PartyLogic.partyLogic.PartyData.GetSceneDataById(themeInfos[i].entryId);
                    if (sceneEntry != null)
                    {
                        // Items are created in sorted order under m_Root, so display order follows
                        // the sort. Each entryId must appear once, since Dictionary.Add throws on
                        // a repeated key.
                        GameObject itemObj = Instantiate(m_SceneItemPreb);
                        itemObj.transform.SetParent(m_Root);
                        GlobalFunc.InitialRectTransform(itemObj.GetComponent<RectTransform>());
                        UIPartySelectItem uiSelectItem = itemObj.GetComponent<UIPartySelectItem>();
                        m_SelectItemList.Add(themeInfos[i].entryId, uiSelectItem);
                        uiSelectItem.Init(sceneEntry.Id, sceneEntry, this);
                        uiSelectItem.SetPartyThemInfo(themeInfos[i].totalPopularoty);
                        m_FirstOpen = false;
                    }
                }
            }
            else
            {
                for (int i = 0; i < themeInfos.Count; ++i)
                {
                    // Later lists only update items already built; a theme absent from the first
                    // build gets no item.
                    if (m_SelectItemList.ContainsKey(themeInfos[i].entryId))
                    {
                        m_SelectItemList[themeInfos[i].entryId].SetPartyThemInfo(themeInfos[i].totalPopularoty);
                        m_SelectItemList[themeInfos[i].entryId].ResetClickState();
                    }
                }
            }
        }
    }

    private void OnHandlePartyTotalActivityChangedNtf(int total)
    {
        // A total-activity change is applied to every item that reports IsOpen.
        foreach (var uiSelectItem in m_SelectItemList)
        {
            if (uiSelectItem.Value.IsOpen)
            {
                uiSelectItem.Value.SetPartyThemInfo(total);
            }
        }
    }

    protected override void OnDoEnable()
    {
        EventManager.AddL2UEventListener<PartyThemeListNtf>("Party_PartyThemeListNtf", OnHandlePartyThemeListRsp);
        EventManager.AddL2UEventListener<int>("Party_PartyTotalActivityChangedNtf", OnHandlePartyTotalActivityChangedNtf);
        EventManager.AddL2UEventListener("Party_JoinPartyLobby", OnHandleJoinPartyLobby);
    }

    protected override void OnDoDisable()
    {
        EventManager.RemoveL2UEventListener<PartyThemeListNtf>("Party_PartyThemeListNtf", OnHandlePartyThemeListRsp);
        EventManager.RemoveL2UEventListener<int>("Party_PartyTotalActivityChangedNtf", OnHandlePartyTotalActivityChangedNtf);
        EventManager.RemoveL2UEventListener("Party_JoinPartyLobby", OnHandleJoinPartyLobby);
    }


    private void OnHandleJoinPartyLobby()
    {
        UIManager.ShowUISync(EWndID.UI_PartyHall, m_SceneId, EWndID.UI_PartySelect);
    }
}
