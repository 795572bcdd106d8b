/*
 * Shows a pooled list of friend rows, filtered by sex, for picking a player in an auction screen.
 * ShowView stores the filter, loads friend data if needed, and rebuilds the rows from
 * FriendLogic's WrapFriends. While the view is enabled, friend events rebuild, update, add or park
 * single rows. Shown rows are kept by player id in m_ItemList, and parked rows wait under
 * m_UnActiveLayout in m_UnActiveList for CreateFriendItem to reuse. SelectPlayer passes a chosen
 * friend on to the AuctionView.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;

public class AuctionFriendView : MonoBehaviour
{
    [SerializeField]
    private GameObject m_AuctionFriendItemPreb;

    [SerializeField]
    private Transform m_Layout;
    [SerializeField]
    private Transform m_UnActiveLayout;

    [SerializeField]
    private AuctionView m_AuctionView;
    /// <summary>
    /// ESex.Other shows every friend; any other value shows only friends whose sex matches.
    /// </summary>
    private ESex m_Sex;

    private Dictionary<ulong, AuctionFriendItem> m_ItemList = new Dictionary<ulong, AuctionFriendItem>();
    private List<AuctionFriendItem> m_UnActiveList = new List<AuctionFriendItem>();

    public void ShowView(ESex sex)
    {
        m_Sex = sex;
        if (!FriendLogic.Instance.HasInitFriendData)
        {
            FriendLogic.Instance.LoadFriendData();
        }

        // Checked again after loading: if data is still not initialised, no rows are built here
        // and the list waits for the GetFriendListRsp event, whose listener is added when
        // SetActive(true) enables the view.
        if (FriendLogic.Instance.HasInitFriendData)
        {
            RefreshUI();
        }

        gameObject.SetActive(true);
    }

    public void HideView()
    {
        gameObject.SetActive(false);
    }

    public void SelectPlayer(FriendInfo info)
    {
        m_AuctionView.SelectPlayerInfo(info);
    }

    void ChangeFrendItem(ulong playerId)
    {
        var infoList = FriendLogic.Instance.WrapFriends;
        if (infoList.ContainsKey(playerId))
        {
            var info = infoList[playerId].friendInfo;
            // Only rows already shown are updated, so changes to a friend the filter hides are
            // ignored.
            if (m_ItemList.ContainsKey(playerId))
            {
                m_ItemList[playerId].InitItem(info);
            }
        }
    }

    void AddFrendItem(ulong playerId)
    {
        var infoList = FriendLogic.Instance.WrapFriends;
        if (infoList.ContainsKey(playerId))
        {
            var info = infoList[playerId].friendInfo;
            // Uses the same filter as GetCurSexList, so an added friend appears only if a rebuild
            // would also show it.
            if (m_Sex == ESex.Other || info.sex == m_Sex)
            {
                CreateFriendItem(info);
            }
        }
    }

    void RemoveFriendItem(ulong playerId)
    {
        if (m_ItemList.ContainsKey(playerId))
        {
            var item = m_ItemList[playerId];
            // The row is not destroyed but parked for reuse by CreateFriendItem.
            item.transform.SetParent(m_UnActiveLayout);
            m_UnActiveList.Add(item);
            m_ItemList.Remove(playerId);
        }
    }

    List<WrapFriendInfo> GetCurSexList()
    {
        var curSexList = new List<WrapFriendInfo>();        
        var friendList = new List<WrapFriendInfo>(FriendLogic.Instance.WrapFriends.Values);
        for (var i = 0; i < friendList.Count; i++)
        {
            if (m_Sex == ESex.Other || friendList[i].friendInfo.sex == m_Sex)
            {
                curSexList.Add(friendList[i]);
            }
        }
        return curSexList;
    }

    void ClearAllFriendElem()
    {
        // Every shown row joins the pool, then every pooled row is reparented, including rows
        // already parked.
        m_UnActiveList.AddRange(m_ItemList.Values);
        for (var i = 0; i < m_UnActiveList.Count; i++)
        {
            m_UnActiveList[i].gameObject.transform.SetParent(m_UnActiveLayout);
        }

        m_ItemList.Clear();
    }

    /// <summary>
    /// The response argument is not read; it lets the method serve as the GetFriendListRsp
    /// listener.
    /// </summary>
    void RefreshUI(GetFriendListRsp rsp = null)
    {
        var curSexList = GetCurSexList();
        if (curSexList == null)
        {
            return;
        }

        ClearAllFriendElem();
        for (var i = 0; i < curSexList.Count; i++)
        {
            var info = curSexList[i].friendInfo;
            CreateFriendItem(info);
        }
    }

    void CreateFriendItem(FriendInfo info)
    {
        AuctionFriendItem item;
        // A parked row is reused before a new prefab instance is made.
        if (m_UnActiveList.Count > 0)
        {
            item = m_UnActiveList[0];
            m_UnActiveList.RemoveAt(0);
            item.transform.SetParent(m_Layout);
        }
        else
        {
            var go = GameObject.Instantiate(m_AuctionFriendItemPreb);
            go.transform.SetParent(m_Layout);
            GlobalFunc.InitialRectTransform(go.GetComponent<RectTransform>());
            item = go.GetComponent<AuctionFriendItem>();
            item.Attahch(this);
        }

        // The row is registered and shown only when the AuctionFriendItem component was found.
        if (item != null)
        {
            // Dictionary.Add throws on a duplicate id, so an id must not already have a row;
            // RefreshUI clears all rows first.
            m_ItemList.Add(info.id, item);
            item.InitItem(info);
            item.SetViewVisible(true);
        }
    }

    /// <summary>
    /// Listeners exist only while enabled, so a hidden view ignores friend events; OnDisable
    /// removes the same four handlers.
    /// </summary>
    void OnEnable()
    {
        EventManager.AddL2UEventListener<GetFriendListRsp>("L2U_Friend_GetFriendListRsp", RefreshUI);
        EventManager.AddL2UEventListener<ulong>("L2U_Friend_FriendInfoChangeNtf", ChangeFrendItem);
        EventManager.AddL2UEventListener<ulong>("L2U_Friend_AddFriendNtf", AddFrendItem);
        EventManager.AddL2UEventListener<ulong>("L2U_Friend_RemoveFriendNtf", RemoveFriendItem);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<GetFriendListRsp>("L2U_Friend_GetFriendListRsp", RefreshUI);
        EventManager.RemoveL2UEventListener<ulong>("L2U_Friend_FriendInfoChangeNtf", ChangeFrendItem);
        EventManager.RemoveL2UEventListener<ulong>("L2U_Friend_AddFriendNtf", AddFrendItem);
        EventManager.RemoveL2UEventListener<ulong>("L2U_Friend_RemoveFriendNtf", RemoveFriendItem);
    }
}
