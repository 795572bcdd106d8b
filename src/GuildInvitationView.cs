/*
 * Shows the friend list used to invite players into the dance group. Showing the panel or pressing
 * refresh hides all rows and sends GetFriendListReq. The reply arrives through a listener that
 * exists only while the panel is enabled, and it rebuilds the rows from a pool that only grows.
 * The panel also records, per player id, when that player was last invited, so rows can refuse
 * repeat invites within m_InviteInterval seconds; expired records are removed each time the panel
 * is enabled.
 */
using System;
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 列表容器(邀请好友列表)
/// 使用之前需要初始化
/// </summary>
public class GuildInvitationView : MonoBehaviour
{
    [SerializeField] PageScrollRect m_PageScrollRect;
    [SerializeField] GameObject m_FriendElem;
    [SerializeField] RectTransform m_ElemsContainer;

    /// <summary>
    /// key是玩家id，value是最后一次邀请的时间
    /// </summary>
    private Dictionary<ulong, DateTime> m_InvitationTime = new Dictionary<ulong, DateTime>();
    
    /// <summary>
    /// Example: a player invited at time t cannot be invited again until t plus 3 seconds.
    /// </summary>
    private int m_InviteInterval = 3; // 邀请间隔，单位：秒

    private List<GuildInvitationItem> m_Elems;
    private List<Protocols.FriendInfo> m_FriendInfos;

    public GuildInvitationView()
    {
        m_Elems = new List<GuildInvitationItem>();
        m_FriendInfos = new List<FriendInfo>();
    }

    public void ShowView()
    {
        SetViewVisible(true);
        OnRefreshBtnClick();
    }


    /// <summary>
    /// 检查玩家是否已过邀请间隔
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    public bool CanInvite(ulong playerId)
    {
        if (m_InvitationTime.ContainsKey(playerId))
        {
            // DateTime.Now is local time, so the interval is measured by this device's clock.
            TimeSpan deltaInviteTime = DateTime.Now.Subtract(m_InvitationTime[playerId]);
            return deltaInviteTime.TotalSeconds >= m_InviteInterval;
        }

        return true;
    }

    /// <summary>
    /// 记录玩家被邀请的时间
    /// </summary>
    public void MarkPlayerInvited(ulong playerId)
    {
        if (m_InvitationTime.ContainsKey(playerId))
        {
            m_InvitationTime[playerId] = DateTime.Now;
        }
        else
        {
            m_InvitationTime.Add(playerId, DateTime.Now);
        }
        
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void OnCloseBtnClick()
    {
        SetViewVisible(false);
    }
    

    /// <summary>
    /// 刷新按钮
    /// </summary>
    public void OnRefreshBtnClick()
    {
        HideAllItems();
        RequestInviteeList();
    }


    /// <summary>
    /// 设置界面是否显示
    /// </summary>
    /// <param name="flag"></param>
    private void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
        if (visible == false)
        {
            HideAllItems();
        }
    }

    private void InitItemList(List<Protocols.FriendInfo> itemInfoList)
    {
        if (itemInfoList == null)
            return;
        HideAllItems();
        // The list is kept by reference so that Process_FriendInfoChangeNtf can patch entries
        // later.
        m_FriendInfos = itemInfoList;
        // Only the missing rows are created. Example: with 4 pooled rows and 6 friends, two rows
        // are instantiated. Rows are never destroyed.
        for (int i = m_Elems.Count; i < itemInfoList.Count; i++)
        {
            GameObject obj = Instantiate(m_FriendElem);
            m_Elems.Add(obj.GetComponent<GuildInvitationItem>());
        }
        for (int i = 0; i < itemInfoList.Count; i++)
        {
            // Friends who are offline or already in the same dance group are skipped, and their
            // rows stay hidden. The row index still equals the friend index, so visible rows are
            // not packed together.
            if (itemInfoList[i].isInSameDanceGroup || !itemInfoList[i].isOnline)
                continue;

            GuildInvitationItem classmateItem = m_Elems[i];

            Transform trans = classmateItem.gameObject.transform;
            // The parent and transform are set on every show because newly instantiated rows start
            // without a parent.
            trans.SetParent(m_ElemsContainer);
            GlobalFunc.InitialTransform(trans);

            classmateItem.InitItem(i, itemInfoList[i], this);
            classmateItem.SetViewVisible(true);
        }
    }

    private void HideAllItems()
    {
        foreach (GuildInvitationItem item in m_Elems)
        {
            item.SetViewVisible(false);
        }
    }


    private void RequestInviteeList()
    {
        GetFriendListReq req = new GetFriendListReq();
        ClientNet.SendMessage(req);
    }

    /************************************************************************/
    /* Unity 机能函数                                                        */
    /************************************************************************/

    private void OnEnable()
    {
        // Replies that arrive while the panel is disabled have no listener and are ignored.
        EventManager.AddL2UEventListener<GetFriendListRsp>(EventNameDefine.L2U_Friend_GetFriendListRsp, Process_GetFriendListRsp);
        EventManager.AddL2UEventListener<ulong>(EventNameDefine.L2U_Friend_FriendInfoChangeNtf, Process_FriendInfoChangeNtf);
        CheckInviteTime();
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener<GetFriendListRsp>(EventNameDefine.L2U_Friend_GetFriendListRsp, Process_GetFriendListRsp);
        EventManager.RemoveL2UEventListener<ulong>(EventNameDefine.L2U_Friend_FriendInfoChangeNtf, Process_FriendInfoChangeNtf);
        HideAllItems();
    }

    private void Process_GetFriendListRsp(GetFriendListRsp rsp)
    {
        InitItemList(rsp.listFriend);
    }

    private void Process_FriendInfoChangeNtf(ulong roleId)
    {
        if (m_FriendInfos != null)
        {
            for (int i = 0; i < m_FriendInfos.Count; i++)
            {
                if (m_FriendInfos[i].id == roleId)
                {
                    // The entry is replaced with FriendLogic.Instance.WrapFriends for this id, and
                    // then the whole list is rebuilt.
                    m_FriendInfos[i] = FriendLogic.Instance.WrapFriends[roleId].friendInfo;
                    InitItemList(m_FriendInfos);
                }
            }
        }
    }

    private void CheckInviteTime()
    {
        // The keys are copied first because removing entries from a dictionary while enumerating
        // it throws.
        List<ulong> inviteIdList = new List<ulong>(m_InvitationTime.Keys);
        if (inviteIdList.Count > 0)
        {
            for (int i = 0; i < inviteIdList.Count; i++)
            {
                ulong id = inviteIdList[i];
                DateTime time = m_InvitationTime[id];

                if (DateTime.Now.Subtract(time).TotalSeconds >= m_InviteInterval)
                {
                    m_InvitationTime.Remove (id);
                }
            }
        }
    }

}
