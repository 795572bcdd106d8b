// The engine's plain stand-in: Debug logging, routed through Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Application.Emit(Str(message), LogType.Log); }
        public static void LogWarning(object message) { Application.Emit(Str(message), LogType.Warning); }
        public static void LogError(object message) { Application.Emit(Str(message), LogType.Error); }
        public static void LogException(Exception e) { Application.Emit(e.GetType().Name + ": " + e.Message, LogType.Exception, e.StackTrace); }
        static string Str(object m) { return m == null ? "Null" : m.ToString(); }
    }
}
