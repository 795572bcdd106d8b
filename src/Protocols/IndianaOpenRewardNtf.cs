/*
 * Protobuf message body carrying a list of item additions in field 1.
 */
using System.Collections.Generic;

using ProtoBuf;

namespace Protocols
{
    [ProtoContract]
    public class IndianaOpenRewardNtf : ProtoBody
    {
        [ProtoMember(1)]
        public List<Protocols.ItemAddInfo> itemList = new List<Protocols.ItemAddInfo>();
    }
}
