// Stand-in for UnityEngine's Material, Shader, Texture, Texture2D, RenderTexture, Sprite and Graphics: inert, they hold values; own code written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        DXT1 = 10,
        DXT5 = 12,
        BGRA32 = 14
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7,
        ARGBFloat = 11
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();

        public int maximumLOD { get; set; }
        public bool isSupported { get { return true; } }

        /// <summary>A shader object carrying the name (shaders are not loaded).</summary>
        public static Shader Find(string name)
        {
            // Unlike Unity, which gives null for a shader name it cannot find, any name yields a
            // new shader here, and isSupported is always true.
            Shader s = new Shader();
            s.name = name;
            return s;
        }

        public static int PropertyToID(string name)
        {
            lock (s_ids)
            {
                int id;
                if (!s_ids.TryGetValue(name, out id))
                {
                    id = s_ids.Count + 1;
                    s_ids[name] = id;
                }
                return id;
            }
        }
    }

    /// <summary>Holds the values set on it, by property name.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Material()
        {
            shader = Shader.Find("Standard");
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            if (shader != null) name = shader.name;
        }

        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, object> kv in source.m_Values) m_Values[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        /// <summary>
        /// This is true only for a name that a setter stored. Unity answers from the shader's
        /// declared properties, so a property the shader has but nobody set counts there but not
        /// here.
        /// </summary>
        public bool HasProperty(string name) { return m_Values.ContainsKey(name); }

        private T Get<T>(string key, T fallback)
        {
            object v;
            return m_Values.TryGetValue(key, out v) && v is T t ? t : fallback;
        }

        public void SetFloat(string name, float value) { m_Values[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        /// <summary>
        /// Values set by id are kept apart from values set by name. So after SetFloat("_X", 1f),
        /// GetFloat(Shader.PropertyToID("_X")) gives 0 here, while in Unity both reach the same
        /// property.
        /// </summary>
        public void SetFloat(int nameID, float value) { m_Values["#" + nameID] = value; }
        public float GetFloat(int nameID) { return Get("#" + nameID, 0f); }
        public void SetInt(string name, int value) { m_Values[name] = value; }
        public int GetInt(string name) { return Get(name, 0); }
        public void SetColor(string name, Color value) { m_Values[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetColor(int nameID, Color value) { m_Values["#" + nameID] = value; }
        public Color GetColor(int nameID) { return Get("#" + nameID, Color.white); }
        public void SetVector(string name, Vector4 value) { m_Values[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetTexture(string name, Texture value) { m_Values[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureOffset(string name, Vector2 value) { m_Values[name + "_ST_Offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_Offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { m_Values[name + "_ST_Scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST_Scale", Vector2.one); }
        public void EnableKeyword(string keyword) { m_Values["kw:" + keyword] = true; }
        public void DisableKeyword(string keyword) { m_Values.Remove("kw:" + keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_Values.ContainsKey("kw:" + keyword); }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    /// <summary>Keeps a pixel array; reading the screen leaves it as it is (nothing is drawn).</summary>
    public class Texture2D : Texture
    {
        // A valid 1x1 PNG, handed out by EncodeToPNG (nothing is drawn, so there is no picture).
        private static readonly byte[] s_png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        private Color[] m_Pixels;

        public Texture2D() : this(2, 2)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = Math.Max(0, width);
            this.height = Math.Max(0, height);
            format = textureFormat;
            m_Pixels = new Color[this.width * this.height];
        }

        public TextureFormat format { get; private set; }

        public static Texture2D whiteTexture
        {
            get
            {
                // Each read builds a new 4x4 texture, where Unity hands out one shared built-in
                // white texture.
                Texture2D t = new Texture2D(4, 4);
                for (int i = 0; i < t.m_Pixels.Length; i++) t.m_Pixels[i] = Color.white;
                return t;
            }
        }

        public Color GetPixel(int x, int y)
        {
            // Coordinates outside the texture give Color.clear, whereas Unity clamps or repeats
            // them by the wrap mode.
            if (x < 0 || y < 0 || x >= width || y >= height) return Color.clear;
            return m_Pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            m_Pixels[y * width + x] = color;
        }

        public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length));
        }

        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[width * height];
            return true;
        }

        public byte[] EncodeToPNG() { return (byte[])s_png.Clone(); }
        /// <summary>
        /// Both JPG encoders return the same PNG bytes as EncodeToPNG, not JPEG data as Unity does,
        /// and the quality is ignored.
        /// </summary>
        public byte[] EncodeToJPG() { return (byte[])s_png.Clone(); }
        public byte[] EncodeToJPG(int quality) { return (byte[])s_png.Clone(); }

        /// <summary>Takes the size from a PNG header when there is one.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                Resize(w, h);
            }
            // Any array of 24 or more bytes is reported as loaded, PNG or not, where Unity returns
            // false for data it cannot decode. A PNG only sets the size, and the pixels stay
            // cleared by Resize.
            return true;
        }

        public bool LoadImage(byte[] data, bool markNonReadable) { return LoadImage(data); }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
        {
            this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            // Each call makes a new texture and ReleaseTemporary discards nothing, while Unity
            // reuses pooled temporary textures.
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp) { }
        public void DiscardContents() { }
        public bool Create() { return true; }
        public void Release() { }
        public bool IsCreated() { return true; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Rect textureRect { get { return rect; } }

        /// <summary>Box in local units, centred by the pivot.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f);
                Vector3 center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        /// <summary>The pivot is given as a fraction of the rect, as in Unity.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.pixelsPerUnit = pixelsPerUnit;
            return s;
        }
    }

    /// <summary>Drawing does nothing.</summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
        public static void Blit(Texture source, Material mat) { }
        public static void Blit(Texture source, Material mat, int pass) { }
    }
}
