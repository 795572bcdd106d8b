/*
 * Turns a seven-day-login notification into positional data for the UI. SetActivityStatus stores
 * the raw sign-in map, keyed by config id with a sign value, and then derives three things from it
 * in order. These are a copy of the values keyed 0..n-1, the matching static configs keyed by the
 * same positions, and the count of days signed. The static configs come from ActivityLogic's
 * activity data. Index i in m_DicSignInfo and m_SevenDayLoginConfs refers to the same server
 * entry.
 */
using Protocols;
using System.Collections.Generic;

/// <summary>
/// 七日登录
/// </summary>
public class SevenDayLoginData
{
    /// <summary>
    /// Raw server map from config id to sign value; GetConfData and GetLoginTimes both enumerate
    /// it.
    /// </summary>
    private Dictionary<int, int> dicSignInfo = new Dictionary<int, int>();

    public SevenDayLoginData()
    {

    }

    public bool m_HasLogin { get; set; }

    public int m_LoginTimes { get; set; }

    public int m_ActivityId { get; set; }

    public int m_CanBuyItem { get; set; }

    public Dictionary<int, int> m_DicSignInfo { get; set; }

    public Dictionary<int, StaticData.SevenDayLoginConf> m_SevenDayLoginConfs { get; set; }

    /// <summary>
    /// 缓存活动状态
    /// </summary>
    /// <param name="ntf"></param>
    public void SetActivityStatus(PlayerActivitySevenDayLoginNtf ntf)
    {
        m_ActivityId = ntf.activityId;
        m_HasLogin = ntf.todayIsSign;
        m_CanBuyItem = ntf.canBuy;
        // This must be assigned before the three calls below, since GetConfData and GetLoginTimes
        // read this field and not the argument.
        dicSignInfo = ntf.dicSignInfo;
        // Built from the same dictionary object as dicSignInfo, so both enumerate in the same
        // order and positions line up with GetConfData.
        m_DicSignInfo = SetSignInfo(ntf.dicSignInfo);
        m_SevenDayLoginConfs = GetConfData();
        m_LoginTimes = GetLoginTimes();
    }

    /// <summary>
    /// 获取七日登录配置
    /// </summary>
    private Dictionary<int, StaticData.SevenDayLoginConf> GetConfData()
    {
        // Position i holds the config for the i-th entry of dicSignInfo; the value is null when
        // the static data lacks that id.
        int index = 0;
        Dictionary<int, StaticData.SevenDayLoginConf> dic = new Dictionary<int, StaticData.SevenDayLoginConf>();
        foreach (KeyValuePair<int, int> kv in dicSignInfo)
        {
            StaticData.SevenDayLoginConf conf = GetConfigById(kv.Key);
            dic.Add(index, conf);
            index++;
        }

        return dic;
    }

    /// <summary>
    /// 获取配置
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private StaticData.SevenDayLoginConf GetConfigById(int id)
    {
        // Linear scan over the static configs; returns null when no key matches.
        Dictionary<int, StaticData.SevenDayLoginConf> activityDic = ActivityLogic.Instance.GetActivityData().SevenDayLoginConfs;
        foreach (KeyValuePair<int, StaticData.SevenDayLoginConf> kv in activityDic)
        {
            if (kv.Key == id)
            {
                return kv.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// 获取签到次数
    /// </summary>
    private int GetLoginTimes()
    {
        int loginTimes = 0;
        foreach (KeyValuePair<int, int> kv in dicSignInfo)
        {
            Dictionary<int, StaticData.SevenDayLoginConf> activityDic = ActivityLogic.Instance.GetActivityData().SevenDayLoginConfs;
            if (activityDic.ContainsKey(kv.Key))
            {
                if (kv.Value != 0)
                {

                    loginTimes++;
                }

            }
        }
        return loginTimes;
    }

    /// <summary>
    /// 设置登录信息
    /// </summary>
    /// <returns></returns>
    private Dictionary<int, int> SetSignInfo(Dictionary<int, int> signInts)
    {
        // Drops the server keys and keeps the values in enumeration order; for example, {101:1,
        // 102:0} becomes {0:1, 1:0}.
        int index = 0;
        Dictionary<int, int> dicInfo = new Dictionary<int, int>();
        foreach (KeyValuePair<int, int> kv in signInts)
        {
            dicInfo.Add(index, kv.Value);
            index++;
        }

        return dicInfo;
    }
}
