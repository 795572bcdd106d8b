using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A star goal of a drama stage: its kind, the text shown and the count to reach (Type 5 needs nothing).
    /// </summary>
    [ProtoContract]
    public class DramaStarEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int Type;

        [ProtoMember(3)]
        public readonly string Desc = string.Empty;

        [ProtoMember(4)]
        public readonly int Param;
    }
}
