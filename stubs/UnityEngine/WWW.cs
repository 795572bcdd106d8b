// The engine's plain stand-in: WWW reading "file://" paths (at once; other addresses give an error) and AssetBundle handing back the file's view or assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] m_Bytes;
        AssetBundle m_Bundle;
        public string url { get; }
        public string error { get; }
        public bool isDone => true;
        public override bool keepWaiting => false;

        public WWW(string url)
        {
            this.url = url;
            string path = LocalPath(url);
            if (path == null) error = "network access is not available: " + url;
            else if (!File.Exists(path)) error = "Couldn't open file " + path;
            else try { m_Bytes = File.ReadAllBytes(path); } catch (Exception e) { error = e.Message; }
        }
        static string LocalPath(string url)
        {
            if (url == null) return null;
            if (url.StartsWith("file://")) { string p = url.Substring(7); return p.StartsWith("/") || p.Contains(":") ? p : "/" + p; }
            return url.Contains("://") ? null : url;
        }
        public byte[] bytes => m_Bytes ?? new byte[0];
        public string text => m_Bytes == null ? "" : Encoding.UTF8.GetString(m_Bytes);
        public Texture2D texture => new Texture2D(2, 2);
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType type) { return new AudioClip { name = Path.GetFileNameWithoutExtension(LocalPath(url) ?? "") }; }
        public void Dispose() { }
        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && error == null) m_Bundle = new AssetBundle(LocalPath(url), m_Bytes);
                return m_Bundle;
            }
        }
    }

    public class AssetBundle : Object
    {
        internal static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        internal readonly string m_Path;
        readonly View m_View;
        internal AssetBundle(string path, byte[] bytes)
        {
            m_Path = path;
            name = Path.GetFileNameWithoutExtension(path ?? "");
            m_View = Read(path, bytes);
            s_Loaded.Add(this);
        }
        static View Read(string path, byte[] bytes)
        {
            string text = bytes == null ? "" : Encoding.UTF8.GetString(bytes);
            if (ViewLoader.IsView(text)) return ViewLoader.Build(text, Path.GetFileNameWithoutExtension(path ?? ""), true);
            var v = new View();
            v.Assets.Add(new TextAsset(bytes) { name = Path.GetFileNameWithoutExtension(path ?? "") });
            return v;
        }
        internal static Object MainFrom(string path, byte[] bytes) { return Read(path, bytes).Main; }
        public Object mainAsset => m_View.Main;
        public Object Load(string n) { return m_View.All.FirstOrDefault(x => x.name == n); }
        public Object[] LoadAll() { return m_View.All.ToArray(); }
        public void Unload(bool unloadAllLoadedObjects)
        {
            s_Loaded.Remove(this);
            if (unloadAllLoadedObjects) foreach (Object o in m_View.All) o.m_Destroyed = true;
        }
    }
}
