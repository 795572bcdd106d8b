// The engine's plain stand-in for the player: points the app folder, loads the start scene, runs frames and the typed input loop.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float FrameTime = 1f / 30f;

        public static void SetAppRoot(string root)
        {
            root = Path.GetFullPath(root);
            Application.dataPath = Path.Combine(root, "Data");
            Application.persistentDataPath = Path.Combine(root, "Persistent");
            PlayerPrefs.Reload();
        }

        public static void RunFrames(int count) { for (int i = 0; i < count && !EngineLoop.QuitRequested; i++) EngineLoop.Tick(FrameTime); }

        public static void Run(TextReader input, TextWriter output, bool realTime = true)
        {
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string l;
                try { while ((l = input.ReadLine()) != null) lines.Add(l); } catch (IOException) { }
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();
            var clock = Stopwatch.StartNew();
            double next = 0;
            while (!EngineLoop.QuitRequested)
            {
                EngineLoop.Tick(FrameTime);
                while (lines.TryTake(out string line))
                {
                    output.WriteLine("> " + line);
                    string[] w = line.Trim().Split(' ');
                    if (w[0] == "wait" && w.Length > 1 && float.TryParse(w[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float secs))
                    {
                        for (int i = 0; i < secs / FrameTime && !EngineLoop.QuitRequested; i++) { EngineLoop.Tick(FrameTime); if (realTime) Thread.Sleep((int)(FrameTime * 1000)); }
                        next = clock.Elapsed.TotalMilliseconds;
                        ScreenConsole.Print(output);
                        continue;
                    }
                    ScreenConsole.Execute(line, output);
                    if (!line.Trim().StartsWith("screen") && !EngineLoop.QuitRequested) { EngineLoop.Tick(FrameTime); ScreenConsole.Print(output); }
                }
                next += FrameTime * 1000;
                if (realTime) { int wait = (int)(next - clock.Elapsed.TotalMilliseconds); if (wait > 0) Thread.Sleep(wait); }
            }
        }
    }
}
