using System;
using System.IO;

namespace Protocols
{
    /// <summary>
    /// The head right after ServerHead: the message id, which names the body class.
    /// </summary>
    public class ProtoHead
    {
        public ushort m_ID;

        public static int GetSerializeLength()
        {
            return sizeof(ushort);
        }

        public void Serialize(Stream stream)
        {
            stream.Write(BitConverter.GetBytes(m_ID), 0, GetSerializeLength());
        }

        public void Deserialize(byte[] data, int offset)
        {
            m_ID = BitConverter.ToUInt16(data, offset);
        }
    }
}
