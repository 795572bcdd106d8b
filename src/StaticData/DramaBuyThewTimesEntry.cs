using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// The price of the n-th purchase of drama stamina (keyed by BuyTimes): the currency resource and amount.
    /// </summary>
    [ProtoContract]
    public class DramaBuyThewTimesEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int BuyTimes;

        [ProtoMember(3)]
        public readonly int CostMoneyType;

        [ProtoMember(4)]
        public readonly int CostMoneyNum;
    }
}
