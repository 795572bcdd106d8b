/*
 * Messages for guild boss damage reports: a per-stage ranking reply built from Damager entries
 * with the caller's own total, rate and rank, a full report list grouped under int keys, and a
 * notice that pushes BossReport entries for one stage. Their collection fields are initialized, so
 * an empty collection arrives as an empty object rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;
using Protocols.Error;

namespace Protocols
{
    [ProtoContract]
    public class GuildBossOpenReportUiReq : ProtoBody
    {
        [ProtoMember(1)]
        public int StageIndex;
    }

    [ProtoContract]
    public class GuildBossOpenReportUiRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int StageIndex;
        [ProtoMember(2)]
        public int BossId;
        /// <summary>
        /// Can be ordered highest damage first with Damager.Compare.
        /// </summary>
        [ProtoMember(3)]
        public List<Damager> rank = new List<Damager>();
        [ProtoMember(4)]
        public int MyTotalDamgeValue;
        [ProtoMember(5)]
        public float MyTotalDamgeRate;
        [ProtoMember(6)]
        public int MyRank;
        [ProtoMember(7)]
        public Protocols.Error.ErrorID ErrorCode;
    }

    /// <summary>
    /// 请求工会战报
    /// </summary>
    [ProtoContract]
    public class GuildBossReportListReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
    }
    /// <summary>
    /// 回复工会战报
    /// </summary>
    [ProtoContract]
    public class GuildBossOpenReportListRsp : ProtoBody
    {
        /// <summary>
        /// Each entry maps an int key to a whole list of BossReport. protobuf-net sends the
        /// dictionary as repeated key/value pairs.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, List<BossReport>> report = new Dictionary<int, List<BossReport>>();
        [ProtoMember(2)]
        public Protocols.Error.ErrorID ErrorCode;
    }

    [ProtoContract]
    public class GuildBossReportNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int StageIndex;
        [ProtoMember(2)]
        public List<BossReport> report = new List<BossReport>();
    }
}
