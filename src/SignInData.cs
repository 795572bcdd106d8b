/*
 * Holds the client's monthly sign-in state as a lazily created singleton: the reward list, the
 * sign-in records, whether today's sign-in is done, the chosen mood, and the replenish-sign
 * counters. Each Handle method copies one server response into these fields. Two of them reset
 * everything to a fresh month when the server answers SignIn_MonthInvalid. The static mood and
 * replenish-cost tables are loaded when the instance is first created. The cost table is then read
 * back through a cached list and looked up by replenish count.
 */
using System;
using System.Collections.Generic;
using Protocols;
using StaticData;

public class SignInData
{
    /// <summary>
    /// Shared instance; ClearData sets it to null, so the next Instance access builds a new one and
    /// reloads the static tables.
    /// </summary>
    private static SignInData s_SignInData = null;

    //签到奖励
    private List<SignInReward> m_SignInRewards = null;
    //签到记录
    private List<SignInRecordEx> m_SignInRecords = null;
    //当月是否签到
    private bool m_AlreadySignIn;
    //当前签到心情
    private int m_MoodId;
    //签到月份
    private int m_Month;
    //是否是本月
    private bool m_IsToday;
    //是否可以补签
    private bool m_CanBq;
    //本月补签机会
    private int m_LeftReplenishSignTimes;
    //个人已补签次数
    private int m_AlreadyReplenishSignTimes;

    //补签消费配置列表
    private List<ReplenishSignCostConf> m_ReplenishSignCostConfList = new List<ReplenishSignCostConf>();

    public SignInData()
    {

    }

    public static SignInData Instance
    {
        get
        {
            if (s_SignInData == null)
            {
                s_SignInData = new SignInData();
                // LoadStaticData runs only here, once per created instance, before the instance is
                // returned.
                s_SignInData.LoadStaticData();
            }
            return s_SignInData;
        }
    }

    public List<SignInReward> SignInRewards
    {
        get { return m_SignInRewards; }
    }

    public List<SignInRecordEx> SignInRecords
    {
        get { return m_SignInRecords; }
    }

    public bool AlreadySignIn
    {
        get { return m_AlreadySignIn; }
    }

    public int MoodId
    {
        get { return m_MoodId; }
    }

    public int Month
    {
        get { return m_Month; }
    }

    public bool IsToday
    {
        get { return m_IsToday; }
        set { m_IsToday = value; }
    }

    public bool CanBq
    {
        get { return m_CanBq; }
    }

    public int LeftReplenishSignTimes
    {
        get { return m_LeftReplenishSignTimes; }
    }

    public int AlreadyReplenishSignTimes
    {
        get { return m_AlreadyReplenishSignTimes; }
    }

    public void ClearUpSignInRecords()
    {
        m_SignInRecords = new List<SignInRecordEx>();
    }

    public void HandleGetSignInRewardListRsp(GetSignInRewardListRsp rsp)
    {
        m_Month = rsp.month;

        // A null list from the server is replaced with an empty one, so readers of SignInRewards
        // and SignInRecords can iterate without null checks.
        if (rsp.listSignInReward != null)
        {
            m_SignInRewards = rsp.listSignInReward;
        }
        else
        {
            m_SignInRewards = new List<SignInReward>();
        }

        if (rsp.listSignInRecord != null)
        {
            m_SignInRecords = rsp.listSignInRecord;
        }
        else
        {
            m_SignInRecords = new List<SignInRecordEx>();
        }
    }

    public void HandleGetSignInStateRsp(GetSignInStateRsp rsp)
    {
        m_Month = rsp.month;
        m_AlreadySignIn = rsp.alreadySignIn;
        m_SignInRecords = rsp.listSignInRecord;
        m_LeftReplenishSignTimes = rsp.leftReplenishSignTimes;
        m_AlreadyReplenishSignTimes = rsp.alreadyReplenishSignTimes;

        // Today's day of the month minus the number of records gives the days with no record. On
        // day 10 with 7 records, days is 3 and replenishing is allowed; on day 7 with 7 records it
        // is 0, and it is not.
        int days = ServerTime.Instance.CurServerTime.Day - rsp.listSignInRecord.Count;
        m_CanBq = days > 0;

        // The mood comes from the last record when the player is already signed in, so that branch
        // expects at least one record in the list.
        if (!m_AlreadySignIn)
            m_MoodId = 0;
        else
        {
            SignInRecordEx lastRecord = m_SignInRecords[m_SignInRecords.Count - 1];
            m_MoodId = lastRecord.moodId;
        }
    }

    public void HandleSignInRsp(SignInRsp rsp)
    {
        // On success this takes the server's updated record list and counters; the mood id is left
        // as it was.
        if (rsp.error == Error.ErrorID.Success)
        {
            m_Month = rsp.month;
            m_AlreadySignIn = true;
            m_SignInRecords = rsp.listNewSignInRecord;
            m_LeftReplenishSignTimes = rsp.leftReplenishSignTimes;
            m_AlreadyReplenishSignTimes = rsp.alreadyReplenishSignTimes;

            int days = ServerTime.Instance.CurServerTime.Day - rsp.listNewSignInRecord.Count;
            m_CanBq = days > 0;
        }
        else if (rsp.error == Error.ErrorID.SignIn_MonthInvalid)
        {
            // The month has rolled over: take the new month's rewards and clear the records, the
            // sign-in flag and the mood so the month starts fresh. Any other error leaves all
            // state unchanged.
            m_SignInRewards = rsp.listNewSignInReward;
            m_SignInRecords = new List<SignInRecordEx>();
            m_AlreadySignIn = false;
            m_MoodId = 0;
            m_Month = rsp.month;
        }
    }

    public void HandleSetSignInMoodRsp(SetSignInMoodRsp rsp)
    {
        if (rsp.error == Error.ErrorID.Success)
        {
            m_MoodId = rsp.moodId;
            // The chosen mood is also written into the last record, so views built from
            // SignInRecords show it; this needs a non-empty list.
            SignInRecordEx lastSignInRecord = m_SignInRecords[m_SignInRecords.Count - 1];
            lastSignInRecord.moodId = rsp.moodId;
        }
        else if (rsp.error == Error.ErrorID.SignIn_MonthInvalid)
        {
            m_SignInRewards = rsp.listNewSignInReward;
            m_SignInRecords = new List<SignInRecordEx>();
            m_AlreadySignIn = false;
            m_MoodId = 0;
            m_Month = rsp.month;
        }
    }

    /// <summary>
    /// 加载本地数据
    /// </summary>
    public void LoadStaticData()
    {
        // Loads the mood and replenish-cost tables. Both are later read by type through
        // StaticDataVisitor: costs in ReplenishSignCostConfList, moods by id in SignInRewardItem.
        GlobalFunc.LoadStaticBytes("signin.bytes", new Type[] { typeof(SignInMoodStaticData) });
        GlobalFunc.LoadStaticBytes("replenishsigncostconf.bytes", new Type[] { typeof(ReplenishSignCostConf) });
    }

    public void ClearData()
    {
        // Only drops the shared reference; code still holding the old instance keeps its data.
        s_SignInData = null;
    }

    private List<ReplenishSignCostConf> ReplenishSignCostConfList
    {
        get
        {
            // Filled on first use from the static data. If that yields nothing, the list stays
            // empty and the enumeration is repeated on the next access.
            if (m_ReplenishSignCostConfList.Count == 0)
            {
                System.Collections.IEnumerable enums = StaticDataVisitor.Instance.GetDataEnumerator<ReplenishSignCostConf>();
                System.Collections.IEnumerator et = enums.GetEnumerator();
                while (et.MoveNext())
                {
                    ReplenishSignCostConf info = et.Current as ReplenishSignCostConf;
                    // Entries that are not ReplenishSignCostConf are skipped; an entry already in
                    // the list is logged and not added twice.
                    if (info == null)
                        continue;
                    if (!m_ReplenishSignCostConfList.Contains(info))
                        m_ReplenishSignCostConfList.Add(info);
                    else
                        GlobalFunc.LogError("Two ReplenishSignCostConf has same id !");
                }
            }
            return m_ReplenishSignCostConfList;
        }
    }

    public ReplenishSignCostConf GetReplenishSignCostConfByTimes(int times)
    {
        // Linear scan that returns the first entry whose Times equals the argument, or null when
        // none matches, so callers must check the result.
        for (int i = 0; i < ReplenishSignCostConfList.Count; ++i)
        {
            if (ReplenishSignCostConfList[i].Times == times)
                return ReplenishSignCostConfList[i];
        }
        return null;
    }
}
