using System;
using System.IO;

namespace Protocols
{
    /// <summary>
    /// One message: ServerHead (packet length), ProtoHead (id) and the body the id names.
    /// </summary>
    public class Protocol
    {
        private ServerHead m_ServerHead = new ServerHead();
        private ProtoHead m_ProtoHead = new ProtoHead();
        private ProtoBody m_Body;

        public Protocol()
        {
        }

        /// <summary>
        /// The id is the one the body's class is registered under.
        /// </summary>
        public Protocol(ProtoBody body)
        {
            m_Body = body;
            ProtoID id = ProtoID.GetProtoID(body.GetType());
            if (id != null)
            {
                m_ProtoHead.m_ID = id.ID;
            }
            else
            {
                GlobalFunc.LogError("[Protocol] no ProtoID for " + body.GetType().Name);
            }
        }

        public ProtoID GetID()
        {
            return (ProtoID)m_ProtoHead.m_ID;
        }

        public ProtoBody GetBody()
        {
            return m_Body;
        }

        /// <summary>
        /// Writes the whole packet; writes nothing and returns -1 when the body has no id.
        /// </summary>
        public int Serialize(Stream stream)
        {
            if (m_Body == null || GetID() == null)
            {
                return -1;
            }
            using (MemoryStream bodyStream = new MemoryStream())
            {
                m_Body.Serialize(bodyStream, m_ProtoHead.m_ID);
                m_ServerHead.m_Length = ProtoHelper.GetNormalProtoHeadLen() + (int)bodyStream.Length;
                m_ServerHead.Serialize(stream);
                m_ProtoHead.Serialize(stream);
                bodyStream.WriteTo(stream);
            }
            return 0;
        }

        /// <summary>
        /// Reads one packet. -1: the stream ended or broke; -2: a length shorter than the heads;
        /// -3: an id with no body class; -4: a body that does not parse. After -3 and -4 the
        /// packet has been read whole, so the next one can follow.
        /// </summary>
        public int Deserialize(Stream stream)
        {
            int headLen = ProtoHelper.GetNormalProtoHeadLen();
            byte[] head = new byte[headLen];
            if (!ReadFull(stream, head, headLen))
            {
                return -1;
            }
            m_ServerHead.Deserialize(head, 0);
            m_ProtoHead.Deserialize(head, ServerHead.GetSerializeLength());
            int bodyLen = m_ServerHead.m_Length - headLen;
            if (bodyLen < 0)
            {
                return -2;
            }
            byte[] body = new byte[bodyLen];
            if (!ReadFull(stream, body, bodyLen))
            {
                return -1;
            }
            Type bodyType = ProtoID.GetBodyType(m_ProtoHead.m_ID);
            if (bodyType == null)
            {
                return -3;
            }
            try
            {
                m_Body = ProtoBody.Deserialize(new MemoryStream(body), bodyType);
            }
            catch (Exception ex)
            {
                GlobalFunc.LogError("[Protocol.Deserialize] " + GetID() + ": " + ex.Message);
            }
            return m_Body != null ? 0 : -4;
        }

        /// <summary>
        /// False when the stream ends or breaks before count bytes.
        /// </summary>
        private static bool ReadFull(Stream stream, byte[] buffer, int count)
        {
            int offset = 0;
            try
            {
                while (offset < count)
                {
                    int n = stream.Read(buffer, offset, count - offset);
                    if (n <= 0)
                    {
                        return false;
                    }
                    offset += n;
                }
            }
            catch (IOException)
            {
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            return true;
        }
    }
}
