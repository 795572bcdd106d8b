/*
 * Holds client-side leaderboard rows and the group that bundles one board with the local player's
 * standing. Each row fills itself from a protocol element through SerializeData, with subclasses
 * adding a group name or a partner's fields. Rows order themselves through CompareTo, so sorting a
 * list puts higher KeyValue first and breaks ties by ReachTimePoint.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// One leaderboard as cached by RankLogic. m_SelfRankId is 0 when the local player is not on the
/// list, and m_SelfValue then keeps the value the server reported for them.
/// </summary>
public class RankInfoGroup
{
    public List<RankBaseInfo> m_RankList { get; set; }
    public int m_SelfRankId { get; set; }
    public long m_SelfValue { get; set; }
    public int m_MyTrend { get; set; }
}

/// <summary>
/// 排行榜类
/// </summary>
public class RankBaseInfo : IComparable<RankBaseInfo>
{
    public int RankID { get; set; }
    public Protocols.RANK_TYPE RankType { get; set; }
    public Protocols.RANK_PERIOD_TYPE RankPeriodType { get; set; }
    public bool HasSelected { get; set; }
    public ulong PlayerID { get; set; }
    public string PlayerName { get; set; }
    public Protocols.ESex Sex { get; set; }
    public int Level { get; set; }
    public int VIPLevel { get; set; }
    public bool IsVIP { get; set; }
    public string HeadURL { get; set; }
    public uint HeadFrameID { get; set; }
    public System.DateTime ReachTimePoint { get; set; }
    public long KeyValue { get; set; }

    /// <summary>
    /// Copies one player's fields from a protocol element, and any nonzero isVip counts as VIP.
    /// RankID, RankType and RankPeriodType are not touched here; the caller sets them after this
    /// call.
    /// </summary>
    public virtual void SerializeData(Protocols.Elem elem)
    {
        PlayerID = elem.id;
        PlayerName = elem.name;
        Sex = (Protocols.ESex)elem.sex;
        Level = elem.level;
        VIPLevel = elem.vip;
        IsVIP = elem.isVip == 0 ? false : true;
        HeadURL = elem.icon;
        ReachTimePoint = elem.time;
        KeyValue = elem.value;
        HeadFrameID = elem.headFrameID;
    }

    /// <summary>
    /// The base form of the couple overload reads only the male side, so PlayerID and PlayerName
    /// describe that partner.
    /// </summary>
    public virtual void SerializeData(Protocols.CoupleElem elem)
    {
        SerializeData(elem.elemMale);
    }

    public int CompareTo(RankBaseInfo y)
    {
        int resule = 0;
        if (this.KeyValue != y.KeyValue)
        {
            // Orders by KeyValue descending: a smaller KeyValue returns 1 and goes later. For
            // example, 80 against 50 returns -1, so the 80 row sorts first.
            resule = (this.KeyValue - y.KeyValue <= 0) ? 1 : -1;
        }
        else
        {
            // On equal score, the earlier ReachTimePoint sorts first. Equal times compare as equal.
            resule = this.ReachTimePoint.CompareTo(y.ReachTimePoint);
        }
        return resule;
    }

}

/// <summary>
/// Row type for contribution and dance-group boards, which carry a group name alongside the
/// player's fields.
/// </summary>
public class RankContributeInfo : RankBaseInfo
{
    public string DanceGrounName { get; set; }
    public override void SerializeData(Protocols.Elem elem)
    {
        base.SerializeData(elem);
        DanceGrounName = elem.GroupName;
    }
}

public class RankCoupleInfo : RankBaseInfo
{
    public ulong CoupleId { get; set; }
    public ulong FemalePlayerID { get; set; }
    public string FemalePlayerName { get; set; }
    public int FemaleLevel { get; set; }
    public int FemaleVIPLevel { get; set; }
    public bool FemaleIsVIP { get; set; }
    public string FemaleHeadURL { get; set; }

    public Protocols.ESex FemaleSex { get; set; }
    public uint FemaleHeadFrameID { get; set; }

    public DateTime CeremonyTime { get; set; }  //婚礼时间

    /// <summary>
    /// Fills the male side through the base overload, then the female partner. It then replaces
    /// ReachTimePoint and KeyValue with the couple-level time and value, so sorting uses the pair's
    /// score rather than the male element's.
    /// </summary>
    public override void SerializeData(Protocols.CoupleElem elem)
    {
        base.SerializeData(elem);
        FemalePlayerID = elem.elemFemale.id;
        FemalePlayerName = elem.elemFemale.name;
        FemaleLevel = elem.elemFemale.level;
        FemaleVIPLevel = elem.elemFemale.vip;
        FemaleIsVIP = elem.elemFemale.isVip == 0 ? false : true;
        FemaleHeadURL = elem.elemFemale.icon;
        FemaleSex = (Protocols.ESex)elem.elemFemale.sex;
        FemaleHeadFrameID = elem.elemFemale.headFrameID;

        CoupleId = elem.id;
        ReachTimePoint = elem.time;
        KeyValue = elem.value;

        CeremonyTime = elem.ceremonyDateTime;
    }
}
