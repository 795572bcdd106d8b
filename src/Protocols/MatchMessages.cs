using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using ProtoBuf;

namespace Protocols
{
    /// <summary>
    /// One judged note of a round; each dance mode reports its own subclass.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(BeatupModeRoundInfo))]
    [ProtoInclude(101, typeof(AuditionModeRoundInfo))]
    [ProtoInclude(102, typeof(KaraokeModeRoundInfo))]
    [ProtoInclude(103, typeof(BubbleModeRoundInfo))]
    public class ModeRoundInfo
    {
        [ProtoMember(1)]
        public ERoundRank rank;
        [ProtoMember(2)]
        public int mark;
    }

    [ProtoContract]
    public class BeatupModeRoundInfo : ModeRoundInfo
    {
        [ProtoMember(1)]
        public EBeatupOpera opera;
        [ProtoMember(2)]
        public int midRankCount;
        [ProtoMember(3)]
        public ERoundRank endRank;
    }

    [ProtoContract]
    public class AuditionModeRoundInfo : ModeRoundInfo
    {
        [ProtoMember(1)]
        public int ballCount;
    }

    [ProtoContract]
    public class KaraokeModeRoundInfo : ModeRoundInfo
    {
        [ProtoMember(1)]
        public EKaraokeOpera opera;
        [ProtoMember(2)]
        public int midRankCount;
        [ProtoMember(3)]
        public ERoundRank endRank;
    }

    [ProtoContract]
    public class BubbleModeRoundInfo : ModeRoundInfo
    {
        [ProtoMember(1)]
        public EBubbleOpera opera;
        [ProtoMember(2)]
        public int midRankCount;
        [ProtoMember(3)]
        public ERoundRank endRank;
    }

    /// <summary>
    /// A player's report of one round: its notes, the round's worst rank and its mark, with a
    /// checksum over them and the match's settings.
    /// </summary>
    [ProtoContract]
    public class ReportRoundInfoReq : ProtoBody
    {
        [ProtoMember(1)]
        public int curRound;
        [ProtoMember(2)]
        public ERoundRank keyRank;
        [ProtoMember(3)]
        public int mark;
        [ProtoMember(4)]
        public List<ModeRoundInfo> listInfo = new List<ModeRoundInfo>();
        [ProtoMember(5)]
        public byte[] md5Bytes;
        [ProtoMember(6)]
        public byte[] md5ModeBytes;

        /// <summary>
        /// The MD5 of the match's check code (PrepareStartNtf.checkKey), its settings and this
        /// report's round, key rank and mark.
        /// </summary>
        public byte[] MD5Encrypt(string checkCode, EDanceMode mode, EDifficulty difficulty, EPlayWay playWay, int musicId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(checkCode);
            sb.Append((int)mode);
            sb.Append((int)difficulty);
            sb.Append((int)playWay);
            sb.Append(musicId);
            sb.Append(curRound);
            sb.Append((int)keyRank);
            sb.Append(mark);
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString()));
            }
        }
    }

    /// <summary>The share of the lover section's hearts filled so far, in percent.</summary>
    [ProtoContract]
    public class LoverSectionMarkInfo
    {
        [ProtoMember(1)]
        public int cur_score_per;
    }

    /// <summary>A player's marks after a round, sent to everyone in the match.</summary>
    [ProtoContract]
    public class SyncRoundMarkNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ulong id;
        [ProtoMember(2)]
        public int mark;
        [ProtoMember(3)]
        public int totalMark;
        [ProtoMember(4)]
        public List<ModeRoundInfo> listInfo = new List<ModeRoundInfo>();
        [ProtoMember(5)]
        public LoverSectionMarkInfo lover_section_mark_info;
    }

    /// <summary>One player's result of a stage.</summary>
    [ProtoContract]
    public class EndStagePlayerInfo
    {
        [ProtoMember(1)]
        public ulong id;
        [ProtoMember(2)]
        public EDanceGrade grade;
        [ProtoMember(3)]
        public int mark;
        [ProtoMember(4)]
        public int exp;
        [ProtoMember(5)]
        public int starLight;
        [ProtoMember(6)]
        public int intimacy;
        [ProtoMember(7)]
        public int comboNum;
        [ProtoMember(8)]
        public int continuePerfectNum;
        [ProtoMember(9)]
        public Dictionary<ERoundRank, int> dictRankNum = new Dictionary<ERoundRank, int>();
        [ProtoMember(10)]
        public List<ItemAddInfo> listItem;
    }

    /// <summary>One team's result of a team stage.</summary>
    [ProtoContract]
    public class EndStageTeamInfo
    {
        [ProtoMember(1)]
        public TeamId teamId;
        [ProtoMember(2)]
        public int score;
        [ProtoMember(3)]
        public int exp;
    }

    /// <summary>One lover team's result of a lovers' stage.</summary>
    [ProtoContract]
    public class EndStageLoverTeamInfo
    {
        [ProtoMember(1)]
        public int total_score;
        [ProtoMember(2)]
        public int add_score;
        [ProtoMember(3)]
        public int lover_exp;
        [ProtoMember(4)]
        public int exp;
        [ProtoMember(5)]
        public int star;
        [ProtoMember(6)]
        public int max_star;
    }

    /// <summary>A stage ended: everyone's results, and the teams' when it was a team stage.</summary>
    [ProtoContract]
    public class EndStageNtf : ProtoBody
    {
        [ProtoMember(1)]
        public eStageKind stageKind;
        [ProtoMember(2)]
        public bool is_time_out;
        [ProtoMember(3)]
        public List<EndStagePlayerInfo> listPlayer = new List<EndStagePlayerInfo>();
        [ProtoMember(4)]
        public List<EndStageTeamInfo> listTeam;
        [ProtoMember(5)]
        public EndStageLoverTeamInfo lover_team1;
        [ProtoMember(6)]
        public EndStageLoverTeamInfo lover_team2;
    }
}
