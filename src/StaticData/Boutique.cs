using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A boutique set of the exhibition hall: its tier (ExhibitTypeId), sex, and the item id lists ("id,id,...") it shows.
    /// </summary>
    [ProtoContract]
    public class Boutique
    {
        [ProtoMember(1)]
        public readonly int BoutiqueId;

        [ProtoMember(2)]
        public readonly int ExhibitTypeId;

        [ProtoMember(3)]
        public readonly int Sex;

        [ProtoMember(4)]
        public readonly string DreamSuit = string.Empty;

        [ProtoMember(5)]
        public readonly string RarePart = string.Empty;

        [ProtoMember(6)]
        public readonly string ColorOrmt = string.Empty;

        [ProtoMember(7)]
        public readonly int AnimationId;
    }
}
