/*
 * Messages for one guild boss stage run. The enter request packs mode, difficulty, blood, scout
 * level, buff flag, stage and star into one message, and the reply returns only an error code. The
 * end notice carries just the role, and two result notices report damage figures, each nesting an
 * EndStageNtf.
 */
using ProtoBuf;
using Protocols.Error;

namespace Protocols
{
    [ProtoContract]
    public class GuildBossPlayerEnterStageReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong roleId;
        [ProtoMember(2)]
        public EDanceMode mode;
        [ProtoMember(3)]
        public EDifficulty difficulty;
        [ProtoMember(4)]
        public int blood;
        [ProtoMember(5)]
        public int scountLevel;
        [ProtoMember(6)]
        public bool isUseGradeBuff;
        [ProtoMember(7)]
        public int stageId;
        [ProtoMember(8)]
        public int bossStar;
    }

    [ProtoContract]
    public class GuildBossPlayerEnterStageRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong roleId;
        /// <summary>
        /// Error.ErrorID resolves inside namespace Protocols to the same Protocols.Error.ErrorID
        /// type the other files write as ErrorID.
        /// </summary>
        [ProtoMember(2)]
        public Error.ErrorID errorCode;
    }

    [ProtoContract]
    public class GuildBossStageEndNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ulong roleId;
    }

    [ProtoContract]
    public class GuildBossScoreNtf : ProtoBody
    {
        [ProtoMember(1)]
        public EndStageNtf stageInfo;
        [ProtoMember(2)]
        public int damageSum;
        [ProtoMember(3)]
        public int damageScore;
        [ProtoMember(4)]
        public int damageGrade;
        [ProtoMember(5)]
        public int damageScount;
        [ProtoMember(6)]
        public bool isUseGradeBuff;
        [ProtoMember(7)]
        public string MusicName;
    }

    [ProtoContract]
    public class GuildBossChallengeResultNtf : ProtoBody
    {
        [ProtoMember(1)]
        public EndStageNtf stageInfo;
        /// <summary>
        /// blood, orgBlood, curBlood and totalBlood are separate ints, and the message itself does
        /// not keep them consistent with one another.
        /// </summary>
        [ProtoMember(2)]
        public int blood;
        [ProtoMember(3)]
        public int damageScore;
        [ProtoMember(4)]
        public int damageGrade;
        [ProtoMember(5)]
        public int damageScount;
        [ProtoMember(6)]
        public int orgBlood;
        [ProtoMember(7)]
        public int curBlood;
        [ProtoMember(8)]
        public int totalBlood;
        [ProtoMember(9)]
        public int totalDamageValue;
        [ProtoMember(10)]
        public int totalDamageRank;
        /// <summary>
        /// isPromoteGrade is a bool sent at tag 11, the last field of this notice.
        /// </summary>
        [ProtoMember(11)]
        public bool isPromoteGrade;
    }
}
