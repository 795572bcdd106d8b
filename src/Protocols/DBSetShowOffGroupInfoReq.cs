/*
 * Carries a role id, level, experience and two flags that switch off dance and stage show-off, as
 * a protobuf-net message with tags 1 to 5.
 */
namespace Protocols
{
    [ProtoBuf.ProtoContract]
    public class DBSetShowOffGroupInfoReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public ulong roleId;

        [ProtoBuf.ProtoMember(2)]
        public uint level;

        [ProtoBuf.ProtoMember(3)]
        public uint exp;

        [ProtoBuf.ProtoMember(4)]
        public bool closeDanceShowOff;          // 关闭舞蹈炫耀

        [ProtoBuf.ProtoMember(5)]
        public bool closeSceneShowOff;          // 关闭舞台炫耀
    }

}
