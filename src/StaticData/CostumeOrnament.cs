using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A piece shown in the exhibition hall: the goods, its tier and sex, the shelf times ("yyyy-MM-dd HH:mm:ss", empty for always) and the activity or auction it is tied to.
    /// </summary>
    [ProtoContract]
    public class CostumeOrnament
    {
        [ProtoMember(1)]
        public readonly int GoodsId;

        [ProtoMember(2)]
        public readonly int ExhibitTypeId;

        [ProtoMember(3)]
        public readonly int Sex;

        [ProtoMember(4)]
        public readonly int Priority;

        [ProtoMember(5)]
        public readonly string OnShelfTime = string.Empty;

        [ProtoMember(6)]
        public readonly string OffShelfTime = string.Empty;

        [ProtoMember(7)]
        public readonly bool IsOutPrint;

        [ProtoMember(8)]
        public readonly int ActivityId;

        [ProtoMember(9)]
        public readonly int AuctionId;

        [ProtoMember(10)]
        public readonly string CurActivBegTime = string.Empty;

        [ProtoMember(11)]
        public readonly string CurActivEndTime = string.Empty;

        [ProtoMember(12)]
        public readonly int BoutiqueId;
    }
}
