/*
 * Helpers that read protocol headers: the combined head length, the id taken from raw bytes, and a
 * full protocol read from a stream; also two reserved ids for session notices.
 */
using System;
using System.IO;

namespace Protocols
{
    public class ProtoHelper
    {
        //获取正常协议头字节长度
        public static int GetNormalProtoHeadLen()
        {
            return ServerHead.GetSerializeLength() + ProtoHead.GetSerializeLength();
        }
         //从字节数组中获取协议号
        public static ProtoID GetProtoIDFromBytes(byte[] data, int dataLen)
        {
            // Input shorter than both heads together returns null instead of reading past the
            // data.
            if (dataLen < GetNormalProtoHeadLen())
            {
                return null;
            }
            // The id is the ushort just after the server head, read in machine byte order by
            // BitConverter.
            ushort id = BitConverter.ToUInt16(data, ServerHead.GetSerializeLength());

            return (ProtoID)id;
        }

        public static Protocol ProtocolSeg(Stream stream)
        {
            Protocol proto = new Protocol();
            // A negative result means the stream held no valid protocol, so null is returned.
            if(proto.Deserialize(stream) < 0){ //协议反序列化失败
                return null;
            }
            return proto;
        }
    }

    public class ProtoIDReserve : ProtoID
    {
        protected ProtoIDReserve(ushort protoIDIn, Type bodyTypeIn, string nameIn)
            : base(protoIDIn, bodyTypeIn, nameIn, false)
        {
        }

        ///<summary>Session连接成功和失败的通知</summary>
        public static ProtoIDReserve CMD_SERVER_CONNECTED = new ProtoIDReserve(0xff01, typeof(ServerConnected), "CMD_SERVER_CONNECTED");
        ///<summary>Session连接断开的通知</summary>
        public static ProtoIDReserve CMD_SERVER_DISCONNECTED = new ProtoIDReserve(0xff02, typeof(ServerDisconnected), "CMD_SERVER_DISCONNECTED");
    }
}
