// The engine's plain stand-in: WWW reading "file://" paths (at once) and http addresses of this machine (in the background;
// other addresses give an error) and AssetBundle handing back the file's view or assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// In Unity, reading assetBundle on bytes that are not a bundle gives null and logs an error;
    /// here any bytes that load without error become a bundle, and data that is not a view becomes
    /// a bundle holding one TextAsset.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient();
        byte[] m_Bytes;
        string m_Error;
        readonly Task m_Fetch;
        AssetBundle m_Bundle;
        public string url { get; }
        public string error { get { return isDone ? m_Error : null; } }
        public bool isDone => m_Fetch == null || m_Fetch.IsCompleted;
        public override bool keepWaiting => !isDone;

        public WWW(string url)
        {
            this.url = url;
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https") && uri.IsLoopback) { m_Fetch = Fetch(uri); return; }
            string path = LocalPath(url);
            if (path == null) m_Error = "network access is not available: " + url;
            else if (!File.Exists(path)) m_Error = "Couldn't open file " + path;
            else try { m_Bytes = File.ReadAllBytes(path); } catch (Exception e) { m_Error = e.Message; }
        }
        async Task Fetch(Uri uri)
        {
            try
            {
                using (HttpResponseMessage rsp = await s_Http.GetAsync(uri))
                {
                    if (rsp.IsSuccessStatusCode) m_Bytes = await rsp.Content.ReadAsByteArrayAsync();
                    else m_Error = (int)rsp.StatusCode + " " + rsp.ReasonPhrase;
                }
            }
            catch (Exception e) { m_Error = e.Message; }
        }
        static string LocalPath(string url)
        {
            if (url == null) return null;
            if (url.StartsWith("file://")) { string p = url.Substring(7); return p.StartsWith("/") || p.Contains(":") ? p : "/" + p; }
            return url.Contains("://") ? null : url;
        }
        public byte[] bytes => m_Bytes ?? new byte[0];
        public string text => m_Bytes == null ? "" : Encoding.UTF8.GetString(m_Bytes);
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(m_Bytes); return t; } }
        // A sound placeholder names its clip's length in seconds on a line "length: <seconds>" (else 0).
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType type)
        {
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(text, @"^length:\s*([0-9.]+)", System.Text.RegularExpressions.RegexOptions.Multiline);
            return new AudioClip { name = Path.GetFileNameWithoutExtension(LocalPath(url) ?? ""), length = m.Success ? float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) : 0 };
        }
        /// <summary>
        /// Unity's Dispose stops a download still running and frees the request; here it does
        /// nothing, so a loopback fetch goes on and the bytes stay readable.
        /// </summary>
        public void Dispose() { }
        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && isDone && error == null) m_Bundle = new AssetBundle(LocalPath(url), m_Bytes);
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
