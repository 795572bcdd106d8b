using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A difficulty (Id) and the special-mode levels it allows, as "level,value|level,value".
    /// </summary>
    [ProtoContract]
    public class DanceModuleData
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly string DifficLevel = string.Empty;
    }
}
