/*
 * Runs a carousel of candidate cards for the couple date. RefreshView lays out one
 * SelectCoupleItem per LoverAttr, reusing pooled cards parked under m_UnActiveRoot, and
 * Arrangement fans them out around a centered card. There are two modes: server candidates, paged
 * by requesting pages through ActivityLogic, and online friends, paged locally from FriendLogic.
 * Server-mode data is kept in m_Cache and m_CachePage so cancelling friend mode can restore it.
 * Both modes write the shown page into the activity data's PlayerLoverDateListRsp, which each card
 * reads to set its buttons.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class SelectCoupleView : MonoBehaviour
{
    [SerializeField] private SelectCoupleItem m_SampleCoupleElemPrefab;
    [SerializeField] private CoupleIdentifyView m_CoupleIdentifyView;
    [SerializeField] private Transform m_UnActiveRoot;
    [SerializeField] private RectTransform m_ItemContainer;

    /// <summary>
    /// Pool of cards not currently shown, parked under m_UnActiveRoot.
    /// </summary>
    private List<SelectCoupleItem> m_UnActiveFriendElems = new List<SelectCoupleItem>();

    /// <summary>
    /// Public because each card looks up its own index and the total count here.
    /// </summary>
    public List<SelectCoupleItem> m_FriendElems = new List<SelectCoupleItem>();

    // 是否自动滚动到最后
    private bool m_MoveLast = false;

    // 两个相邻Item间的距离x轴偏移
    private float stepX = 30f;

    /// <summary>
    /// The last server-mode list, restored by OnCancelInviteFrined.
    /// </summary>
    private List<LoverAttr> m_Cache = new List<LoverAttr>();

    /// <summary>
    /// The server-mode page data matching m_Cache.
    /// </summary>
    private PlayerLoverDateListRsp m_CachePage = new PlayerLoverDateListRsp();

    /// <summary>
    /// One-based page number used only in friend mode.
    /// </summary>
    private int m_CurPage = 1;

    private bool m_IsFriend = false;

    private void OnEnable()
    {
        EventManager.AddU2UEventListener<ulong>("U2U_PlayerCoupleDateStateUpdate", HandlePlayerCoupleDateStateUpdate);
        EventManager.AddU2UEventListener<GetFriendListRsp>("L2U_Friend_GetFriendListRsp", OnHandleGetFriendList);
    }

    private void OnDisable()
    {
        EventManager.RemoveU2UEventListener<ulong>("U2U_PlayerCoupleDateStateUpdate", HandlePlayerCoupleDateStateUpdate);
        EventManager.RemoveU2UEventListener<GetFriendListRsp>("L2U_Friend_GetFriendListRsp", OnHandleGetFriendList);
    }
    
    /// <summary>
    /// Reads friends from FriendLogic, not from the rsp argument, which is why the paging methods
    /// pass null. It keeps online friends whose sex differs from the player's and whose level meets
    /// the activity open level.
    /// </summary>
    private void OnHandleGetFriendList(GetFriendListRsp rsp)
    {
        SetLocation(false);
        var friends = new List<WrapFriendInfo>(FriendLogic.Instance.WrapFriends.Values);
        var loversFriends = new List<LoverAttr>();
        for (int i = 0; i < friends.Count; i++)
        {
            if(!friends[i].friendInfo.isOnline)
                continue;
            if(friends[i].friendInfo.sex == GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex)
                continue;
            if (friends[i].friendInfo.level < ServerSetting.LoverDateSetting.activityOpenLevel)
                continue;
            LoverAttr friend = new LoverAttr();
            friend.RoleId = friends[i].friendInfo.id;
            friend.Name = friends[i].friendInfo.name;
            friend.HeadIcon = friends[i].friendInfo.headIcon;
            friend.Sex = (int)friends[i].friendInfo.sex;
            friend.Level = friends[i].friendInfo.level;
            friend.IsVIP = friends[i].friendInfo.isVIP? 1: 0;
            friend.VIPLevel = friends[i].friendInfo.vipLevel;
            friend.Location = friends[i].friendInfo.location;
            friend.Birthday = friends[i].friendInfo.birthday;
            loversFriends.Add(friend);
        }

        // With no matching friend, only a tip is shown and the current cards stay as they are.
        if (loversFriends.Count == 0)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Couple_NoFriends"));
            return;
        }
        
        ReadyToShowFriend(loversFriends);
    }

    
    //组织数据
    private void ReadyToShowFriend(List<LoverAttr> lovers)
    {
        int loversNum = lovers.Count;
        // Ceiling division: 12 friends at 5 per page gives (12 + 4) / 5 = 3 pages. Zero friends
        // gives 0, which is raised to 1.
        int totalPage = (loversNum + ServerSetting.LoverDateSetting.loversPerPage - 1) / ServerSetting.LoverDateSetting.loversPerPage;
        totalPage = totalPage != 0 ? totalPage : 1;

        PlayerLoverDateListRsp loverData = new PlayerLoverDateListRsp();
        List<LoverAttr> loversThisPage = new List<LoverAttr>();
        // For page 3 of 12 friends at 5 per page, begin is 10 and end is 14, clamped to 11, so 2
        // cards show.
        int beginIndex = (m_CurPage - 1) * ServerSetting.LoverDateSetting.loversPerPage;
        int endIndex = beginIndex + ServerSetting.LoverDateSetting.loversPerPage - 1;
        endIndex = endIndex < loversNum ? endIndex : loversNum - 1;
        for (int i = beginIndex; i <= endIndex; i++)
        {
            loversThisPage.Add(lovers[i]);
        }
        loverData.lovers = loversThisPage;
        loverData.curPage = m_CurPage;
        loverData.total = totalPage;
        
        // Stored so the cards' RefreshNextButtons sees this page's number and total.
        ActivityLogic.Instance.GetActivityData().PlayerLoverDateListRsp = loverData;
        RefreshView(loverData.lovers, true);
    }

    public void OnCancelInviteFrined()
    {
        ActivityLogic.Instance.GetActivityData().PlayerLoverDateListRsp = m_CachePage;
        RefreshView(m_Cache, false);
    }

    /// <summary>
    /// Only server-mode calls update the cache, so friend mode can be cancelled back to the last
    /// server list and page.
    /// </summary>
    public void RefreshView(List<LoverAttr> lovers, bool isFriend = false)
    {
        this.m_IsFriend = isFriend;
        if (!isFriend)
        {
            this.m_Cache = lovers;
            this.m_CachePage = ActivityLogic.Instance.GetActivityData().PlayerLoverDateListRsp; 
        }
        ClearAllElem();
        CheckCreateFriendElem(lovers, m_ItemContainer);
    }

    /// <summary>
    /// 设置是否自动滚动到最后个
    /// </summary>
    /// <param name="moveLast"></param>
    public void SetLocation(bool moveLast)
    {
        this.m_MoveLast = moveLast;
    }

    /// <summary>
    /// 清除所有的好友对象
    /// </summary>
    private void ClearAllElem()
    {
        // Moves every shown card into the pool and reparents the whole pool under m_UnActiveRoot,
        // leaving m_FriendElems empty.
        m_UnActiveFriendElems.AddRange(m_FriendElems);
        for (int i = 0; i < m_UnActiveFriendElems.Count; i++)
        {
            m_UnActiveFriendElems[i].gameObject.transform.SetParent(m_UnActiveRoot);
        }
        m_FriendElems.Clear();
    }
    
    /// <summary>
    /// 检查并创建好友对象
    /// </summary>
    private void CheckCreateFriendElem(List<LoverAttr> lovers, RectTransform parent)
    {
        // Starts at m_FriendElems.Count, which is 0 after ClearAllElem. It takes cards from the
        // front of the pool and instantiates only when the pool is empty. The view is set before
        // LoverAttr because the setter and the button refresh use it.
        for (int i = m_FriendElems.Count; i < lovers.Count; i++)
        {
            SelectCoupleItem item;
            if (m_UnActiveFriendElems.Count > 0)
            {
                item = m_UnActiveFriendElems[0];
                m_UnActiveFriendElems.RemoveAt(0);
                item.transform.SetParent(parent);
            }
            else
            {
                GameObject go = Instantiate(m_SampleCoupleElemPrefab.gameObject);
                go.transform.SetParent(parent);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                item = go.GetComponent<SelectCoupleItem>();
            }
            item.transform.SetAsFirstSibling();
            item.SelectCoupleView = this;
            item.LoverAttr = lovers[i];
            m_FriendElems.Add(item);
        }
        
        // Run after all cards are added, since each card compares its index with the full count.
        for (int i = 0; i < m_FriendElems.Count; i++)
        {
            m_FriendElems[i].RefreshNextButtons(m_IsFriend);
        }

        if (m_FriendElems.Count == 0)
            return;
        // Centers the last card when stepping back from a later page, otherwise the first.
        if (m_MoveLast)
            Arrangement(m_FriendElems.Count - 1);
        else
            Arrangement(0);
    }
    /// <summary>
    /// Calling SetAsFirstSibling moving outwards from the center leaves the farthest cards first in
    /// sibling order, so they are drawn behind. For 5 cards centered on 2, the calls go 2, 1, 3, 0,
    /// 4 and the final order is 4, 0, 3, 1, 2, with 2 drawn on top.
    /// </summary>
    public void Arrangement(int m_CurIndex)
    {
        m_FriendElems[m_CurIndex].transform.SetAsFirstSibling();
        m_FriendElems[m_CurIndex].SetBlockingVisible(false);
        for (int i = 1; i < m_FriendElems.Count; i++)
        {
            int a = m_CurIndex - i;
            if (a >= 0 && a < m_FriendElems.Count)
            {
                m_FriendElems[a].transform.SetAsFirstSibling();
                m_FriendElems[a].SetBlockingVisible(true);
            }
            a = m_CurIndex + i;
            if (a >= 0 && a < m_FriendElems.Count)
            {
                m_FriendElems[a].transform.SetAsFirstSibling();
                m_FriendElems[a].SetBlockingVisible(true);
            }
        }
        for (int i = 0; i < m_FriendElems.Count; i++)
        {
            // Offsets each card by 30 per step from the center and shrinks it by 0.05 per step, so
            // a card two steps away sits at ±60 with scale 0.9.
            m_FriendElems[i].transform.localPosition = new Vector3((i - m_CurIndex) * stepX, 0, 0);
            var scale = 1 - Mathf.Abs(i - m_CurIndex) * 0.05f;
            m_FriendElems[i].transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    /// <summary>
    /// 退出按钮
    /// </summary>
    public void OnClickQuitBtn()
    {
        CoupleDateControl.Instance.Quit();
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public void OnClose()
    {
        this.gameObject.SetActive(false);
        // Hides this view and plays the effect on the identify view.
        m_CoupleIdentifyView.ShowEffect();
    }

    private void HandlePlayerCoupleDateStateUpdate(ulong roleId)
    {
        // Each role id is recorded once; repeated updates for the same id are ignored. Only the
        // matching card refreshes its date button.
        if (!CoupleDateLogic.Instance.m_InvitedElems.Contains(roleId))
        {
            CoupleDateLogic.Instance.m_InvitedElems.Add(roleId);
            for (int i = 0; i < m_FriendElems.Count; i++)
            {
                if (m_FriendElems[i].LoverAttr.RoleId == roleId)
                {
                    m_FriendElems[i].RefreshDateButtonStatus();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 下一个按钮
    /// </summary>
    /// <param name="item"></param>
    public void OnClickNextBtn(SelectCoupleItem item)
    {
        int index = m_FriendElems.IndexOf(item);
        if (index < m_FriendElems.Count - 1)
        {
            Arrangement(index + 1);
        }
    }
    
    /// <summary>
    /// 上一个按钮
    /// </summary>
    public void OnClickPreBtn(SelectCoupleItem item)
    {
        // On the first card, friend mode steps the local page back and rebuilds it. Server mode
        // requests the previous page only when the current page is above 1, and asks for the new
        // page to center its last card.
        int index = m_FriendElems.IndexOf(item);
        if (index > 0)
        {
            Arrangement(index - 1);
        }
        else if(index == 0)
        {
            if (m_IsFriend)
            {
                m_CurPage--;
                SetLocation(true);
                OnHandleGetFriendList(null);
            }
            else
            {
                PlayerLoverDateListRsp m_PlayerLoverDateListRsp = ActivityLogic.Instance.GetActivityData().PlayerLoverDateListRsp;
                if (m_PlayerLoverDateListRsp.curPage > 1)
                {
                    SetLocation(true);
                    ActivityLogic.Instance.SendPlayerLoverDateListReq(m_PlayerLoverDateListRsp.curPage - 1);
                }
            }
        }
    }

    public void OnClickNextGroup()
    {
        PlayerLoverDateListRsp m_PlayerLoverDateListRsp = ActivityLogic.Instance.GetActivityData().PlayerLoverDateListRsp;
        // On the last page only a tip is shown. Otherwise friend mode pages locally and server
        // mode requests the next page, centering its first card.
        if (m_PlayerLoverDateListRsp.curPage == m_PlayerLoverDateListRsp.total)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Couple_NoMoreFitLovers"));
            return;
        }

        SetLocation(false);
        if (m_IsFriend)
        {
            m_CurPage++;
            OnHandleGetFriendList(null);
        }
        else
        {
            ActivityLogic.Instance.SendPlayerLoverDateListReq(ActivityLogic.Instance.GetActivityData().PlayerLoverDateListRsp.curPage + 1);
        }
    }
}
