/*
 * Holds one replenish sign cost row, with readonly fields filled by StaticDataLoader and
 * serialized by protobuf-net tag.
 */
using System;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class ReplenishSignCostConf
    {

        [ProtoMember(1)]
        public readonly Int32 Id;

        [ProtoMember(2)]
        public readonly Int32 Times;

        [ProtoMember(3)]
        public readonly Int32 MoneyType;

        [ProtoMember(4)]
        public readonly Int32 Value;

    }
}
