using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// The price of the n-th purchase of guild boss fights (keyed by the purchase count).
    /// </summary>
    [ProtoContract]
    public class GuildBossBuyFightTimesConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int CostMoneyType;

        [ProtoMember(3)]
        public readonly int CoustMoneyNum;
    }
}
