using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A personal scouting reward of a boss, reached at ScountValue scouting points.
    /// </summary>
    [ProtoContract]
    public class GuildBossPlayerScountRewardConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int BossId;

        [ProtoMember(3)]
        public readonly int ScountValue;

        [ProtoMember(4)]
        public readonly string MaleRewared = string.Empty;

        [ProtoMember(5)]
        public readonly string FemaleRewared = string.Empty;
    }
}
