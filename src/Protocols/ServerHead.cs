using System;
using System.IO;

namespace Protocols
{
    /// <summary>
    /// The head every packet starts with: the length of the whole packet, both heads and the body
    /// included, in the machine's byte order (as ProtoHelper reads the id after it).
    /// </summary>
    public class ServerHead
    {
        public int m_Length;

        public static int GetSerializeLength()
        {
            return sizeof(int);
        }

        public void Serialize(Stream stream)
        {
            stream.Write(BitConverter.GetBytes(m_Length), 0, GetSerializeLength());
        }

        public void Deserialize(byte[] data, int offset)
        {
            m_Length = BitConverter.ToInt32(data, offset);
        }
    }
}
