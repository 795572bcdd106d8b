using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A drama quest: its catalog, what counts (Param), the rewards ("id,count,lefttime|...") and the stage drop shown for it.
    /// </summary>
    [ProtoContract]
    public class DramaQuestEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int Catalog;

        [ProtoMember(3)]
        public readonly string Name = string.Empty;

        [ProtoMember(4)]
        public readonly string Desc = string.Empty;

        [ProtoMember(5)]
        public readonly string DetailDesc = string.Empty;

        [ProtoMember(6)]
        public readonly int Param;

        [ProtoMember(7)]
        public readonly string RewardList = string.Empty;

        [ProtoMember(8)]
        public readonly string Drop = string.Empty;
    }
}
