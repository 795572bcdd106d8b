/*
 * Tracks how many times each exchange entry has been used and how much of each currency line has
 * been exchanged. The times are copied into a private dictionary, and the currency map is taken as
 * given. Both lookups return 0 for unknown ids.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;

/// <summary>
/// 兑换
/// </summary>
public class ExchangeData
{
    /// <summary>
    /// 已兑换列表
    /// </summary>
    private Dictionary<int, int> m_ExchangeTimesList = new Dictionary<int, int>();

    /// <summary>
    /// 钻石兑换的数量
    /// </summary>
    public Dictionary<int, int> CurrencyExchangeCountMap { get; set; }

    /// <summary>
    /// 批量添加
    /// </summary>
    /// <param name="dic"></param>
    public void SetExchangeTimesList(Dictionary<int, int> dic)
    {
        // A null argument leaves the current counts untouched.
        if (dic != null)
        {
            // The old counts are removed first, so ids absent from the new data read as 0
            // afterwards.
            m_ExchangeTimesList.Clear();

            foreach (KeyValuePair<int, int> kv in dic)
            {
                if (m_ExchangeTimesList.ContainsKey(kv.Key))
                {
                    m_ExchangeTimesList[kv.Key] = kv.Value;
                }
                else
                {
                    m_ExchangeTimesList.Add(kv.Key, kv.Value);
                }
            }
        }
    }

    /// <summary>
    /// 获取已兑换次数
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetTimesById(int id)
    {
        int times = 0;
        if (m_ExchangeTimesList != null && m_ExchangeTimesList.ContainsKey(id))
        {
            m_ExchangeTimesList.TryGetValue(id, out times);
            // Negative counts are reported as 0 without logging, unlike the discount-buy lookups.
            if (times <= 0)
            {
                times = 0;
            }
        }

        return times;
    }

    /// <summary>
    /// 获取特定货币line的已兑换量
    /// </summary>
    /// <param name="id">货币行</param>
    /// <returns>已经兑换的数量</returns>
    public int GetCurrencyQuantityById(int id)
    {
        // A null map or an unknown currency line gives 0.
        if (CurrencyExchangeCountMap != null && CurrencyExchangeCountMap.ContainsKey(id))
        {
            return CurrencyExchangeCountMap[id];
        }

        return 0;
    }

    /// <summary>
    /// 清理
    /// </summary>
    public void Clear()
    {
        if (m_ExchangeTimesList != null)
        {
            m_ExchangeTimesList.Clear();
            // After Clear the field is null; GetTimesById checks for that and returns 0.
            m_ExchangeTimesList = null;
        }
    }

}
