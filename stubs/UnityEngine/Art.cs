// The engine's plain stand-in: art assets as blank placeholders (textures, sprites, sounds, materials, shaders, meshes, fonts);
// a texture reads and writes image files through the stb packages (pictures the game loads and saves).
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0 }
    public enum RenderTextureReadWrite { Default = 0 }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; m_Pixels = new Color[Math.Max(0, width * height)]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        /// <summary>
        /// An index outside the pixels gives clear, and an x past the width reads the next row,
        /// where Unity clamps or repeats coordinates by the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { int i = y * width + x; return i >= 0 && i < m_Pixels.Length ? m_Pixels[i] : Color.clear; }
        public void SetPixel(int x, int y, Color c) { int i = y * width + x; if (i >= 0 && i < m_Pixels.Length) m_Pixels[i] = c; }
        /// <summary>
        /// Does nothing, since SetPixel already writes the held pixels, where Unity uploads them to
        /// the graphics card here.
        /// </summary>
        public void Apply() { }
        // Rows run bottom up, as the engine's do; an image file's run top down.
        public bool LoadImage(byte[] data)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); } catch (Exception) { return false; }
            width = img.Width; height = img.Height; m_Pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    m_Pixels[y * width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
                }
            return true;
        }
        public byte[] EncodeToPNG()
        {
            byte[] data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = m_Pixels[y * width + x];
                    int i = ((height - 1 - y) * width + x) * 4;
                    data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
                }
            using (MemoryStream png = new MemoryStream())
            {
                new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
                return png.ToArray();
            }
        }
        /// <summary>
        /// Leaves the pixels as they are, where Unity copies them from the active render texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public void Release() { }
        public static RenderTexture GetTemporary(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing) { return new RenderTexture(width, height, depth); }
        public static void ReleaseTemporary(RenderTexture t) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; } = new Texture2D(2, 2);
        public Rect rect { get; private set; } = new Rect(0, 0, 2, 2);
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot }; }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class Shader : Object
    {
        public static void WarmupAllShaders() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Shader shader;
        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        T Get<T>(string k, T d) { return m_Props.TryGetValue(k, out object v) && v is T t ? t : d; }
        public void SetColor(string n, Color c) { m_Props[n] = c; }
        public Color GetColor(string n) { return Get(n, Color.white); }
        public void SetFloat(string n, float f) { m_Props[n] = f; }
        public void SetInt(string n, int i) { m_Props[n] = i; }
        public int GetInt(string n) { return Get(n, 0); }
        public void SetTexture(string n, Texture t) { m_Props[n] = t; }
        public Texture GetTexture(string n) { return Get<Texture>(n, null); }
        public void SetTextureOffset(string n, Vector2 offset) { m_Props[n + "_ST"] = offset; }
    }

    public class Font : Object
    {
        public Material material;
    }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Mesh : Object { }
}
