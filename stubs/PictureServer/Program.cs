// The picture server's and object store's plain stand-in (see Server.cs): reads its settings and serves on 127.0.0.1.
using System;
using System.IO;
using System.Text.Json;
using System.Threading;

namespace PictureServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (JsonDocument settings = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PictureServer.json"))))
            {
                JsonElement setting = settings.RootElement;
                int port = args.Length > 0 ? int.Parse(args[0]) : setting.GetProperty("Port").GetInt32();
                Server server = new Server(port, setting.GetProperty("Folder").GetString(), setting.GetProperty("Bucket").GetString());
                server.Start();
                Console.WriteLine("PictureServer stand-in listening on " + server.Url);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
