using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A player scouting level (keyed by level): the exp to the next level (0 at the top) and the damage bonus it gives.
    /// </summary>
    [ProtoContract]
    public class GuildBossPlayerScountLevelConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int NextLevelNeedExp;

        [ProtoMember(3)]
        public readonly int AddDamageValue;
    }
}
