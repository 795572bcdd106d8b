/*
 * Holds one sign-in mood record of Id, Name and Icon, serialized by protobuf-net tag.
 */
using System;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class SignInMoodStaticData
    {

        [ProtoMember(1)]
        public readonly Int32 Id;

        [ProtoMember(2)]
        public readonly String Name;

        [ProtoMember(3)]
        public readonly String Icon;

    }
}
