/*
 * Defines protobuf-net contracts for a newbie-teaching notice and for several groups of settings.
 * ActivitySetting and PartySetting only group other settings as sub-messages, so their parts
 * arrive nested one level deeper. None of the settings classes derives from ProtoBody, so they
 * travel inside other messages. Tags must stay stable for both sides to decode.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Protocols
{
// sever to client notify to teach newbie play
[ProtoContract]
public class NewbieTeachNtf : PlayerLoginInfo
{
    [ProtoMember(1)]
    public ESex teacherSex;
    [ProtoMember(2)]
    public string teacherName;
    /// <summary>
    /// dictDefaultCloth maps int to int and, like stage below, stays null on the receiver when it
    /// is not sent.
    /// </summary>
    [ProtoMember(3)]
    public Dictionary<int, int> dictDefaultCloth;
    /// <summary>
    /// stage is raw bytes, written as one length-delimited field with no structure given here.
    /// </summary>
    [ProtoMember(4)]
    public byte[] stage;
}

///<summary>
/// 开关设置，关闭某功能时，开启开关
///</summary>
[ProtoContract]
public class SwitchSetting
{
    /// <summary>
    /// Per the class summary, true turns a feature off; since protobuf-net by default does not
    /// write false, a message with no switches set leaves all seven features on.
    /// </summary>
    [ProtoMember(1)]
    public bool shareSetting;

    [ProtoMember(2)]
    public bool playerSetting;

    [ProtoMember(3)]
    public bool giftCodeSetting;

    [ProtoMember(4)]
    public bool wishSetting;

    [ProtoMember(5)]
    public bool VIPSetting;

    [ProtoMember(6)]
    public bool WorldMapSetting;

    [ProtoMember(7)]
    public bool weddingRedEnvelope;  // 婚宴红包开关
}

///<summary>
/// 杂项设置
///</summary>
[ProtoContract]
public class MiscSetting
{
    [ProtoMember(1)]
    public int HeartbeatTimeout; // 前端自动回复超时时间，单位：秒
}

///<summary>
/// 前端戏剧相关配置项
///</summary>
[ProtoContract]
public class DramaSetting
{
    [ProtoMember(1)]
    public int FreeMaxThew;     // 提供免费服务时的最大隐藏体力，低于此项时，前端使用绳子加绳子，达到此项时，前端将禁用绳子

    /// <summary>
    /// RushOneTimeInSecond, RushCostCurrencyType and RushCostCurrencyMount price one rush together;
    /// with 600, type 2 and 10, each rush of 600 seconds costs 10 of currency type 2.
    /// </summary>
    [ProtoMember(2)]
    public int RushOneTimeInSecond;     // 加速戏剧一次的时间，单位：秒

    [ProtoMember(3)]
    public int RushCostCurrencyType;    // 加速戏剧一次消耗的货币的类型

    [ProtoMember(4)]
    public int RushCostCurrencyMount;   // 加速戏剧一次消耗的货币的量

    [ProtoMember(5)]
    public int ThewRecoveryIntervalMinute;  // 隐藏体力恢复速率, 单位：分钟
}


/// <summary>
/// 约会相关配置
/// </summary>
[ProtoContract]
public class LoverDateSetting
{
    [ProtoMember(1)]
    public int greetingBroadcastCostCurrencyType;   // 每日问候发起广播花费的货币类型

    [ProtoMember(2)]
    public int greetingBroadcastCostCurrencyMount;  // 每日问候发起广播花费的货币量

    [ProtoMember(3)]
    public int greetingBroadcastAddIntimacy;    // 每日问候在广播倒数时间内被回复，发起人得到增加的好感度

    /// <summary>
    /// loversPerPage times totalPages bounds how many lovers can be listed; 6 per page and 5 pages
    /// allow 30.
    /// </summary>
    [ProtoMember(4)]
    public int loversPerPage;   // 每页伴侣数

    [ProtoMember(5)]
    public int totalPages;      // 可用页数

    [ProtoMember(6)]
    public string grossQuestMaleReward; // 总问候任务男奖励

    [ProtoMember(7)]
    public string grossQuestFemaleReward;   // 总问候任务女奖励

    [ProtoMember(8)]
    public int greetingTimes;           // 每日问候每天免费广播次数

    [ProtoMember(9)]
    public int greetingIntervalHours;   // 每日问候广播间隔时间

    [ProtoMember(10)]
    public int activityOpenLevel;       // 约会系统开启等级

    [ProtoMember(11)]
    public int greetingEffectDurationMS; // 每日问候广播在场景显示毫秒

    [ProtoMember(12)]
    public int greetingEffectOpenLevel;     // 每日问候广播对其他玩家起效开放等级

    [ProtoMember(13)]
    public int greetingBroadcastCostCurrencyMountDiscount;  // 每日问候发起广播销售折扣比例,取值范围0～1

    [ProtoMember(14)]
    public int resetGreetingCdPayType;  // 每日问候重置cd类型

    [ProtoMember(15)]
    public int resetGreetingCdCurrencyMount;    // 每日问候重置cd消费
}

/// <summary>
/// 夺宝配置
/// </summary>
[ProtoContract]
public class IndianaSetting
{
    [ProtoMember(1)]
    public int OneIndianaCurrencyCount;

    [ProtoMember(2)]
    public int TenIndianaCurrencyCount;

    /// <summary>
    /// BuyCountList starts as an empty list, so after decoding it is empty rather than null when no
    /// counts were sent, and decoded entries are appended to it.
    /// </summary>
    [ProtoMember(3)]
    public List<int> BuyCountList = new List<int>();

    [ProtoMember(4)]
    public int UrgentEffectCodeNumPercent;

    [ProtoMember(5)]
    public int MinVipLevelBuyAllCodes;

}

/// <summary>
/// 活动相关配置
/// </summary>
[ProtoContract]
public class ActivitySetting
{
    /// <summary>
    /// Each nested setting is null on the receiver when it was not sent.
    /// </summary>
    [ProtoMember(1)]
    public LoverDateSetting loverDate;

    [ProtoMember(2)]
    public IndianaSetting indiana;
}

/// <summary>
/// 沙滩派对配置
/// </summary>
[ProtoContract]
public class SandBeachSetting
{
    [ProtoMember(1)]
    public int CreateCostItemId;    // 创建派对玩法消耗的道具ID，如沙滩币

    [ProtoMember(2)]
    public int CreateCostItemCount; // 创建派对玩法消耗的道具数量

    [ProtoMember(3)]
    public int MaxEnterTimesEveryDay;   // 每天可以参加的派对次数

    [ProtoMember(4)]
    public int SandBeachCurrencyItemId; // 参加玩法发放的沙滩币道具ID

    [ProtoMember(5)]
    public int JoinCostItemId;  // 参加派对玩法消耗的道具ID，如沙漏

    [ProtoMember(6)]
    public int JoinCostItemCount;   // 参加派对玩法消耗的道具数量

    [ProtoMember(7)]
    public int FireworksStateId; // 派对烟火绽放状态ID

    [ProtoMember(8)]
    public int BarbecueConventionStateId; // 派对烤肉篝火状态ID

    [ProtoMember(9)]
    public int StarBeachStateId; // 派对赶海探宝状态ID

    [ProtoMember(10)]
    public int StateCount;  //需要时间状态的个数

    [ProtoMember(11)]
    public int MaxPickTimes;   // 赶海最大抓取次数
}

/// <summary>
/// 派对配置
/// </summary>
[ProtoContract]
public class PartySetting
{
    [ProtoMember(1)]
    public SandBeachSetting sandData;
}

/// <summary>
/// 加载广告配置
/// </summary>
[ProtoContract]
public class LoadADSetting
{
    /// <summary>
    /// Tags run from 1 to 9 while the name suffixes run from 10 to 18, so a tag is the suffix minus
    /// 9; loading_14 is tag 5.
    /// </summary>
    [ProtoMember(1)]
    public bool loading_10;
    [ProtoMember(2)]
    public bool loading_11;
    [ProtoMember(3)]
    public bool loading_12;
    [ProtoMember(4)]
    public bool loading_13;
    [ProtoMember(5)]
    public bool loading_14;
    [ProtoMember(6)]
    public bool loading_15;
    [ProtoMember(7)]
    public bool loading_16;
    [ProtoMember(8)]
    public bool loading_17;
    [ProtoMember(9)]
    public bool loading_18;
}
} // end Protocols
