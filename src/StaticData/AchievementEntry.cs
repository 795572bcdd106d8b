using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// An achievement: what counts towards it (CountType, Param), its rewards ("id,count,lefttime|..." items by sex, "id,count|..." resources) and the medal it gives.
    /// </summary>
    [ProtoContract]
    public class AchievementEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly string Name = string.Empty;

        [ProtoMember(3)]
        public readonly string Desc = string.Empty;

        [ProtoMember(4)]
        public readonly int CountType;

        [ProtoMember(5)]
        public readonly int Param;

        [ProtoMember(6)]
        public readonly int Priority;

        [ProtoMember(7)]
        public readonly int RewardPoint;

        [ProtoMember(8)]
        public readonly string MaleReward = string.Empty;

        [ProtoMember(9)]
        public readonly string FemaleReward = string.Empty;

        [ProtoMember(10)]
        public readonly string RewardResource = string.Empty;

        [ProtoMember(11)]
        public readonly int Medal;

        [ProtoMember(12)]
        public readonly int PartyStarBeach;
    }
}
