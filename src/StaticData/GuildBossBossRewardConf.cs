using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A guild boss (keyed by BossId): its egg kind (1 to 5), stars, what it wears (Clothes, "type:value|..." by EItemType number) and the reward for killing it ("id,count[,lefttime]|..." per sex).
    /// </summary>
    [ProtoContract]
    public class GuildBossBossRewardConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly string Name = string.Empty;

        [ProtoMember(3)]
        public readonly int Egg;

        [ProtoMember(4)]
        public readonly int Star;

        [ProtoMember(5)]
        public readonly string Clothes = string.Empty;

        [ProtoMember(6)]
        public readonly string MaleRewareItem = string.Empty;

        [ProtoMember(7)]
        public readonly string FemaleRewareItem = string.Empty;
    }
}
