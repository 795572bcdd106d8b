/*
 * Holds one switch row: an Id and an integer OnOff.
 */
using System;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class SystemOnOffStaticData
    {

        [ProtoMember(1)]
        public readonly Int32 Id;

        [ProtoMember(2)]
        public readonly Int32 OnOff;

    }
}
