/*
 * Answers per-id questions about discount purchases: how many times an item has been bought and
 * how many times it may be bought. Both counts come from dictionaries supplied from outside.
 */
using StaticData;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 打折购买
/// </summary>
public class DiscountBuyData
{
    /// <summary>
    /// 已购买列表
    /// </summary>
    private Dictionary<int, int> m_DiscountBuyTimesList = new Dictionary<int, int>();

    /// <summary>
    /// 可购买次数列表
    /// </summary>
    private Dictionary<int, int> m_DiscountMaxBuyTimesList = new Dictionary<int, int>();

    /// <summary>
    /// Stores the given dictionary itself, not a copy, so the caller's later changes to it are seen
    /// here.
    /// </summary>
    public void SetBuyTimesList(Dictionary<int, int> dic)
    {
        m_DiscountBuyTimesList = dic;
    }

    public void SetMaxBuyTimesList(Dictionary<int, int> dic)
    {
        m_DiscountMaxBuyTimesList = dic;
    }

    /// <summary>
    /// 获取已兑换次数
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetInfoById(int id)
    {
        // An id that is missing, or a null dictionary, gives 0 with no log.
        int times = 0;
        if (m_DiscountBuyTimesList != null && m_DiscountBuyTimesList.ContainsKey(id))
        {
            m_DiscountBuyTimesList.TryGetValue(id, out times);
            // A stored count of zero or less is logged as an error and reported as 0.
            if (times <= 0)
            {
                GlobalFunc.LogError("DiscountBuyInfo is null");
                return 0;
            }
        }

        return times;
    }

    /// <summary>
    /// 获取可兑换次数
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetMaxInfoById(int id)
    {
        // Same rules as GetInfoById, applied to the maximum counts.
        int times = 0;
        if (m_DiscountMaxBuyTimesList != null && m_DiscountMaxBuyTimesList.ContainsKey(id))
        {
            m_DiscountMaxBuyTimesList.TryGetValue(id, out times);
            if (times <= 0)
            {
                GlobalFunc.LogError("DiscountBuyInfo is null");
                return 0;
            }
        }

        return times;
    }

    /// <summary>
    /// 清理
    /// </summary>
    public void Clear()
    {

    }

}
