// The engine's plain stand-in for the device's side of the native calls the game makes: what it answers, it answers as the
// platform does, by a message to the game's object that takes the platform's callbacks (UnitySendMessage), in the next frame.
// - sharePhoto: the share is done at once; the platform reports it to the share callback (OnShareSuc, with the share's flag).
// - captureTexture: the photo picker (and the camera, which has no picture of its own) hands the newest picture in the
//   device's gallery, the folder DCIM below the persistent data folder, to the path asked for, and reports it to the
//   callback registered under OnCaptureTextureResult; with an empty gallery no picture comes.
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    internal static class NativePlatform
    {
        // The objects the platform's plug-ins send their callbacks to, by the names the game gives them.
        const string ShareReceiver = "GameMain", Noticer = "PT_ThirdNoticer";

        static string GalleryDir => Path.Combine(Application.persistentDataPath, "DCIM");

        internal static void Call(string methodName, object[] args)
        {
            if (methodName == "sharePhoto") Send(ShareReceiver, "OnShareSuc", args.Length > 3 ? args[3] : "0");
            else if (methodName == "captureTexture" && args.Length > 0) Send(Noticer, "OnThirdNotice", "OnCaptureTextureResult|" + Pick(args[0] as string));
        }

        // The request names the folder and the picture's name; the picture is written there as a .jpg, as the platform does.
        static string Pick(string request)
        {
            FileInfo newest = Directory.Exists(GalleryDir) ? new DirectoryInfo(GalleryDir).GetFiles().OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault() : null;
            if (newest == null) return string.Empty;
            using (JsonDocument doc = JsonDocument.Parse(request))
            {
                JsonElement root = doc.RootElement;
                string target = Path.Combine(root.GetProperty("savePath").GetString(), root.GetProperty("photolist")[0].GetProperty("photoName").GetString() + ".jpg");
                newest.CopyTo(target, true);
                return target;
            }
        }

        static void Send(string receiver, string method, object arg)
        {
            EngineLoop.s_Pending.Add(new AsyncOperation { m_Work = () => GameObject.Find(receiver)?.SendMessage(method, arg) });
        }
    }
}
