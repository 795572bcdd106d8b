/*
 * Base type for protocol message bodies, which protobuf-net serializes by their runtime type, plus
 * the bodies for session connect and disconnect notices.
 */
using System;
using System.IO;
using ProtoBuf;

namespace Protocols
{
    [ProtoContract]
    public class ProtoBody
    {
        public ProtoBody()
        {
        }


        internal int Serialize(Stream stream, ushort cmdID)
        {
            // NonGeneric uses this object's runtime type, so each subclass writes its own
            // contract; the method always returns 0.
            Serializer.NonGeneric.Serialize(stream, this);
            return 0;
        }

        internal static ProtoBody Deserialize(Stream stream, System.Type bodyType)
        {
            // The as cast gives null when bodyType does not derive from ProtoBody.
            return Serializer.NonGeneric.Deserialize(bodyType, stream) as ProtoBody;
        }
    }

    /// <summary>
    /// Session连接成功和失败的通知
    /// </summary>
    public class ServerConnected : ProtoBody
    {
        public uint sessionId;
        public bool success;

        public ServerConnected()
        {
        }
    }

    /// <summary>
    /// Session连接断开的通知
    /// </summary>
    public class ServerDisconnected : ProtoBody
    {
        public uint sessionId;

        public ServerDisconnected()
        {
        }
    }
}
