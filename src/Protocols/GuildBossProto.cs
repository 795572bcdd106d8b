/*
 * Request and reply messages for the guild boss feature, serialized with protobuf-net. Most
 * requests carry a RoleId and sometimes a stage or reward Id, and most replies echo those ids next
 * to an ErrorID. BossInfo, Scoutser, ScoutInfo, Damager and BossReport are shared pieces nested
 * inside the replies. Scoutser and Damager each offer a static Compare that sorts a list highest
 * first. The ProtoMember numbers are each field's identity on the wire, so renumbering or reusing
 * one within a class breaks reading by the other side, while renaming a field leaves the bytes
 * unchanged.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Protocols.Error;

namespace Protocols
{
    /// <summary>
    /// Sends the current GuildBossPhase, then a begin and end DateTime for each of four windows as
    /// separate fields, plus the IsSelectBoss flag at tag 10.
    /// </summary>
    [ProtoContract]
    public class GuildBossPhaseNtf : ProtoBody
    {
        [ProtoMember(1)]
        public GuildBossPhase Phase;
        [ProtoMember(2)]
        public DateTime SelectBeginTime;
        [ProtoMember(3)]
        public DateTime SelectEndTime;
        [ProtoMember(4)]
        public DateTime PrepareBeginTime;
        [ProtoMember(5)]
        public DateTime PrepareEndTime;
        [ProtoMember(6)]
        public DateTime StartBeginTime;
        [ProtoMember(7)]
        public DateTime StartEndTime;
        [ProtoMember(8)]
        public DateTime IdleBeginTime;
        [ProtoMember(9)]
        public DateTime IdleEndTime;
        [ProtoMember(10)]
        public bool IsSelectBoss;
    }

    //战报
    [ProtoContract]
    public class BossReport : ProtoBody
    {
        /// <summary>
        /// One report entry: RoleId and RoleName, StageIndex, Difficult, MusicName, DamageVaule and
        /// the time dt. Lists of these are sent by GuildBossOpenReportListRsp and
        /// GuildBossReportNtf.
        /// </summary>
        [ProtoMember(1)]
        public ReportType type;
        [ProtoMember(2)]
        public ulong RoleId;
        [ProtoMember(3)]
        public string RoleName;
        [ProtoMember(4)]
        public int StageIndex;
        [ProtoMember(5)]
        public EDifficulty Difficult;
        [ProtoMember(6)]
        public string MusicName;
        [ProtoMember(7)]
        public int DamageVaule;
        [ProtoMember(8)]
        public DateTime dt;
    }


    /// <summary>
    /// Boss id with its EDanceMode and EDifficulty. It is nested in the select UI reply, the select
    /// reply, the prepare UI reply and the stage UI reply.
    /// </summary>
    [ProtoContract]
    public class BossInfo : ProtoBody
    {
        [ProtoMember(1)]
        public int BossId;
        [ProtoMember(2)]
        public EDanceMode Mod;
        [ProtoMember(3)]
        public EDifficulty Difficulty;
    }

    [ProtoContract]
    public class GuildBossSelectBossOpenUiReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
    }

    [ProtoContract]
    public class GuildBossSelectBossOpenUiRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        [ProtoMember(2)]
        public bool IsSelect;
        /// <summary>
        /// protobuf-net writes nothing for a null nested message, so if Boss is left unset the
        /// receiver also sees null.
        /// </summary>
        [ProtoMember(3)]
        public BossInfo Boss;
        [ProtoMember(4)]
        public int ChangeEggCostResourceNum;
        [ProtoMember(5)]
        public int ChangeModCostResourceNum;
        [ProtoMember(6)]
        public Protocols.Error.ErrorID ErrorCode;
        //职务信息
        [ProtoMember(7)]
        public EDGJob job;
        /// <summary>
        /// GuildResource is a plain int sent at tag 8, after job at tag 7.
        /// </summary>
        [ProtoMember(8)]
        public int GuildResource;
    }

    [ProtoContract]
    public class GuildBossSelectBossReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;

        /// <summary>
        /// The select request carries only the role and this one nested value. The reply returns
        /// the chosen BossInfo and an ErrorCode.
        /// </summary>
        [ProtoMember(2)]
        public SelectBossActor Select;
    }

    [ProtoContract]
    public class GuildBossSelectBossRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        [ProtoMember(2)]
        public BossInfo Boss;
        [ProtoMember(3)]
        public Protocols.Error.ErrorID ErrorCode;
    }


    [ProtoContract]
    public class Scoutser : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        [ProtoMember(2)]
        public string Name;
        [ProtoMember(3)]
        public int ScoutsExp;

        /// <summary>
        /// Returns i2.ScoutsExp - i1.ScoutsExp, so List.Sort(Scoutser.Compare) puts the largest
        /// ScoutsExp first. For example, i1 = 10 and i2 = 30 gives 20, which places i1 after i2.
        /// Equal values return 0, and List.Sort does not keep their original order.
        /// </summary>
        public static int Compare(Scoutser i1, Scoutser i2)
        {
            return i2.ScoutsExp - i1.ScoutsExp;
        }
    }

    [ProtoContract]
    public class ScoutInfo : ProtoBody
    {
        /// <summary>
        /// Rank has no initializer, so an empty ranking arrives as null. It can be ordered with
        /// Scoutser.Compare, and the guild-wide level and exp plus the My* values travel beside it.
        /// </summary>
        [ProtoMember(1)]
        public List<Scoutser> Rank;
        [ProtoMember(2)]
        public int GuildScoutsLevel;
        [ProtoMember(3)]
        public int GuildScoutsExp;
        [ProtoMember(4)]
        public int MyScoutsLevel;
        [ProtoMember(5)]
        public int MyScoutsExp;
        [ProtoMember(6)]
        public int MyTotalScoutsExp;
    }

    [ProtoContract]
    public class GuildBossPrepareOpenUiReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
    }

    [ProtoContract]
    public class GuildBossPrepareOpenUiRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        [ProtoMember(2)]
        public BossInfo Boss;
        /// <summary>
        /// The prepare UI reply bundles the BossInfo with the ScoutInfo under the field name
        /// Scount.
        /// </summary>
        [ProtoMember(3)]
        public ScoutInfo Scount;
        [ProtoMember(4)]
        public Protocols.Error.ErrorID ErrorCode;
    }

    [ProtoContract]
    public class GuildBossPlayerScountReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        /// <summary>
        /// ScountType and times are raw ints, and nothing in this message limits their range.
        /// </summary>
        [ProtoMember(2)]
        public int ScountType;
        [ProtoMember(3)]
        public int times;

    }

    [ProtoContract]
    public class GuildBossPlayerScountRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        /// <summary>
        /// The initializer runs whenever protobuf-net constructs this object, so both sender and
        /// receiver start with a non-null ScoutInfo here.
        /// </summary>
        [ProtoMember(2)]
        public ScoutInfo Scount = new ScoutInfo();
        [ProtoMember(3)]
        public Protocols.Error.ErrorID ErrorCode;
    }

    [ProtoContract]
    public class GuildBossPlayerOpenRewardUiReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
    }

    [ProtoContract]
    public class GuildBossPlayerOpenRewardUiRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        /// <summary>
        /// protobuf-net sends each dictionary as repeated key/value pairs. With no initializer, an
        /// empty dictionary arrives as null, and this also applies to ExchangeRewardRecord.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<int, bool> ScountGetRewardRecord;
        [ProtoMember(3)]
        public Dictionary<int, int> ExchangeRewardRecord;
        [ProtoMember(4)]
        public int TotalScountValue;
        [ProtoMember(5)]
        public Protocols.Error.ErrorID ErrorCode;
    }

    [ProtoContract]
    public class GuildBossPlayerGetSCountRewardReq : ProtoBody
    {
        /// <summary>
        /// The request names this field roleId while the reply uses RoleId. Only the tag number
        /// matters on the wire.
        /// </summary>
        [ProtoMember(1)]
        public ulong roleId;
        [ProtoMember(2)]
        public int Id;
    }

    [ProtoContract]
    public class GuildBossPlayerGetSCountRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        [ProtoMember(2)]
        public int Id;
        [ProtoMember(3)]
        public Protocols.Error.ErrorID ErrorCode;
    }

    [ProtoContract]
    public class GuildBossPlayeExchangeReq : ProtoBody
    {
        /// <summary>
        /// This request has the same shape as GuildBossPlayerGetSCountRewardReq (roleId at tag 1,
        /// Id at tag 2), so the two are told apart only by message type.
        /// </summary>
        [ProtoMember(1)]
        public ulong roleId;
        [ProtoMember(2)]
        public int Id;
    }

    [ProtoContract]
    public class GuildBossPlayeExchangeRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        [ProtoMember(2)]
        public int Id;
        [ProtoMember(3)]
        public Protocols.Error.ErrorID ErrorCode;
    }

    [ProtoContract]
    public class GuildBossPlayerOpenBossMapUiReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
    }

    [ProtoContract]
    public class GuildBossPlayerOpenBossMapUiRsp : ProtoBody
    {
        /// <summary>
        /// The counters are independent ints. Nothing here relates them to each other, for example
        /// AlreayBuyFightTimes to MaxBuyFightTimes or VipFiryTimes.
        /// </summary>
        [ProtoMember(1)]
        public int FeeFightTimes;
        [ProtoMember(2)]
        public int AlreayBuyFightTimes;
        [ProtoMember(3)]
        public int MaxBuyFightTimes;
        [ProtoMember(4)]
        public int AlreayUseFightTimes;
        /// <summary>
        /// Maps an int key to a float. The initializer gives the handler a dictionary to add to
        /// directly and gives the receiver an empty dictionary, not null, when no pairs arrive.
        /// </summary>
        [ProtoMember(5)]
        public Dictionary<int, float> LeftBloodPerList = new Dictionary<int, float>();
        [ProtoMember(6)]
        public Protocols.Error.ErrorID ErrorCode;
        [ProtoMember(7)]
        public int VipFiryTimes;
    }

    [ProtoContract]
    public class GuildBossPlayerBossBloodReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
    }

    [ProtoContract]
    public class GuildBossPlayerBossBloodRsp : ProtoBody
    {
        /// <summary>
        /// Same shape and initialization as LeftBloodPerList in GuildBossPlayerOpenBossMapUiRsp.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, float> LeftBloodPerList = new Dictionary<int, float>();
        [ProtoMember(2)]
        public Protocols.Error.ErrorID ErrorCode;
    }

    [ProtoContract]
    public class Damager : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        [ProtoMember(2)]
        public string Name;
        [ProtoMember(3)]
        public int DamageValue;
        [ProtoMember(4)]
        public float DamageRate;
        [ProtoMember(5)]
        public int FightTimes;
        [ProtoMember(6)]
        public int ScountLevel;
        [ProtoMember(7)]
        public ESex sex;
        [ProtoMember(8)]
        public string headIcon;
        /// <summary>
        /// A uint, the same type as headFrameID in the head frame messages.
        /// </summary>
        [ProtoMember(9)]
        public uint headFrameID;

        /// <summary>
        /// Returns i2.DamageValue - i1.DamageValue, giving a descending sort. For example, i1 = 500
        /// and i2 = 200 gives -300, so i1 sorts first.
        /// </summary>
        public static int Compare(Damager i1, Damager i2)
        {
            return i2.DamageValue - i1.DamageValue;
        }
    }

    [ProtoContract]
    public class GuildBossPlayerOpenBossStageUiReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        [ProtoMember(2)]
        public int StageId;
    }

    [ProtoContract]
    public class GuildBossPlayerOpenBossStageUiRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int StageId;
        [ProtoMember(2)]
        public bool IsUpGrade;
        [ProtoMember(3)]
        public BossInfo Boss;
        /// <summary>
        /// With no initializer, an empty DamageRank arrives as null. It can be ordered with
        /// Damager.Compare.
        /// </summary>
        [ProtoMember(4)]
        public List<Damager> DamageRank;
        [ProtoMember(5)]
        public int TotalDamgeValue;
        [ProtoMember(6)]
        public int AlreayUseFeeChangeModTimes;
        [ProtoMember(7)]
        public Protocols.Error.ErrorID ErrorCode;
    }

    [ProtoContract]
    public class GuildBossPlayerChangeModReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        [ProtoMember(2)]
        public int StageId;
    }

    [ProtoContract]
    public class GuildBossPlayerChangeModRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        /// <summary>
        /// The new mode and difficulty come back as two separate enums rather than as a BossInfo.
        /// </summary>
        [ProtoMember(2)]
        public EDanceMode mode;
        [ProtoMember(3)]
        public EDifficulty difficulty;
        [ProtoMember(4)]
        public Protocols.Error.ErrorID ErrorCode;
    }

    [ProtoContract]
    public class GuildBossPlayerUpGradeReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
    }

    [ProtoContract]
    public class GuildBossPlayerUpGradeRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        [ProtoMember(2)]
        public Protocols.Error.ErrorID ErrorCode;
    }

    [ProtoContract]
    public class GuildBossPlayerFightReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        [ProtoMember(2)]
        public int StageId;
    }

    [ProtoContract]
    public class GuildBossPlayerFightRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        /// <summary>
        /// OrgBlood is sent alongside the StageId the request named.
        /// </summary>
        [ProtoMember(2)]
        public int OrgBlood;
        [ProtoMember(3)]
        public int StageId;
        [ProtoMember(4)]
        public Protocols.Error.ErrorID ErrorCode;
    }

    [ProtoContract]
    public class GuildBossPlayerBuyFightTimesReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;

    }

    [ProtoContract]
    public class GuildBossPlayerBuyFightTimesRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        [ProtoMember(2)]
        public Protocols.Error.ErrorID ErrorCode;
    }

    [ProtoContract]
    public class GuildBossPlayerOpenStageRewardReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        [ProtoMember(2)]
        public int StageId;
    }

    [ProtoContract]
    public class GuildBossPlayerOpenStageRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        [ProtoMember(2)]
        public int StageId;
        /// <summary>
        /// Int keys mapped to bool. It has no initializer, so it is null on the receiver when
        /// empty. IsGetWinRecord is a separate single flag.
        /// </summary>
        [ProtoMember(3)]
        public Dictionary<int, bool> GetDamgeRewardRecord;
        [ProtoMember(4)]
        public bool IsGetWinRecord;
        [ProtoMember(5)]
        public Protocols.Error.ErrorID ErrorCode;
    }

    [ProtoContract]
    public class GuildBossPlayerGetStageDamgeRewardReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        [ProtoMember(2)]
        public int Id;
        [ProtoMember(3)]
        public int StageId;
    }

    [ProtoContract]
    public class GuildBossPlayerGetStageDamgeRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        [ProtoMember(2)]
        public int StageId;
        /// <summary>
        /// The request sends Id at tag 2 and StageId at tag 3, while this reply puts StageId at tag
        /// 2 and the id as RewardId at tag 3. The two classes therefore are not interchangeable on
        /// the wire.
        /// </summary>
        [ProtoMember(3)]
        public int RewardId;
        [ProtoMember(4)]
        public Protocols.Error.ErrorID ErrorCode;
    }

    [ProtoContract]
    public class GuildBossPlayerGetPassStageRewardReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        [ProtoMember(2)]
        public int Id;
        [ProtoMember(3)]
        public int StageId;
    }

    [ProtoContract]
    public class GuildBossPlayerGetPassStageRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        /// <summary>
        /// Unlike the damage-reward reply, this reply does not echo the requested Id.
        /// </summary>
        [ProtoMember(2)]
        public int StageId;
        [ProtoMember(3)]
        public Protocols.Error.ErrorID ErrorCode;
    }
}
