/*
 * Keeps TCP client sessions keyed by numeric id, with at most one held at a time. Connect starts
 * an asynchronous socket connect, HandleConnect finishes it, and OnConnect wraps the socket in a
 * Session that replaces all earlier ones. Sending, polling and disconnecting look the session up
 * by id under one shared lock. GetMessage polls the sessions for incoming protocols and drops a
 * session once it yields a disconnect notice or a failed connect notice. connectingList stops a
 * second Connect to the same endpoint from starting while one is still pending.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.IO;
using Protocols;

namespace Network
{
    public class SessionManager : ISessionManager
    {

        /// <summary>
        /// Endpoints with a connect in progress; Connect adds them and HandleConnect's finally
        /// block removes them.
        /// </summary>
        private LinkedList<IPEndPoint> connectingList = new LinkedList<IPEndPoint>();
        private Dictionary<uint, Session> sessionMap = new Dictionary<uint, Session>();
        /// <summary>
        /// Guards connectingList, sessionMap and currentId between callers and the socket callback
        /// thread.
        /// </summary>
        private object thisLock = new object();
        /// <summary>
        /// Next session id; it starts at 1, so the first session gets 1, the next gets 2, and so
        /// on.
        /// </summary>
        private uint currentId = 1;

        /// <summary>
        /// 是否已经连接
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // Returns true as soon as any held session reports connected; an empty map gives
                // false.
                foreach (var kv in sessionMap)
                {
                    if (kv.Value.IsConnected)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 发送消息，线程安全
        /// </summary>
        public int SendMessage(uint sessionId, ProtoBody body)
        {
            Protocol proto = new Protocol(body);
            return SendMessage(sessionId, proto);
        }

        /// <summary>
        /// 发送消息，线程安全
        /// </summary>
        public int SendMessage(uint sessionId, Protocol proto)
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                // Serialization runs before the lock is taken, so the lock covers only the lookup
                // and the session send.
                proto.Serialize(memStream);
                lock (thisLock)
                {
                    if (sessionMap.ContainsKey(sessionId))
                    {
                        return sessionMap[sessionId].SendMessage(memStream);
                    }
                }
            }
            // Reached only when no session has the id; otherwise the session's own result was
            // returned inside the lock.
            return 1;
        }

        /// <summary>
        /// 获取消息，线程安全
        /// </summary>
        public Protocol GetMessage(out uint sessionId)
        {
            Protocol proto = null;
            // uint.MaxValue marks that no session produced a message, since real ids start at 1.
            sessionId = uint.MaxValue;
            lock (thisLock)
            {
                foreach(KeyValuePair<uint, Session> kv in sessionMap)
                {
                    proto = kv.Value.GetMessage();
                    if (proto != null)
                    {
                        //长连接断开就将它删除掉（防止反复重新获取长连接失败的消息）
                        if (proto.GetID() == ProtoIDReserve.CMD_SERVER_DISCONNECTED)
                        {
                            // The loop breaks right after this removal, so the enumerator is never
                            // advanced over the changed map.
                            sessionMap.Remove(kv.Key);
                        }
                        //连接失败的长连接删除掉
                        else if (proto.GetID() == ProtoIDReserve.CMD_SERVER_CONNECTED)
                        {
                            ServerConnected body = (ServerConnected)proto.GetBody();
                            if (!body.success)
                            {
                                sessionMap.Remove(kv.Key);
                            }
                        }
                        sessionId = kv.Key;
                        break;
                    }
                }
            }
            return proto;
        }

        public void Connect(IPEndPoint endpoint)
        {
            lock (thisLock)
            {
                // IPEndPoint equality compares address and port, so a repeated call for a pending
                // endpoint does nothing.
                if (connectingList.Contains(endpoint))
                    return;
                connectingList.AddLast(endpoint);
            }

            Socket sock = new Socket(endpoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            // The socket and endpoint travel as the async state so that HandleConnect can finish
            // the connect and clear the pending entry.
            object[] param = new object[] { sock, endpoint};
            sock.BeginConnect(endpoint.Address,endpoint.Port, HandleConnect, param);
        }


        public void Disconnect(uint sessionId)
        {
            lock (thisLock)
            {
                if (sessionMap.ContainsKey(sessionId))
                {
                    sessionMap[sessionId].Disconnect();
                }
            }
        }

        /// <summary>
        /// 立刻断开连接(不发送缓冲数据，直接断开)
        /// </summary>
        public void DisconnectImmediately(uint sessionId)
        {
            lock (thisLock)
            {
                if (sessionMap.ContainsKey(sessionId))
                {
                    sessionMap[sessionId].DisconnectImmediately();
                }
            }
        }

        void HandleConnect(IAsyncResult result)
        {
            object[] param = (object[])result.AsyncState;
            Socket sock = (Socket)param[0];
            IPEndPoint endpoint = (IPEndPoint)param[1];
            try
            {
                // EndConnect throws when the connect failed, which sends control to the catch
                // block; that block still calls OnConnect with false.
                sock.EndConnect(result);
                if(sock.Connected)
                {
                    OnConnect(sock,true);
                }
                else
                {
                    OnConnect(sock,false);
                }
            }
            catch (Exception ex)
            {
                String warning = String.Format("[Session.HandleConnect]Exception: {0}", ex.Message);
                GlobalFunc.LogError(warning);
                OnConnect(sock,false);
            }
            finally
            {
                // Runs on success and failure alike, so the same endpoint can be connected again
                // later.
                lock (thisLock)
                {
                    if (connectingList.Contains(endpoint))
                        connectingList.Remove(endpoint);
                }
            }
           
        }

        void OnConnect(Socket sock, bool success)
        {

            uint sessionID = 0;
            lock (thisLock)
            {
               
                // Every attempt, failed ones included, gets a fresh id and a Session built with
                // its outcome.
                sessionID = currentId++;
                Session session = new Session(sessionID, sock, success);
                session.Start();

                //在换成WIFI或者换成手机热点的时候，
                //之前长连接的socket由于还没超时，无法关闭、无法重新连接
                //为了避免重新连接成功，之前的session依然保持的，那么针对同一个严格one by one的服务器可能就连接不上了
                //所以之前的长连接要直接断掉
                foreach (KeyValuePair<uint, Session> kv in sessionMap)
                {
                    kv.Value.OnlyShutdownSocket();
                }
                sessionMap.Clear();//长连接删除

                // After this line the map holds exactly this new session.
                sessionMap.Add(sessionID, session);
               
            }                    
        }


    }    
}
