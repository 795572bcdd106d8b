/*
 * Defines two protobuf-net record types loaded by StaticDataLoader: a relation record with a name
 * and two integer columns CallA and CallB, and a call record with a name and an integer Sex.
 */
using System;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class SocialCallRelationStaticData
    {

        [ProtoMember(1)]
        public readonly Int32 Id;

        [ProtoMember(2)]
        public readonly String Name;

        [ProtoMember(3)]
        public readonly Int32 CallA;

        [ProtoMember(4)]
        public readonly Int32 CallB;

    }


    [ProtoContract]
    public class SocialCallStaticData
    {

        [ProtoMember(1)]
        public readonly Int32 Id;

        [ProtoMember(2)]
        public readonly String Name;

        [ProtoMember(3)]
        public readonly Int32 Sex;

    }
}
