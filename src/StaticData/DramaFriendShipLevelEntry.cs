using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A camp friendship level (Id 0, 1, 2, ...) and the total friendship it takes.
    /// </summary>
    [ProtoContract]
    public class DramaFriendShipLevelEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int TotalExp;
    }
}
