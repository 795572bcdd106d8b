using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A stage of a guild boss (BossId, StageIndex): the boss's blood there and the reward for clearing it.
    /// </summary>
    [ProtoContract]
    public class GuildBossStageConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int BossId;

        [ProtoMember(3)]
        public readonly int StageIndex;

        [ProtoMember(4)]
        public readonly int Blood;

        [ProtoMember(5)]
        public readonly string MaleRewared = string.Empty;

        [ProtoMember(6)]
        public readonly string FemaleRewared = string.Empty;
    }
}
