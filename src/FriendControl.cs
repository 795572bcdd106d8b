/*
 * Lists the friends and strangers kept in FriendLogic's shared dictionaries and drives a private
 * chat with the entry chosen in CurId. PrepareToShow attaches the operate panel and adds five L2U
 * listeners, and AlreadyHide removes exactly the same set, so the two lists must be changed
 * together. Every listener ends in RefreshList, which rebuilds the pooled FriendElem rows from
 * both dictionaries. RefreshUI can add a new stranger entry straight into
 * FriendLogic.WrapStrangers, which makes the entry visible to the rest of the game.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;

/// <summary>
/// The friend window: the friends and strangers the player talks with, newest talk first, and the
/// private chat with the one chosen (CurId). Opened with a FriendInfo it starts a chat with that
/// player, who becomes a stranger entry if not a friend. The operate panel opens over it.
/// </summary>
public class FriendControl : UIWindow
{
    [SerializeField]
    private PrivateChatControl m_PrivateChatControl;
    [SerializeField]
    private FriendElem m_FriendElemPrefab;
    [SerializeField]
    private Transform m_ListParent;

    private List<FriendElem> m_Elems = new List<FriendElem>();

    public ulong CurId { get; private set; }

    protected override void PrepareToShow(object uiData)
    {
        CommonUI.Instance.OperatePanel.RegisterAttach(UICanvas.transform);
        EventManager.AddL2UEventListener<GetFriendListRsp>("L2U_Friend_GetFriendListRsp", OnHandleGetFriendListRsp);
        EventManager.AddL2UEventListener<ulong>("L2U_Friend_AddFriendNtf", OnHandleFriendChange);
        EventManager.AddL2UEventListener<ulong>("L2U_Friend_RemoveFriendNtf", OnHandleFriendChange);
        EventManager.AddL2UEventListener<ulong>("L2U_Friend_FriendInfoChangeNtf", OnHandleFriendChange);
        EventManager.AddL2UEventListener<ulong, ChatInfo>("L2U_Friend_PrivateChatNtf", OnHandlePrivateChatNtf);
        // The listeners are added before the requests go out, so the friend list answer that
        // arrives later through L2U_Friend_GetFriendListRsp redraws the list. The requests are
        // sent only on the first opening after ClearLogicData.
        if (!FriendLogic.Instance.HasInitFriendData)
            FriendLogic.Instance.LoadFriendData();
        FriendInfo info = uiData as FriendInfo;
        if (info != null)
            RefreshUI(info);
        else
            RefreshList();
    }

    protected override void AlreadyHide()
    {
        CommonUI.Instance.OperatePanel.UnRegisterAttach(UICanvas.transform);
        EventManager.RemoveL2UEventListener<GetFriendListRsp>("L2U_Friend_GetFriendListRsp", OnHandleGetFriendListRsp);
        EventManager.RemoveL2UEventListener<ulong>("L2U_Friend_AddFriendNtf", OnHandleFriendChange);
        EventManager.RemoveL2UEventListener<ulong>("L2U_Friend_RemoveFriendNtf", OnHandleFriendChange);
        EventManager.RemoveL2UEventListener<ulong>("L2U_Friend_FriendInfoChangeNtf", OnHandleFriendChange);
        EventManager.RemoveL2UEventListener<ulong, ChatInfo>("L2U_Friend_PrivateChatNtf", OnHandlePrivateChatNtf);
    }

    public void RefreshUI(FriendInfo info)
    {
        WrapFriendInfo wrap;
        // The lookup tries friends first, then strangers. Only a player found in neither gets a
        // new stranger entry, so the Add call never meets an existing key. That entry is stamped
        // with the current time, so it sorts to the top.
        if (!FriendLogic.Instance.WrapFriends.TryGetValue(info.id, out wrap) && !FriendLogic.Instance.WrapStrangers.TryGetValue(info.id, out wrap))
        {
            wrap = new WrapFriendInfo();
            wrap.friendInfo = info;
            wrap.timeStamp = Time.realtimeSinceStartup;
            FriendLogic.Instance.WrapStrangers.Add(info.id, wrap);
        }
        // CurId is set before RefreshList so that the row for this player is the one marked
        // Checked.
        CurId = info.id;
        wrap.isReaded = true;
        m_PrivateChatControl.gameObject.SetActive(true);
        m_PrivateChatControl.RefreshUI(wrap);
        RefreshList();
    }

    private void RefreshList()
    {
        List<WrapFriendInfo> wraps = new List<WrapFriendInfo>(FriendLogic.Instance.WrapFriends.Values);
        wraps.AddRange(FriendLogic.Instance.WrapStrangers.Values);
        // The sort is newest first: an entry stamped 12.5 comes before one stamped 3.0, whether it
        // is a friend or a stranger.
        wraps.Sort((a, b) => b.timeStamp.CompareTo(a.timeStamp));
        for (int i = 0; i < wraps.Count; ++i)
        {
            if (i >= m_Elems.Count)
            {
                GameObject go = Instantiate(m_FriendElemPrefab.gameObject);
                go.transform.SetParent(m_ListParent);
                go.transform.localScale = Vector3.one;
                FriendElem elem = go.GetComponent<FriendElem>();
                elem.OnClickAction = OnClickElem;
                m_Elems.Add(elem);
            }
            m_Elems[i].gameObject.SetActive(true);
            m_Elems[i].RefreshUI(wraps[i]);
            // Exactly the rows whose id equals CurId are checked. Before any chat is chosen, CurId
            // is 0.
            m_Elems[i].Checked = wraps[i].friendInfo.id == CurId;
        }
        for (int i = wraps.Count; i < m_Elems.Count; ++i)
            m_Elems[i].gameObject.SetActive(false);
    }

    private void OnClickElem(FriendElem elem)
    {
        WrapFriendInfo wrap;
        // A click on a row whose player is no longer in either dictionary does nothing.
        if (FriendLogic.Instance.WrapFriends.TryGetValue(elem.Id, out wrap) || FriendLogic.Instance.WrapStrangers.TryGetValue(elem.Id, out wrap))
            RefreshUI(wrap.friendInfo);
    }

    private void OnHandleGetFriendListRsp(GetFriendListRsp rsp)
    {
        RefreshList();
    }

    private void OnHandleFriendChange(ulong id)
    {
        RefreshList();
    }

    /// <summary>
    /// A line with the player the private chat shows goes there, read at once.
    /// </summary>
    private void OnHandlePrivateChatNtf(ulong id, ChatInfo chat)
    {
        WrapFriendInfo wrap;
        // For any other player, FriendLogic has already marked the entry unread and moved its
        // timestamp before broadcasting, so the RefreshList below only redraws it at the top.
        if (id == CurId && (FriendLogic.Instance.WrapFriends.TryGetValue(id, out wrap) || FriendLogic.Instance.WrapStrangers.TryGetValue(id, out wrap)))
        {
            wrap.isReaded = true;
            m_PrivateChatControl.HandleChatNtf(chat);
        }
        RefreshList();
    }

    public void OnClickCloseBtn()
    {
        UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_Friend);
    }
}
