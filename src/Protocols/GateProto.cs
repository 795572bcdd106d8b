/*
 * Gate messages: one that sets a single GateGroupCatagory and value for a RoleID, one that sets
 * arrays of both, a wrapper that broadcasts any ProtoBody to a category and value, and a heartbeat
 * notice with no fields.
 */
using ProtoBuf;
using Protocols.Error;

namespace Protocols
{
    [ProtoContract]
    public class GateGroupSet : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleID;

        [ProtoMember(2)]
        public GateGroupCatagory Catagory;

        [ProtoMember(3)]
        public int CatagoryValue;
    }

    [ProtoContract]
    public class GateGroupSetEx : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleID;

        /// <summary>
        /// Catagory and CatagoryValue are separate repeated fields, and nothing here ties their
        /// lengths together.
        /// </summary>
        [ProtoMember(2)]
        public GateGroupCatagory[] Catagory;

        [ProtoMember(3)]
        public int[] CatagoryValue;
    }

    [ProtoContract]
    public class GateGroupBroadcast : ProtoBody
    {
        [ProtoMember(1)]
        public GateGroupCatagory Catagory;

        [ProtoMember(2)]
        public int CatagoryValue;

        /// <summary>
        /// DynamicType makes protobuf-net write the runtime type with the value, so the receiver
        /// can rebuild the concrete ProtoBody subclass instead of the bare base type.
        /// </summary>
        [ProtoMember(3, DynamicType = true)]
        public ProtoBody ProtoToBroadcast;
    }

    [ProtoContract]
    public class GateClientHeartNtf : ProtoBody
    {

    }
}
