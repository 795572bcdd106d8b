using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Protocols;
using Xunit;

/// <summary>
/// The game's own ClientNet against the server stand-in on loopback. ClientNet is one static
/// connection: every test class that uses it belongs to the "ClientNet" collection.
/// </summary>
[Collection("ClientNet")]
public class NetworkTests
{
    // Pumps ClientNet into NetMsgDispatcher as GameMain.Update does, until a message with this id is dispatched.
    private static Protocol PumpUntil(ProtoID id)
    {
        Protocol got = null;
        NetMsgProcesser processer = msg => got = msg;
        NetMsgDispatcher.RegistMsgProcesser((ushort)id, processer);
        Stopwatch watch = Stopwatch.StartNew();
        while (got == null && watch.ElapsedMilliseconds < 5000)
        {
            Protocol protocol = ClientNet.GetMessage();
            if (protocol != null)
            {
                NetMsgDispatcher.DispatchNetMsg(protocol);
            }
            else
            {
                Thread.Sleep(1);
            }
        }
        NetMsgDispatcher.UnregistMsgProcesser((ushort)id, processer);
        Assert.NotNull(got);
        return got;
    }

    [Fact]
    public void RequestGetsTheStandInsAnswerThroughTheDispatcher()
    {
        GameServer.Server server = new GameServer.Server(0);
        server.Start();
        try
        {
            ClientNet.ConnectServer("127.0.0.1", server.Port);
            Assert.True(((ServerConnected)PumpUntil(ProtoIDReserve.CMD_SERVER_CONNECTED).GetBody()).success);

            CreateAccountReq req = new CreateAccountReq();
            req.account = "dancer";
            req.password = "pw";
            ClientNet.SendMessage(req);
            CreateAccountRsp rsp = (CreateAccountRsp)PumpUntil(ProtoID.CMD_LOGIN_CREATE_ACCOUNT_RSP).GetBody();

            Assert.Equal("dancer", rsp.req.account);
            Assert.Equal(server.World.Accounts["dancer"].AccountId, rsp.accountID);
        }
        finally
        {
            ClientNet.DisconnectServerImmediately();
            server.Stop();
        }
    }

    [Fact]
    public void RefusedConnectionGivesConnectedFalse()
    {
        // A port just freed has no listener.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        ClientNet.ConnectServer("127.0.0.1", port);

        Assert.False(((ServerConnected)PumpUntil(ProtoIDReserve.CMD_SERVER_CONNECTED).GetBody()).success);
    }
}
