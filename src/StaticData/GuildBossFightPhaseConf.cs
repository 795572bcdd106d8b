using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// The fight phase rules of the guild boss (one row): free dance-mode changes and what a change or an upgrade costs.
    /// </summary>
    [ProtoContract]
    public class GuildBossFightPhaseConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int MaxFeeChangeModTimes;

        [ProtoMember(3)]
        public readonly int ChangeModCostMoneyType;

        [ProtoMember(4)]
        public readonly int ChangeModCostMoneyNum;

        [ProtoMember(5)]
        public readonly int UpGradeCostMoneyType;

        [ProtoMember(6)]
        public readonly int UpGradeCostMoneyNum;
    }
}
