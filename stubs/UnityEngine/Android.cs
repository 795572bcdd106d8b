// The engine's plain stand-in: native Android calls do nothing and return defaults (the game runs as its internal platform),
// but for the few the platform answers (NativePlatform).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { NativePlatform.Call(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Inert<T>(); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return Inert<T>(); }
        public T Get<T>(string fieldName) { return Inert<T>(); }
        public T GetStatic<T>(string fieldName) { return Inert<T>(); }
        public void Set<T>(string fieldName, T val) { }
        public void SetStatic<T>(string fieldName, T val) { }
        public void Dispose() { }
        // A Java object handed back is another inert one (never null); other results are defaults.
        private static T Inert<T>() { return typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) ? (T)(object)new AndroidJavaClass(null) : default(T); }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}
