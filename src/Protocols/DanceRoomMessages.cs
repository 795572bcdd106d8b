using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protocols
{
    /// <summary>The host asks to change the room's song, mode or settings.</summary>
    [ProtoContract]
    public class PlayerChangeMusicReq : ProtoBody
    {
        [ProtoMember(1)]
        public DanceSceneMutableInfo info;
    }

    /// <summary>The room's song and settings changed; championInfo is the song's best score.</summary>
    [ProtoContract]
    public class PlayerChangeMusicNtf : ProtoBody
    {
        [ProtoMember(1)]
        public DanceSceneMutableInfo info;
        [ProtoMember(2)]
        public SongScoreRankInfo championInfo;
    }

    /// <summary>
    /// A stretch of rounds danced as lovers (the hug sections), by round index.
    /// </summary>
    [ProtoContract]
    public class LoverSection
    {
        [ProtoMember(1)]
        public int begin_index;
        [ProtoMember(2)]
        public int end_index;
    }

    /// <summary>
    /// Everything the clients need to start the same dance: song, mode, stage data and the
    /// random seed, and the lover teams when the match has them.
    /// </summary>
    [ProtoContract]
    public class PrepareStartNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int musicId;
        [ProtoMember(2)]
        public EDanceMode mode;
        [ProtoMember(3)]
        public EDifficulty difficulty;
        [ProtoMember(4)]
        public EPlayWay playway;
        [ProtoMember(5)]
        public int bgId;
        [ProtoMember(6)]
        public int rand;
        [ProtoMember(7)]
        public string checkKey;
        [ProtoMember(8)]
        public byte[] stage;
        [ProtoMember(9)]
        public List<LoverSection> lover_section_list = new List<LoverSection>();
        [ProtoMember(10)]
        public List<ulong> match_lover_team1;
        [ProtoMember(11)]
        public List<ulong> match_lover_team2;
    }

    [ProtoContract]
    public class PlayerStartReq : ProtoBody
    {
    }

    [ProtoContract]
    public class PlayerStartFailRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID error;
    }

    /// <summary>The host urges the others to get ready.</summary>
    [ProtoContract]
    public class HastenToReadyReq : ProtoBody
    {
    }

    [ProtoContract]
    public class OpenDancePositionReq : ProtoBody
    {
        [ProtoMember(1)]
        public int pos;
    }

    [ProtoContract]
    public class OpenDancePositionRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID error;
    }

    [ProtoContract]
    public class OpenDancePositionNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int pos;
    }

    [ProtoContract]
    public class CloseDancePositionReq : ProtoBody
    {
        [ProtoMember(1)]
        public int pos;
    }

    [ProtoContract]
    public class CloseDancePositionRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID error;
    }

    [ProtoContract]
    public class CloseDancePositionNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int pos;
    }

    [ProtoContract]
    public class ChangeDancePositionNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ulong roleId;
        [ProtoMember(2)]
        public int newPos;
    }

    /// <summary>The backgrounds the host may choose from, and the one chosen by default.</summary>
    [ProtoContract]
    public class HostDanceSceneInfoNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int defaultChooseSceneId;
        [ProtoMember(2)]
        public Dictionary<int, bool> danceSceneDic = new Dictionary<int, bool>();
    }

    /// <summary>A dancer of a team dance room asks to join a team (None: leave its team).</summary>
    [ProtoContract]
    public class TeamOperationReq : ProtoBody
    {
        [ProtoMember(1)]
        public TeamId teamId;
    }

    [ProtoContract]
    public class TeamOperationRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errCode;
    }

    /// <summary>The members of one team of a team dance room.</summary>
    [ProtoContract]
    public class TeamStateNtf : ProtoBody
    {
        [ProtoMember(1)]
        public TeamId teamId;
        [ProtoMember(2)]
        public List<ulong> roleIds = new List<ulong>();
    }

    [ProtoContract]
    public class PlayerChangeMusicFailRsp : ProtoBody
    {
    }

    /// <summary>The host urges this player to get ready.</summary>
    [ProtoContract]
    public class HastenToReadyNtf : ProtoBody
    {
    }

    /// <summary>The server found a round report wrong.</summary>
    [ProtoContract]
    public class ReportRoundInfoFailRsp : ProtoBody
    {
    }

    /// <summary>The stage starts for everyone in the room.</summary>
    [ProtoContract]
    public class StartStageNtf : ProtoBody
    {
    }
}
