using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// An exchange of boss fragments (two cost items) for a reward, for the bosses of one egg kind (BossEgg), at most MaxExchangeTimes.
    /// </summary>
    [ProtoContract]
    public class GuildBossFragmentExchangedConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int BossEgg;

        [ProtoMember(3)]
        public readonly int CostItemId1;

        [ProtoMember(4)]
        public readonly int CostItemNum1;

        [ProtoMember(5)]
        public readonly int CostItemId2;

        [ProtoMember(6)]
        public readonly int CostItemNum2;

        [ProtoMember(7)]
        public readonly int MaxExchangeTimes;

        [ProtoMember(8)]
        public readonly string MaleReward = string.Empty;

        [ProtoMember(9)]
        public readonly string FemaleReward = string.Empty;
    }
}
