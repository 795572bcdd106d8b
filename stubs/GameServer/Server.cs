// Part of the game server's plain stand-in (see Program.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Network;
using Protocols;

namespace GameServer
{
    /// <summary>
    /// One client connection: the game's own Session (same framing) and what the handlers keep
    /// about it.
    /// </summary>
    public class Connection
    {
        public Session Session;
        public DateTime LastHeart = DateTime.Now;
        /// <summary>The role that entered the world on this connection; null before.</summary>
        public World.Role Role;

        public void Send(ProtoBody body)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new Protocol(body).Serialize(stream);
                Session.SendMessage(stream);
            }
        }
    }

    /// <summary>
    /// Accepts connections on 127.0.0.1 and hands every request, on one thread, to its handler.
    /// </summary>
    public class Server
    {
        private TcpListener m_Listener;
        private List<Connection> m_Connections = new List<Connection>();
        private uint m_NextSessionId = 1;
        private volatile bool m_bRunning;

        public World World = new World();

        public Server(int port)
        {
            m_Listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            m_Listener.Start();
            m_bRunning = true;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            new Thread(MessageLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_bRunning = false;
            m_Listener.Stop();
            lock (m_Connections)
            {
                foreach (Connection conn in m_Connections)
                {
                    conn.Session.DisconnectImmediately();
                }
                m_Connections.Clear();
            }
        }

        private void AcceptLoop()
        {
            while (m_bRunning)
            {
                Socket sock;
                try
                {
                    sock = m_Listener.AcceptSocket();
                }
                catch (Exception)
                {
                    break;
                }
                Connection conn = new Connection();
                lock (m_Connections)
                {
                    conn.Session = new Session(m_NextSessionId++, sock, true);
                    m_Connections.Add(conn);
                }
                conn.Session.Start();
            }
        }

        private void MessageLoop()
        {
            while (m_bRunning)
            {
                Connection[] conns;
                lock (m_Connections)
                {
                    conns = m_Connections.ToArray();
                }
                foreach (Connection conn in conns)
                {
                    Protocol msg;
                    while ((msg = conn.Session.GetMessage()) != null)
                    {
                        if (msg.GetID() == ProtoIDReserve.CMD_SERVER_DISCONNECTED)
                        {
                            lock (m_Connections)
                            {
                                m_Connections.Remove(conn);
                            }
                            if (conn.Role != null && conn.Role.Conn == conn)
                            {
                                conn.Role.Conn = null;
                                foreach (Action<Server, World.Role> logout in Handlers.RoleLogout)
                                {
                                    logout(this, conn.Role);
                                }
                            }
                        }
                        else if (msg.GetID() != ProtoIDReserve.CMD_SERVER_CONNECTED)
                        {
                            Handle(conn, msg);
                        }
                    }
                }
                foreach (Action<Server> tick in Handlers.Ticks)
                {
                    tick(this);
                }
                Thread.Sleep(2);
            }
        }

        private void Handle(Connection conn, Protocol msg)
        {
            Handlers.Handler handler;
            if (!Handlers.Map.TryGetValue(msg.GetID(), out handler))
            {
                Console.WriteLine("no handler for " + msg.GetID());
                return;
            }
            try
            {
                handler(this, conn, msg.GetBody());
            }
            catch (Exception ex)
            {
                Console.WriteLine("handler of " + msg.GetID() + " failed: " + ex);
            }
        }
    }
}
