using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Protocols;

namespace Network
{
    /// <summary>
    /// One connection. A thread reads whole packets into a queue that GetMessage empties; the
    /// queue starts with the CMD_SERVER_CONNECTED notice and, once a connected session closes,
    /// ends with CMD_SERVER_DISCONNECTED (except after OnlyShutdownSocket).
    /// </summary>
    public class Session
    {
        private uint m_Id;
        private Socket m_Socket;
        private bool m_bConnected;
        private bool m_bClosed;
        private Queue<Protocol> m_RecvQueue = new Queue<Protocol>();
        private object m_Lock = new object();
        private object m_SendLock = new object();

        public Session(uint id, Socket sock, bool success)
        {
            m_Id = id;
            m_Socket = sock;
            m_bConnected = success;
        }

        public bool IsConnected
        {
            get
            {
                lock (m_Lock)
                {
                    return m_bConnected && !m_bClosed;
                }
            }
        }

        public void Start()
        {
            ServerConnected body = new ServerConnected();
            body.sessionId = m_Id;
            body.success = m_bConnected;
            Enqueue(new Protocol(body));

            if (m_bConnected)
            {
                Thread thread = new Thread(ReceiveLoop);
                thread.IsBackground = true;
                thread.Start();
            }
            else
            {
                Close(false, true);
            }
        }

        /// <summary>
        /// Sends the whole stream; 0 when sent.
        /// </summary>
        public int SendMessage(MemoryStream stream)
        {
            if (stream.Length == 0)
            {
                return -1;
            }
            if (!IsConnected)
            {
                return -2;
            }
            try
            {
                lock (m_SendLock)
                {
                    m_Socket.Send(stream.GetBuffer(), 0, (int)stream.Length, SocketFlags.None);
                }
            }
            catch (Exception ex)
            {
                GlobalFunc.LogError("[Session.SendMessage] " + ex.Message);
                Close(true, true);
                return -3;
            }
            return 0;
        }

        public Protocol GetMessage()
        {
            lock (m_Lock)
            {
                return m_RecvQueue.Count > 0 ? m_RecvQueue.Dequeue() : null;
            }
        }

        /// <summary>
        /// Closes after what was sent has gone out.
        /// </summary>
        public void Disconnect()
        {
            Close(true, false);
        }

        /// <summary>
        /// Closes at once, dropping what is not yet sent.
        /// </summary>
        public void DisconnectImmediately()
        {
            Close(true, true);
        }

        /// <summary>
        /// Closes without the disconnect notice.
        /// </summary>
        public void OnlyShutdownSocket()
        {
            Close(false, false);
        }

        private void ReceiveLoop()
        {
            NetworkStream stream = new NetworkStream(m_Socket, false);
            while (true)
            {
                Protocol proto = new Protocol();
                int ret = proto.Deserialize(stream);
                if (ret == -1 || ret == -2)
                {
                    break;
                }
                if (ret < 0)
                {
                    GlobalFunc.LogError("[Session] message not read: " + ret);
                    continue;
                }
                Enqueue(proto);
            }
            Close(true, false);
        }

        private void Enqueue(Protocol proto)
        {
            lock (m_Lock)
            {
                m_RecvQueue.Enqueue(proto);
            }
        }

        private void Close(bool bNotify, bool bAbort)
        {
            lock (m_Lock)
            {
                if (m_bClosed)
                {
                    return;
                }
                m_bClosed = true;
                if (bNotify && m_bConnected)
                {
                    ServerDisconnected body = new ServerDisconnected();
                    body.sessionId = m_Id;
                    m_RecvQueue.Enqueue(new Protocol(body));
                }
            }
            try
            {
                if (bAbort)
                {
                    m_Socket.LingerState = new LingerOption(true, 0);
                }
                else if (m_bConnected)
                {
                    m_Socket.Shutdown(SocketShutdown.Both);
                }
            }
            catch (Exception)
            {
            }
            m_Socket.Close();
        }
    }
}
