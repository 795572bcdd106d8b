using System.Net;
using Network;
using Protocols;

/// <summary>
/// The game's one connection to its server. GetMessage is pumped once a frame by GameMain; the
/// session that last connected is the one messages are sent on.
/// </summary>
public static class ClientNet
{
    private static SessionManager s_SessionManager = new SessionManager();
    private static uint s_SessionId = uint.MaxValue;

    public static void ConnectServer(string ip, int port)
    {
        s_SessionManager.Connect(new IPEndPoint(IPAddress.Parse(ip), port));
    }

    /// <summary>
    /// Generic because callers write both SendMessage(req) and SendMessage&lt;ReqType&gt;(req).
    /// </summary>
    public static void SendMessage<T>(T body) where T : ProtoBody
    {
        s_SessionManager.SendMessage(s_SessionId, body);
    }

    public static Protocol GetMessage()
    {
        uint sessionId;
        Protocol protocol = s_SessionManager.GetMessage(out sessionId);
        if (protocol != null && protocol.GetID() == ProtoIDReserve.CMD_SERVER_CONNECTED
            && ((ServerConnected)protocol.GetBody()).success)
        {
            s_SessionId = sessionId;
            ClientHeartManager.Instance.StartHeart();
        }
        return protocol;
    }

    public static void DisconnectServer()
    {
        s_SessionManager.Disconnect(s_SessionId);
    }

    public static void DisconnectServerImmediately()
    {
        s_SessionManager.DisconnectImmediately(s_SessionId);
    }
}
