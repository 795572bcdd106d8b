// The game server's plain stand-in: listens on 127.0.0.1 and answers the game's requests from a small world kept in memory.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : SystemSetting.GatePort;
            Server server = new Server(port);
            server.Start();
            Console.WriteLine("GameServer stand-in listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
