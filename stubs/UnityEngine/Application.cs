// The engine's plain stand-in: Application (paths, platform, log events, level loading of scene views).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, OSXWebPlayer = 3, WindowsWebPlayer = 5, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static bool EchoToConsole = true;

        /// <summary>
        /// dataPath and persistentDataPath can be set here, where Unity's are read-only;
        /// persistentDataPath defaults to a Persistent folder beside dataPath.
        /// </summary>
        public static string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "Data");
        static string s_Persistent;
        public static string persistentDataPath
        {
            get { if (s_Persistent == null) { s_Persistent = Path.GetFullPath(Path.Combine(dataPath, "..", "Persistent")); } return s_Persistent; }
            set { s_Persistent = value; }
        }
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string loadedLevelName { get; private set; } = "";

        internal static void Emit(string msg, LogType type, string stack = "")
        {
            if (EchoToConsole) Console.Error.WriteLine("[" + type + "] " + msg + (string.IsNullOrEmpty(stack) ? "" : "\n   " + stack.TrimStart().Split('\n')[0].Trim()));
            logMessageReceived?.Invoke(msg, stack ?? "", type);
        }

        public static void Quit() { EngineLoop.Quit(); }

        public static void LoadLevel(string name) { Load(name, false).Finish(); }
        public static AsyncOperation LoadLevelAsync(string name) { return Queue(Load(name, false)); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Queue(Load(name, true)); }
        static AsyncOperation Queue(AsyncOperation op) { if (op != null) EngineLoop.s_Pending.Add(op); return op; }
        static AsyncOperation Load(string name, bool additive)
        {
            return new AsyncOperation
            {
                m_Work = () =>
                {
                    if (!additive) EngineLoop.UnloadScene();
                    loadedLevelName = name;
                    ViewLoader.LoadScene(name);
                }
            };
        }
    }
}
