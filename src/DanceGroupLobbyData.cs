/*
 * Holds the client's dance-group lobby state in a lazily created shared instance. It keeps the
 * groups on the currently shown page, keyed by id, and the list of groups the player has applied
 * to, plus a separate applied counter. SetCurPageDanceGroups replaces the page data wholesale.
 * AddDGApplied and RemoveDGApplied keep the applied list, the counter and the page entries'
 * applied flags in step. ClearData drops the instance so the next access starts empty.
 */
using System.Collections.Generic;
using System.Linq;
using Protocols;

public class DanceGroupLobbyData
{
    #region Field
    /// <summary>
    /// This cap limits appends to the applied list and also clamps the displayed count.
    /// </summary>
    protected const int ApplyDanceGroupMax = 5;
    private static DanceGroupLobbyData s_DanceGroupLobbyData;

    private Dictionary<uint, BasicDanceGroup> m_CurDanceGroupDic = new Dictionary<uint, BasicDanceGroup>();
    /// <summary>
    /// Kept apart from m_AppliedList.Count, and SetDGAppliedCount can change it without touching
    /// the list.
    /// </summary>
    private int m_ApplyDanceGroupCount;
    private List<DanceGroupInfoApplied> m_AppliedList = new List<DanceGroupInfoApplied>();
    private bool m_IsOpen;
    #endregion
    #region Property

    /// <summary>
    /// Created on first read, so after ClearData or a null assignment the next read yields a fresh,
    /// empty instance.
    /// </summary>
    public static DanceGroupLobbyData dancegGroupLobbyData
    {
        get
        {
            if (s_DanceGroupLobbyData == null)
            {
                s_DanceGroupLobbyData = new DanceGroupLobbyData();
            }
            return s_DanceGroupLobbyData;
        }
        set
        {
            s_DanceGroupLobbyData = value;
        }
    }

    /// <summary>
    /// 申请舞团的数量
    /// </summary>
    public int ApplyDanceGroupCount
    {
        get { return m_ApplyDanceGroupCount; }
        set { m_ApplyDanceGroupCount = value; }
    }
    #endregion

    public bool IsOpen
    {
        get { return m_IsOpen; }
        set { m_IsOpen = value; }
    }

    /// <summary>
    /// Builds new wrappers on every call, all flagged applied, and sorts them with
    /// ComparerRankDanceGroup. Changing a wrapper's flag does not change any stored state.
    /// </summary>
    public List<BasicDanceGroup> GetDanceGroupApplyList()
    {
        List<BasicDanceGroup> tempList = new List<BasicDanceGroup>();
        for (int i = 0; i < m_AppliedList.Count; i++)
        {
            BasicDanceGroup temp = new BasicDanceGroup();
            temp.DanceGroupInfo = m_AppliedList[i].danceGroupInfo;
            temp.m_IsApplied = true;
            tempList.Add(temp);
        }
        tempList.Sort(new ComparerRankDanceGroup());
        return tempList;
    }

    public List<BasicDanceGroup> GetDanceGroupPagination()
    {
        List<BasicDanceGroup> tempList = new List<BasicDanceGroup>();
        tempList.AddRange(m_CurDanceGroupDic.Values);
        tempList.Sort(new ComparerRankDanceGroup());
        return tempList;
    }

    /// <summary>
    /// Adds only when the id is new, so a second group with the same id is ignored rather than
    /// replacing the first.
    /// </summary>
    public void AddDanceGroupPagination(BasicDanceGroup DGInfo)
    {
        if (DGInfo.DanceGroupInfo != null)
        {
            if (!m_CurDanceGroupDic.ContainsKey(DGInfo.DanceGroupInfo.id))
            {
                m_CurDanceGroupDic.Add(DGInfo.DanceGroupInfo.id, DGInfo);
            }
        }
    }

    public void RemoveDanceGroupPagination(BasicDanceGroup DGInfo)
    {
        if (DGInfo.DanceGroupInfo != null)
        {
            if (m_CurDanceGroupDic.ContainsKey(DGInfo.DanceGroupInfo.id))
            {
                m_CurDanceGroupDic.Remove(DGInfo.DanceGroupInfo.id);
            }
        }
    }

    /// <summary>
    /// Returns null when the id is not on the current page.
    /// </summary>
    public BasicDanceGroup GetCurDanceGroupInfoByID(uint id)
    {
        BasicDanceGroup dance = new BasicDanceGroup();
        if (!m_CurDanceGroupDic.TryGetValue(id, out dance))
        {
            dance = null;
        }
        return dance;
    }
    #region
    /// <summary>
    /// 设置当前页显示的舞团
    /// </summary>
    /// <param name="DGList"></param>
    public void SetCurPageDanceGroups(List<DanceGroupDisplayInfoBody> DGList)
    {
        // Clearing first means groups from the previous page never survive a page change. Within
        // DGList, a repeated id keeps its first entry.
        m_CurDanceGroupDic.Clear();
        for (int i = 0; i < DGList.Count; i++)
        {
            BasicDanceGroup temp = new BasicDanceGroup();
            temp.DanceGroupInfo = DGList[i].GroupBaseInfo;
            temp.m_IsApplied = DGList[i].IsApplied;

            uint Id = DGList[i].GroupBaseInfo.id;
            if (!m_CurDanceGroupDic.ContainsKey(Id))
            {
                m_CurDanceGroupDic.Add(Id, temp);
            }
        }
    }
    #endregion

    public int GetAppliedDanceGroupCount()
    {
        int count = 0;
        // Below the cap the counter is returned, not the list size. For example, 6 applied entries
        // give 5, while 3 entries with a counter of 4 give 4.
        if (m_AppliedList.Count > ApplyDanceGroupMax)
        {
            count = ApplyDanceGroupMax;
        }
        else
        {
            count = m_ApplyDanceGroupCount;
        }
        return count;
    }

    public void SetDGAppliedList(List<DanceGroupInfoApplied> appliedList)
    {
        if (null != appliedList)
        {
            m_AppliedList = appliedList;
            // Receiving a list resets the counter to that list's size. A null list leaves both the
            // list and the counter unchanged.
            m_ApplyDanceGroupCount = appliedList.Count;
        }
    }

    public void SetDGAppliedCount(int count)
    {
        m_ApplyDanceGroupCount = count;
    }

    /// <summary>
    /// The id must be on the current page, because the looked-up entry is dereferenced. Marking
    /// that same entry applied also updates what the page rows show.
    /// </summary>
    public void AddDGApplied(uint danceGroupId)
    {
        BasicDanceGroup danceGroup = GetCurDanceGroupInfoByID(danceGroupId);
        danceGroup.m_IsApplied = true;
 
        DanceGroupInfoApplied info = new DanceGroupInfoApplied();
        info.danceGroupInfo = danceGroup.DanceGroupInfo;
        // leftTime starts at 86400 (24 * 60 * 60).
        info.leftTime = 24 * 60 * 60;
        // Appends while the list holds 5 or fewer, so the list can reach 6 entries. The counter
        // likewise increments from at most 5 up to 6.
        if (null != m_AppliedList && m_AppliedList.Count <= ApplyDanceGroupMax)
        {
            m_AppliedList.Add(info);
        }
        if (m_ApplyDanceGroupCount <= ApplyDanceGroupMax)
        {
            m_ApplyDanceGroupCount += 1;
        }
       
    }

    /// <summary>
    /// Removes only the first entry with that id, clears the page entry's flag if it is present,
    /// and decrements the counter. An id that is not in the list changes nothing.
    /// </summary>
    public void RemoveDGApplied(uint danceGroupID)
    {
        for (int i = 0; i < m_AppliedList.Count; i++)
        {
            if (m_AppliedList[i].danceGroupInfo.id == danceGroupID)
            {
                if (m_CurDanceGroupDic.ContainsKey(danceGroupID))
                {
                    m_CurDanceGroupDic[danceGroupID].m_IsApplied = false;
                }
                m_AppliedList.RemoveAt(i);
                m_ApplyDanceGroupCount -= 1;
                return;
            }
        }
    }

    public void ClearData()
    {
        s_DanceGroupLobbyData = null;
    }
}
