/*
 * Keeps compensation state for activities. One part is a flat list of compensation ids replaced in
 * bulk. The other is a per-activity map of CompensateInfo built from open-UI responses.
 * AddCompensateData inserts or overwrites by activity id, and GetCompensateDataById reads it back.
 * Clear empties both stores.
 */
using Protocols;
using System.Collections.Generic;

/// <summary>
/// A value type, so callers get a copy and editing it does not change the stored entry.
/// </summary>
public struct CompensateInfo
{
    public int Id { get; set; }

    public int ActivityId { get; set; }

    public string MaleRewardItem { get; set; }

    public string FemaleRewardItem { get; set; }

    public string RewardResource { get; set; }

    public string Description { get; set; }

    /// <summary>
    /// Fills the fields from the response; since this struct is mutable, it is called on a local
    /// variable before that variable is stored.
    /// </summary>
    public void SerializeInfo(PlayerActivityCompensateOpenUIRsp data)
    {
        Id = data.conf.Id;
        ActivityId = data.activityId;
        MaleRewardItem = data.conf.MaleRewardItem;
        FemaleRewardItem = data.conf.FemaleRewardItem;
        RewardResource = data.conf.RewardResource;
        Description = data.Description;
    }
}

/// <summary>
/// 活动日志的相关数据
/// </summary>
public class CompensateData
{
    /// <summary>
    /// 活动id列表
    /// </summary>
    private readonly List<int> m_CompensateList = new List<int>();

    /// <summary>
    /// 活动对应的补偿数据
    /// </summary>
    private Dictionary<int, CompensateInfo> m_AcitivityCompensateDataDic = new Dictionary<int, CompensateInfo>();

    /// <summary>
    /// 获取补偿列表
    /// </summary>
    /// <returns></returns>
    public List<int> GetCompensateList()
    {
        // Returns the internal list itself, so a caller that changes it changes this store.
        return m_CompensateList;
    }

    /// <summary>
    /// 刷新补偿列表
    /// </summary>
    /// <param name="list"></param>
    public void UpdateCompensateList(List<int> list)
    {
        // The readonly list instance is kept and only its contents are replaced, so references
        // already handed out by GetCompensateList see the new ids.
        m_CompensateList.Clear();
        m_CompensateList.AddRange(list);
    }

    /// <summary>
    /// 删除单个补偿
    /// </summary>
    /// <param name="listId"></param>
    public void DeleteCompensatrList(int listId)
    {
        // Ids at or below zero are ignored. The value removed is listId itself, and only its
        // first occurrence.
        if(listId >= 1)
        {
            m_CompensateList.Remove(listId);
        }

    }

    public void AddCompensateData(PlayerActivityCompensateOpenUIRsp data)
    {
        CompensateInfo compensateTemp = new CompensateInfo();
        compensateTemp.SerializeInfo(data);

        // A later response for the same activity replaces the earlier entry instead of throwing on
        // a duplicate key.
        if (HasTheCompensate(data.activityId))
        {
            m_AcitivityCompensateDataDic[data.activityId] = compensateTemp;
        }
        else
        {
            m_AcitivityCompensateDataDic.Add(data.activityId, compensateTemp);
        }
    }

    public CompensateInfo GetCompensateDataById(int activityId)
    {
        if (HasTheCompensate(activityId))
        {
            return m_AcitivityCompensateDataDic[activityId];
        }

        // A missing activity is logged and yields a default struct: Id and ActivityId 0 and all
        // strings null.
        GlobalFunc.LogError("m_AcitivityCompensateDataDic do not have the activityid:" + activityId);
        return new CompensateInfo();
    }

    public bool HasTheCompensate(int activityId)
    {
        return m_AcitivityCompensateDataDic.ContainsKey(activityId);
    }

    public void Clear()
    {
        m_CompensateList.Clear();
        m_AcitivityCompensateDataDic.Clear();
    }
}
