/*
 * Holds one server's address, state and display data, and orders servers for the picker:
 * recommended servers first, then higher m_ServerSortedId first, then lower m_GetIndex first.
 */
using System;
using UnityEngine;
using Protocols;

public class ServerInfo : IComparable<ServerInfo>
{
    public int m_GetIndex;
    public int m_ServerSortedId;
    public int m_ServerState;
    public int m_ServerRecommend;
    public string m_ServerName;
    public string m_ServerIp;
    public string m_ServerDes;
    public int m_ServerPort = 10000;

    public string m_StrServerMMId;
    public int m_ServerId;

    /// <summary>
    /// The subtractions decide the order. With sorted ids 5 and 3, other minus this is -2, so id 5
    /// comes first. With equal ids, m_GetIndex 1 against 2 gives -1, so the entry parsed earlier
    /// comes first.
    /// </summary>
    public int CompareTo(ServerInfo other)
    {
        int nValue = 0;
        if (this.m_ServerRecommend != other.m_ServerRecommend)
        {
            if (this.m_ServerRecommend == (int)ServerReCommends.Recommended)
            {
                nValue = -1;
            }
            else if (other.m_ServerRecommend == (int)ServerReCommends.Recommended)
            {
                nValue = 1;
            }
            else
            {
                // Two different values that are both not recommended count as equal here and fall
                // through to m_ServerSortedId, then m_GetIndex.
                nValue = other.m_ServerSortedId - this.m_ServerSortedId;
            }
        }
        else
        {
            nValue = other.m_ServerSortedId - this.m_ServerSortedId;
        }
        if (nValue == 0)
        {
            nValue = this.m_GetIndex - other.m_GetIndex;
        }
        return nValue;
    }
}
