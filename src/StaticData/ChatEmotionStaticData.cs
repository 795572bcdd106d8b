using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A chat emotion: the text put in the message and its icon in the emotion atlas.
    /// </summary>
    [ProtoContract]
    public class ChatEmotionStaticData
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly string Text = string.Empty;

        [ProtoMember(3)]
        public readonly string Icon = string.Empty;
    }
}
