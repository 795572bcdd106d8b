/*
 * Declares one report message: a behaviour id, an error code kept as a plain int rather than an
 * ErrorID, and five generic int parameters, tagged 1 through 7.
 */
using ProtoBuf;
using Protocols.Error;

namespace Protocols {
    [ProtoContract]
    public class PlayerBehaviourReportReq : ProtoBody {

        [ProtoMember(1)]
        public int behaviourId;

        [ProtoMember(2)]
        public int errorCode;

        [ProtoMember(3)]
        public int param1;

        [ProtoMember(4)]
        public int param2;

        [ProtoMember(5)]
        public int param3;

        [ProtoMember(6)]
        public int param4;

        [ProtoMember(7)]
        public int param5;
    }
}
