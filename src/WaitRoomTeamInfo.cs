/*
 * WaitRoomTeamInfo stores waiting-room players keyed by player id. It supports lookup by id or
 * seat position, attribute updates and clearing. LoveTeamInfo holds a two-player couple team,
 * using id 0 as an empty slot. On construction it looks up both players through
 * WaitRoomLogic.waitRoomlogic to put the male on the left. Clearing calls each removed player's
 * ClearAssertData before dropping the entry, so models are released with their data.
 */
using System.Collections.Generic;
using Protocols;

/// <summary>
/// 情侣队信息
/// </summary>
public class LoveTeamInfo
{
    private ulong m_Left;
    private ulong m_Right;
    private ELoveTeamType m_TeamType;

    public LoveTeamInfo(List<ulong> idList, ELoveTeamType type)
    {
        // For a null list or any count other than two, the constructor returns early. Both ids
        // stay 0 and the type stays at its default, so IsEmpty is true.
        if (idList == null || idList.Count != 2)
            return;

        m_TeamType = type;
        ulong id0 = idList[0];
        ulong id1 = idList[1];
        WaitRoomPlayerInfo roomInfo0 = WaitRoomLogic.waitRoomlogic.GetPlayerById(id0);
        WaitRoomPlayerInfo roomInfo1 = WaitRoomLogic.waitRoomlogic.GetPlayerById(id1);
        m_Left = id0;
        m_Right = id1;
        // 男左女右
        if (roomInfo0 != null && roomInfo1 != null 
            && roomInfo1.PlayerBody.PlayerAttr.AttrData.Sex != roomInfo0.PlayerBody.PlayerAttr.AttrData.Sex)
        {
            // Reached only when both players are found and their sexes differ; otherwise the list
            // order stands. For example, with ids [5, 9] where 9 is male, Left becomes 9 and Right
            // 5. If 9 is not male, Left is 5 and Right is 9.
            m_Left = roomInfo1.PlayerBody.PlayerAttr.AttrData.Sex == ESex.Male ? id1 : id0;
            m_Right = roomInfo1.PlayerBody.PlayerAttr.AttrData.Sex == ESex.Male ? id0 : id1;
        }
    }

    public void RemovePlayer(ulong playerId)
    {
        // Zeroes the left slot first if it matches; an id in neither slot is only logged.
        if (playerId == m_Left)
            m_Left = 0;
        else if (playerId == m_Right)
            m_Right = 0;
        else
            GlobalFunc.LogError("this playerId is not exist: " + playerId);
    }

    public bool IsComplete()
    {
        // Because 0 marks a vacated slot, the team is complete only while both ids are nonzero.
        return (m_Left != 0 && m_Right != 0);
    }

    public bool IsEmpty()
    {
        return (m_Left == 0 && m_Right == 0);
    }

    public bool Contains(ulong playerId)
    {
        return (m_Left == playerId || m_Right == playerId);
    }
    #region properties

    public ELoveTeamType TeamType
    {
        get
        {
            return m_TeamType;
        }
    }

    public ulong Left
    {
        get
        {
            return m_Left;
        }
    }

    public ulong Right
    {
        get
        {
            return m_Right;
        }
    }
    #endregion
}

public class WaitRoomTeamInfo
{
    /// <summary>
    /// Keyed by PlayerInfo.playerId, as taken in AddPlayer.
    /// </summary>
    private Dictionary<ulong, WaitRoomPlayerInfo> m_DancePlayerDic = new Dictionary<ulong, WaitRoomPlayerInfo>();

    public WaitRoomTeamInfo() { }

    public WaitRoomPlayerInfo GetPlayerById(ulong playerId)
    {
        WaitRoomPlayerInfo data = null;
        m_DancePlayerDic.TryGetValue(playerId, out data);
        return data;
    }

    public void RemovePlayer(ulong playerId)
    {
        m_DancePlayerDic.Remove(playerId);
    }

    public WaitRoomPlayerInfo AddPlayer(WaitRoomPlayerInfo data)
    {
        // Requires data.PlayerInfo to be non-null. Returns null when the player is newly stored.
        // On a duplicate it returns the existing entry, and the new object is not stored.
        var playerInfo = GetPlayerById(data.PlayerInfo.playerId);
        if (playerInfo == null)
        {
            m_DancePlayerDic.Add(data.PlayerInfo.playerId, data);
        }
        else
        {
            GlobalFunc.LogError("WaitRoomTeamInfo already AddPlayer " + data.PlayerInfo.playerId);
        }

        return playerInfo;
    }

    public WaitRoomPlayerInfo GetPlayerByPosition(int PositionId)
    {
        WaitRoomPlayerInfo retData = null;
        // Returns the first match in dictionary enumeration order, or null if none. Every stored
        // entry must have a non-null PlayerInfo.
        foreach (WaitRoomPlayerInfo player in m_DancePlayerDic.Values)
        {
            if (player.PlayerInfo.position == PositionId)
            {
                retData = player;
                break;
            }
        }
        return retData;
    }

    public void SetPlayerAttrById(ulong playerId, string attrName, object attrValue)
    {
        // Keys are unique, so at most one entry is updated; an unknown id does nothing.
        List<ulong> keyList = new List<ulong>((m_DancePlayerDic.Keys));

        for (int i = 0; i < keyList.Count; ++i)
        {
            if (keyList[i] == playerId)
            {
                m_DancePlayerDic[keyList[i]].PlayerInfo.attrs.SetAttr(attrName, attrValue);
            }
        }
    }

    /// 获取全部队员数据
    public List<WaitRoomPlayerInfo> GetWholePlayers()
    {
        List<WaitRoomPlayerInfo> data = new List<WaitRoomPlayerInfo>();
        // A fresh list on each call, so callers can change it without touching the dictionary.
        data.AddRange(m_DancePlayerDic.Values);
        return data;
    }

    /// 清理全部数据
    public void ClearData()
    {
        // Each entry releases its model and record before the dictionary is emptied.
        foreach (KeyValuePair<ulong, WaitRoomPlayerInfo> data in m_DancePlayerDic)
        {
            data.Value.ClearAssertData();
        }
        m_DancePlayerDic.Clear();
    }

    public void ClearOtherData(ulong playerId)
    {
        // Keys are collected during the loop and removed after it, so the dictionary is not
        // modified while it is being enumerated.
        List<ulong> removeKeys = new List<ulong>();
        foreach (KeyValuePair<ulong, WaitRoomPlayerInfo> data in m_DancePlayerDic)
        {
            // Only the entry for playerId is kept, and its model and record are left untouched.
            if (data.Key != playerId)
            {
                data.Value.ClearAssertData();
                removeKeys.Add(data.Key);
            }
        }
        for (int i = 0; i < removeKeys.Count; ++i)
        {
            m_DancePlayerDic.Remove(removeKeys[i]);
        }
    }
}
