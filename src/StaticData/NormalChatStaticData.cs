using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A ready-made chat phrase.
    /// </summary>
    [ProtoContract]
    public class NormalChatStaticData
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly string Text = string.Empty;
    }
}
