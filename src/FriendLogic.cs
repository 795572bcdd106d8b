/*
 * Holds the player's social lists as dictionaries keyed by role id: friends, strangers met in
 * private chat, and the black list. It also keeps nearby players keyed by user id. Server messages
 * registered in RegistLogicMsg update these dictionaries and then broadcast L2U events, which
 * windows such as FriendControl redraw from. A WrapFriendInfo moves between dictionaries as one
 * object, so its chats and read flag go with it: adding a friend takes it out of strangers and
 * blacks, and blacking takes it out of friends and strangers. ClearLogicData empties everything,
 * so the next window opening reloads from the server.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;

/// <summary>
/// The player's friends, black list, strangers met in private chat and nearby players. Each
/// private message goes to the other party's entry (friend, else stranger), unread until seen.
/// </summary>
public class FriendLogic : LogicModule
{
    /// <summary>
    /// The single instance is created on the first read of Instance and kept for the rest of the
    /// program.
    /// </summary>
    private static FriendLogic s_FriendLogic;

    private Dictionary<ulong, WrapFriendInfo> m_WrapFriends = new Dictionary<ulong, WrapFriendInfo>();
    private Dictionary<ulong, WrapFriendInfo> m_WrapStrangers = new Dictionary<ulong, WrapFriendInfo>();
    private Dictionary<ulong, WrapFriendInfo> m_WrapBlacks = new Dictionary<ulong, WrapFriendInfo>();
    private Dictionary<string, MomoFriendInfo> m_MomoFriends = new Dictionary<string, MomoFriendInfo>();
    private List<NearPlayerInfo> m_NearPlayers = new List<NearPlayerInfo>();
    private LocationLinkData m_LocationLinkData = new LocationLinkData();

    public static FriendLogic Instance
    {
        get
        {
            if (s_FriendLogic == null)
                s_FriendLogic = new FriendLogic();
            return s_FriendLogic;
        }
    }

    /// <summary>
    /// These properties hand out the live dictionaries themselves, so callers such as
    /// FriendControl, which adds strangers directly, change the same data these handlers use.
    /// </summary>
    public Dictionary<ulong, WrapFriendInfo> WrapFriends { get { return m_WrapFriends; } }
    public Dictionary<ulong, WrapFriendInfo> WrapStrangers { get { return m_WrapStrangers; } }
    public Dictionary<ulong, WrapFriendInfo> WrapBlacks { get { return m_WrapBlacks; } }
    public Dictionary<string, MomoFriendInfo> MomoFriends { get { return m_MomoFriends; } }
    public LocationLinkData LocationLinkData { get { return m_LocationLinkData; } }

    // 好友列表已从服务器取得
    public bool HasInitFriendData { get; private set; }

    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_GET_FRIEND_LIST_RSP, OnHandleGetFriendListRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_GET_BLACK_LIST_RSP, OnHandleGetBlackListRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ADD_FRIEND_NTF, OnHandleAddFriendNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_REMOVE_FRIEND_NTF, OnHandleRemoveFriendNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_FRIEND_INFO_CHANGE_NTF, OnHandleFriendInfoChangeNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ADD_BLACK_RSP, OnHandleAddBlackRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_REMOVE_BLACK_RSP, OnHandleRemoveBlackRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_NEARBY_ROLEINFO_RSP, OnHandleNearbyRoleInfoRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_BE_APPLY_ADD_FRIEND_NTF, OnHandleBeApplyAddFriendNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_FRIEND_CHANGE_REMARK_NAME_RSP, OnHandleChangeRemarkNameRsp);
        // The three failure responses only show their error as a bubble tip and leave every list
        // unchanged.
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_APPLY_ADD_FRIEND_FAIL_RSP, p => PushError((p.GetBody() as ApplyAddFriendFailRsp).error));
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ANSWER_APPLY_FRIEND_FAIL_RSP, p => PushError((p.GetBody() as AnswerApplyFriendFailRsp).error));
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_REMOVE_FRIEND_FAIL_RSP, p => PushError((p.GetBody() as RemoveFriendFailRsp).error));
    }

    public void LoadFriendData()
    {
        // The two answers arrive through separate handlers and may come in either order. Only the
        // friend list answer sets HasInitFriendData and broadcasts.
        ClientNet.SendMessage(new GetFriendListReq());
        ClientNet.SendMessage(new GetBlackListReq());
    }

    public ERelationType GetRelationById(ulong id)
    {
        // Friends are checked before the black list, although the add handlers keep an id out of
        // both at once.
        if (m_WrapFriends.ContainsKey(id))
            return ERelationType.Friend;
        if (m_WrapBlacks.ContainsKey(id))
            return ERelationType.Black;
        // any other role is a stranger, whether or not it is in the strangers' list (a board's add friend asks it, the
        // operate panel offers it friendship and the black list)
        return ERelationType.Stranger;
    }

    public int GetUnReadNum(ERelationType type)
    {
        // Black, or any other type, gives no dictionary and a count of 0. With three strangers of
        // which one has isReaded false, the Stranger count is 1.
        Dictionary<ulong, WrapFriendInfo> dict = type == ERelationType.Friend ? m_WrapFriends : type == ERelationType.Stranger ? m_WrapStrangers : null;
        int unreadCount = 0;
        if (dict != null)
        {
            foreach (WrapFriendInfo info in dict.Values)
            {
                if (!info.isReaded)
                    unreadCount++;
            }
        }
        return unreadCount;
    }

    /// <summary>
    /// A private message is kept with the other party: the target when the player sent it, else
    /// the sender, who becomes a stranger entry if not a friend. Black-listed senders are dropped.
    /// </summary>
    public void OnHandleChatPlayerNtf(PlayerChatNtf ntf)
    {
        // With no main player yet, every message is treated as coming from another player.
        bool isMe = GamePlayer.MainPlayer != null && ntf.info.id == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        // Sending to player 42 and receiving from player 42 both give otherId 42, so both
        // directions land in one entry.
        ulong otherId = isMe ? ntf.req.targetID : ntf.info.id;
        if (!isMe && m_WrapBlacks.ContainsKey(otherId))
            return;
        WrapFriendInfo wrap;
        if (!m_WrapFriends.TryGetValue(otherId, out wrap) && !m_WrapStrangers.TryGetValue(otherId, out wrap))
        {
            // A message the player sends to someone with no entry is dropped, because ntf.info
            // describes the player, not the target, and cannot build the target's entry.
            if (isMe)
                return;
            wrap = new WrapFriendInfo();
            wrap.friendInfo = ToFriendInfo(ntf.info);
            wrap.friendInfo.curRelation = ERelationType.Stranger;
            m_WrapStrangers.Add(otherId, wrap);
        }
        ChatInfo chat = new ChatInfo(ntf);
        wrap.privateChats.Add(chat);
        // The stamp uses realtimeSinceStartup, the same clock FriendControl uses, so its
        // newest-first sort puts this conversation at the top.
        wrap.timeStamp = Time.realtimeSinceStartup;
        // The player's own messages never change the read flag. Another player's message clears it
        // until the chat is shown.
        if (!isMe)
            wrap.isReaded = false;
        EventManager.BroadcastL2UEvent("L2U_Friend_PrivateChatNtf", otherId, chat, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private static void PushError(Error.ErrorID error)
    {
        // The error's enum name is used as the key for the tip text.
        CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(error.ToString()));
    }

    public List<string> GetUserIDs()
    {
        List<string> ids = new List<string>();
        for (int i = 0; i < m_NearPlayers.Count; ++i)
            ids.Add(m_NearPlayers[i].UserID);
        return ids;
    }

    public void AddNearPlayers(List<NearPlayerInfo> players)
    {
        // The caller's list is kept by reference, so the role info written later in
        // OnHandleNearbyRoleInfoRsp lands in that same list.
        m_NearPlayers = players;
    }

    /// <summary>
    /// Nearby players whose role is known, by the sex the filter names, nearest first as given.
    /// </summary>
    public List<NearPlayerInfo> GetNearPlyers(ENearPlayerType type)
    {
        List<NearPlayerInfo> result = new List<NearPlayerInfo>();
        foreach (NearPlayerInfo info in m_NearPlayers)
        {
            // An entry is skipped until the nearby role info response has filled in its userInfo.
            if (info.userInfo == null)
                continue;
            // ToggleAll keeps every sex, while the other two filters compare userInfo.sex as an
            // int with the ESex value.
            if (type == ENearPlayerType.ToggleAll
                || (type == ENearPlayerType.ToggleBoy && info.userInfo.sex == (int)ESex.Male)
                || (type == ENearPlayerType.ToggleGirl && info.userInfo.sex == (int)ESex.Female))
                result.Add(info);
        }
        return result;
    }

    private static FriendInfo ToFriendInfo(PlayerBaseInfo info)
    {
        FriendInfo friend = new FriendInfo();
        friend.id = info.id;
        friend.name = info.name;
        friend.sex = info.sex;
        friend.headIcon = info.headIcon;
        friend.level = info.level;
        friend.isVIP = info.isVIP;
        friend.vipLevel = info.vipLevel;
        friend.puid = info.puid;
        friend.headFrameID = info.headFrameID;
        // The entry is marked online because the player has just spoken, and it gets an empty
        // position.
        friend.isOnline = true;
        friend.position = new FriendPosition();
        return friend;
    }

    private static WrapFriendInfo Wrap(FriendInfo info)
    {
        WrapFriendInfo wrap = new WrapFriendInfo();
        wrap.friendInfo = info;
        return wrap;
    }

    private void OnHandleGetFriendListRsp(Protocol protocol)
    {
        GetFriendListRsp rsp = protocol.GetBody() as GetFriendListRsp;
        if (rsp == null)
            return;
        // The friend dictionary is rebuilt, and the old one is kept only to carry chats across.
        // For example, with old friends 1 and 2, stranger 3, and a list of 2 and 3, the result
        // holds 2 with its old entry and 3 taken over from strangers, while 1 is dropped together
        // with its chats.
        Dictionary<ulong, WrapFriendInfo> old = m_WrapFriends;
        m_WrapFriends = new Dictionary<ulong, WrapFriendInfo>();
        if (rsp.listFriend != null)
        {
            foreach (FriendInfo info in rsp.listFriend)
            {
                WrapFriendInfo wrap;
                // Chats already kept with a friend stay with the new entry.
                if (old.TryGetValue(info.id, out wrap) || m_WrapStrangers.TryGetValue(info.id, out wrap))
                    wrap.friendInfo = info;
                else
                    wrap = Wrap(info);
                // The id is removed from strangers in every case, so no id stays in both
                // dictionaries.
                m_WrapStrangers.Remove(info.id);
                m_WrapFriends[info.id] = wrap;
            }
        }
        // This is set even when listFriend is null, which leaves the friend dictionary empty.
        HasInitFriendData = true;
        EventManager.BroadcastL2UEvent("L2U_Friend_GetFriendListRsp", rsp, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnHandleGetBlackListRsp(Protocol protocol)
    {
        GetBlackListRsp rsp = protocol.GetBody() as GetBlackListRsp;
        if (rsp == null)
            return;
        // The black list is replaced as a whole here, while friends and strangers are left as they
        // are.
        m_WrapBlacks.Clear();
        if (rsp.listBlack != null)
        {
            foreach (FriendInfo info in rsp.listBlack)
                m_WrapBlacks[info.id] = Wrap(info);
        }
    }

    private void OnHandleAddFriendNtf(Protocol protocol)
    {
        AddFriendNtf ntf = protocol.GetBody() as AddFriendNtf;
        if (ntf == null || ntf.friend == null)
            return;
        WrapFriendInfo wrap;
        // A stranger who becomes a friend keeps the same entry, and with it the chats and read
        // flag.
        if (m_WrapStrangers.TryGetValue(ntf.friend.id, out wrap))
        {
            m_WrapStrangers.Remove(ntf.friend.id);
            wrap.friendInfo = ntf.friend;
        }
        else
        {
            wrap = Wrap(ntf.friend);
        }
        // Being added as a friend also removes the player from the black list.
        m_WrapBlacks.Remove(ntf.friend.id);
        m_WrapFriends[ntf.friend.id] = wrap;
        EventManager.BroadcastL2UEvent("L2U_Friend_AddFriendNtf", ntf.friend.id, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnHandleRemoveFriendNtf(Protocol protocol)
    {
        RemoveFriendNtf ntf = protocol.GetBody() as RemoveFriendNtf;
        if (ntf == null)
            return;
        // The removed friend's entry and chats are discarded rather than moved to strangers.
        m_WrapFriends.Remove(ntf.friendId);
        EventManager.BroadcastL2UEvent("L2U_Friend_RemoveFriendNtf", ntf.friendId, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// A friend coming online is announced besides the change itself.
    /// </summary>
    private void OnHandleFriendInfoChangeNtf(Protocol protocol)
    {
        FriendInfoChangeNtf ntf = protocol.GetBody() as FriendInfoChangeNtf;
        if (ntf == null || ntf.info == null)
            return;
        WrapFriendInfo wrap;
        // Changes for ids that are not friends are ignored and not broadcast.
        if (!m_WrapFriends.TryGetValue(ntf.info.id, out wrap))
            return;
        // A friend going from offline to online gets both broadcasts, while an info change for a
        // friend who is already online gets only the first.
        bool cameOnline = !wrap.friendInfo.isOnline && ntf.info.isOnline;
        wrap.friendInfo = ntf.info;
        EventManager.BroadcastL2UEvent("L2U_Friend_FriendInfoChangeNtf", ntf.info.id, MessengerMode.DONT_REQUIRE_LISTENER);
        if (cameOnline)
            EventManager.BroadcastL2UEvent("L2U_Friend_FriendIsOnLine", ntf.info.id, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnHandleAddBlackRsp(Protocol protocol)
    {
        AddBlackRsp rsp = protocol.GetBody() as AddBlackRsp;
        if (rsp == null)
            return;
        if (rsp.error != Error.ErrorID.Success)
        {
            PushError(rsp.error);
            return;
        }
        WrapFriendInfo wrap;
        // A player with no entry gets a new one holding only the id and name from the response.
        if (!m_WrapFriends.TryGetValue(rsp.playerId, out wrap) && !m_WrapStrangers.TryGetValue(rsp.playerId, out wrap))
        {
            FriendInfo info = new FriendInfo();
            info.id = rsp.playerId;
            info.name = rsp.playerName;
            wrap = Wrap(info);
        }
        // The entry leaves friends and strangers and moves to the black list with its chats.
        m_WrapFriends.Remove(rsp.playerId);
        m_WrapStrangers.Remove(rsp.playerId);
        m_WrapBlacks[rsp.playerId] = wrap;
    }

    private void OnHandleRemoveBlackRsp(Protocol protocol)
    {
        RemoveBlackRsp rsp = protocol.GetBody() as RemoveBlackRsp;
        // Leaving the black list does not return the player to the friends or strangers
        // dictionaries.
        if (rsp != null)
            m_WrapBlacks.Remove(rsp.playerId);
    }

    private void OnHandleBeApplyAddFriendNtf(Protocol protocol)
    {
        BeApplyAddFriendNtf ntf = protocol.GetBody() as BeApplyAddFriendNtf;
        CommonUI.Instance.BeApplyFriendTipsBox.Push(new BeApplyFriendModel { Call = ntf.call, FriendInfo = ntf.applyPlayerInfo });
    }

    /// <summary>
    /// The friend's new remark name shows where the friend's info does.
    /// </summary>
    private void OnHandleChangeRemarkNameRsp(Protocol protocol)
    {
        ChangeRemarkNameRsp rsp = protocol.GetBody() as ChangeRemarkNameRsp;
        WrapFriendInfo wrap;
        if (rsp.error != Error.ErrorID.Success)
            PushError(rsp.error);
        else if (m_WrapFriends.TryGetValue(rsp.req.playerId, out wrap))
        {
            // Only existing friend entries are updated, using the remark name echoed back from the
            // request.
            wrap.friendInfo.remarksName = rsp.req.remarkName;
            EventManager.BroadcastL2UEvent("L2U_Friend_FriendInfoChangeNtf", rsp.req.playerId, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// The server's role info is matched to the nearby players by user id.
    /// </summary>
    private void OnHandleNearbyRoleInfoRsp(Protocol protocol)
    {
        NearbyRoleInfoRsp rsp = protocol.GetBody() as NearbyRoleInfoRsp;
        if (rsp == null)
            return;
        foreach (UserInfo user in rsp.listUserInfo)
        {
            // Each returned user is matched by user id to the first nearby entry with that id.
            // Users with no match are ignored.
            NearPlayerInfo near = m_NearPlayers.Find(p => p.UserID == user.userid);
            if (near != null)
                near.userInfo = user;
        }
        // The broadcast carries no data, so listeners read the results through GetNearPlyers.
        EventManager.BroadcastL2UEvent("L2U_Friend_NearbyRoleInfoRsp", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public override void ClearLogicData()
    {
        m_WrapFriends.Clear();
        m_WrapStrangers.Clear();
        m_WrapBlacks.Clear();
        m_MomoFriends.Clear();
        m_NearPlayers.Clear();
        // Resetting this flag makes FriendControl request both lists again the next time it is
        // shown.
        HasInitFriendData = false;
    }
}
