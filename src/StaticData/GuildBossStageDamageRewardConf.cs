using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A damage reward of a guild boss stage, reached at DamgeValue damage.
    /// </summary>
    [ProtoContract]
    public class GuildBossStageDamageRewardConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int BossId;

        [ProtoMember(3)]
        public readonly int StageIndex;

        [ProtoMember(4)]
        public readonly int DamgeValue;

        [ProtoMember(5)]
        public readonly string MaleReward = string.Empty;

        [ProtoMember(6)]
        public readonly string FemaleReward = string.Empty;
    }
}
