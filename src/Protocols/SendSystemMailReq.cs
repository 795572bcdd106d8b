/*
 * Carries one system mail from a sender to a single receiver, with a note, an amount of one money
 * type, and one item with its count and duration, as a protobuf message.
 */
using UnityEngine;

namespace Protocols
{
    [ProtoBuf.ProtoContract]
    public class SendSystemMailReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public ulong senderId;                      //发送者
        [ProtoBuf.ProtoMember(2)]
        public ulong recverId;                      //接收者  
        [ProtoBuf.ProtoMember(3)]
        public string content;                      //邮件附言 
        [ProtoBuf.ProtoMember(4)]
        public int moneyType;                       //EResType
        [ProtoBuf.ProtoMember(5)]
        public int moneyValue;                      //发送的钱币数量
        [ProtoBuf.ProtoMember(6)]
        public int itemId;
        [ProtoBuf.ProtoMember(7)]
        public int itemCount;
        [ProtoBuf.ProtoMember(8)]
        public int itemDuration;
    }
}
