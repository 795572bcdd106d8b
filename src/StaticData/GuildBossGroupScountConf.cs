using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A guild scouting level (keyed by level): the exp to the next level (0 at the top) and its reward per sex.
    /// </summary>
    [ProtoContract]
    public class GuildBossGroupScountConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int NextLevelNeedExp;

        [ProtoMember(3)]
        public readonly string MaleRewareItem = string.Empty;

        [ProtoMember(4)]
        public readonly string FemaleRewareItem = string.Empty;
    }
}
