/*
 * Contract for a session layer: send a ProtoBody or Protocol to a session id, poll one received
 * Protocol with its session id, connect, disconnect.
 */
using System.Net;
using ProtoBuf;
using Protocols;

using Network;
 
namespace Network
{
    public interface ISessionManager
    {
        int SendMessage(uint sessionId, Protocols.ProtoBody body);

        int SendMessage(uint sessionId, Protocols.Protocol proto);

        Protocols.Protocol GetMessage(out uint sessionId);

        void Connect(System.Net.IPEndPoint endpoint);

        void Disconnect(uint sessionId);

        void DisconnectImmediately(uint sessionId);
    }

}
