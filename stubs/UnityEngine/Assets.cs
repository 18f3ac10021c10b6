// Stand-in for UnityEngine's asset types (Texture2D, Sprite, Material, Shader, Mesh, TextAsset, Font, AudioClip, AnimationClip): plain state, nothing drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat { None = 0, R8G8B8_SRGB = 29, R8G8B8A8_SRGB = 8, R8G8B8A8_UNorm = 4 }
}

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, R8 = 63 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum SpriteMeshType { FullRect, Tight }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        /// <summary>
        /// Always 1 in this stub, unlike Unity, which reports how many mip levels the texture
        /// really has.
        /// </summary>
        public int mipmapCount => 1;
        public Vector2 texelSize => new Vector2(1f / Mathf.Max(1, width), 1f / Mathf.Max(1, height));
    }

    // Pixels are kept bottom row first, as Unity does; PNG rows are top first.
    public sealed class Texture2D : Texture
    {
        Color32[] m_Pixels;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public Experimental.Rendering.GraphicsFormat graphicsFormat => format == TextureFormat.RGB24 ? Experimental.Rendering.GraphicsFormat.R8G8B8_SRGB : Experimental.Rendering.GraphicsFormat.R8G8B8A8_SRGB;
        public bool streamingMipmaps => false;
        public int requestedMipmapLevel { get; set; }
        /// <summary>
        /// Always true in this stub, unlike Unity, where a texture marked no longer readable
        /// reports false.
        /// </summary>
        public bool isReadable => true;
        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { format = textureFormat; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height) { format = textureFormat; }
        public Texture2D(int width, int height, TextureFormat textureFormat = TextureFormat.RGBA32, bool mipChain = true, bool linear = false, bool createUninitialized = false) : this(width, height) { format = textureFormat; }
        /// <summary>
        /// Builds a new 4x4 texture on each call in this stub, unlike Unity, which hands back one
        /// shared built-in white texture.
        /// </summary>
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.SetPixels32(Fill(16, new Color32(255, 255, 255, 255))); return t; } }
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); t.SetPixels32(Fill(16, new Color32(0, 0, 0, 255))); return t; } }
        static Color32[] Fill(int n, Color32 c) { var a = new Color32[n]; Array.Fill(a, c); return a; }
        Color32[] Pixels => m_Pixels ??= new Color32[m_Width * m_Height];

        public bool Reinitialize(int w, int h) { m_Width = w; m_Height = h; m_Pixels = null; return true; }
        public bool Reinitialize(int w, int h, TextureFormat f, bool mip) { format = f; return Reinitialize(w, h); }
        public bool Resize(int w, int h) => Reinitialize(w, h);
        public bool Resize(int w, int h, TextureFormat f, bool mip) => Reinitialize(w, h, f, mip);
        int Index(int x, int y)
        {
            x = wrapMode == TextureWrapMode.Repeat ? ((x % m_Width) + m_Width) % m_Width : Mathf.Clamp(x, 0, m_Width - 1);
            y = wrapMode == TextureWrapMode.Repeat ? ((y % m_Height) + m_Height) % m_Height : Mathf.Clamp(y, 0, m_Height - 1);
            return y * m_Width + x;
        }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) Pixels[y * m_Width + x] = c; }
        public void SetPixel(int x, int y, Color c, int mip) => SetPixel(x, y, c);
        public Color GetPixel(int x, int y) => m_Width == 0 || m_Height == 0 ? Color.clear : (Color)Pixels[Index(x, y)];
        public Color GetPixel(int x, int y, int mip) => GetPixel(x, y);
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * m_Width - 0.5f, y = v * m_Height - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            return Color.Lerp(Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx), Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx), fy);
        }
        public Color[] GetPixels() { var p = Pixels; var r = new Color[p.Length]; for (int i = 0; i < p.Length; i++) r[i] = p[i]; return r; }
        public Color[] GetPixels(int mip) => GetPixels();
        public Color[] GetPixels(int x, int y, int w, int h)
        {
            var r = new Color[w * h];
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = Pixels[Index(x + i, y + j)];
            return r;
        }
        public Color32[] GetPixels32() => (Color32[])Pixels.Clone();
        public Color32[] GetPixels32(int mip) => GetPixels32();
        public void SetPixels(Color[] colors) { var p = Pixels; for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i]; }
        public void SetPixels(Color[] colors, int mip) => SetPixels(colors);
        public void SetPixels(int x, int y, int w, int h, Color[] colors)
        {
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]);
        }
        public void SetPixels(int x, int y, int w, int h, Color[] colors, int mip) => SetPixels(x, y, w, h, colors);
        public void SetPixels32(Color32[] colors) { var p = Pixels; Array.Copy(colors, p, Math.Min(colors.Length, p.Length)); }
        public void SetPixels32(Color32[] colors, int mip) => SetPixels32(colors);
        public void SetPixels32(int x, int y, int w, int h, Color32[] colors)
        {
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]);
        }
        /// <summary>
        /// Always writes four bytes per pixel in r, g, b, a order, whatever format is set, unlike
        /// Unity, which returns the data in the texture's own format layout.
        /// </summary>
        public byte[] GetRawTextureData()
        {
            var p = Pixels; var b = new byte[p.Length * 4];
            for (int i = 0; i < p.Length; i++) { b[i * 4] = p[i].r; b[i * 4 + 1] = p[i].g; b[i * 4 + 2] = p[i].b; b[i * 4 + 3] = p[i].a; }
            return b;
        }
        public void LoadRawTextureData(byte[] data)
        {
            var p = Pixels;
            for (int i = 0; i < p.Length && i * 4 + 3 < data.Length; i++) p[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
        }
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        /// <summary>
        /// Does nothing in this stub, so format keeps its value, unlike Unity, which converts the
        /// pixels to a compressed format.
        /// </summary>
        public void Compress(bool highQuality) { }

        // Packs the textures into this one with a simple shelf packer, shrinking it to the smallest power-of-two fit.
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize = 2048, bool makeNoLongerReadable = false)
        {
            int size = 1;
            var pos = new Vector2Int[textures.Length];
            while (true)
            {
                int x = 0, y = 0, row = 0; bool fits = true;
                for (int i = 0; i < textures.Length && fits; i++)
                {
                    int w = textures[i].width, h = textures[i].height;
                    if (x + w > size) { x = 0; y += row + padding; row = 0; }
                    if (w > size || y + h > size) { fits = false; break; }
                    pos[i] = new Vector2Int(x, y);
                    x += w + padding; row = Math.Max(row, h);
                }
                if (fits || size >= maximumAtlasSize) break;
                size *= 2;
            }
            Reinitialize(size, size);
            var rects = new Rect[textures.Length];
            for (int i = 0; i < textures.Length; i++)
            {
                var t = textures[i];
                int w = Math.Min(t.width, size - pos[i].x), h = Math.Min(t.height, size - pos[i].y);
                if (w > 0 && h > 0) SetPixels(pos[i].x, pos[i].y, w, h, t.GetPixels(0, 0, w, h));
                rects[i] = new Rect((float)pos[i].x / size, (float)pos[i].y / size, (float)t.width / size, (float)t.height / size);
            }
            return rects;
        }

        public bool LoadImage(byte[] data) => LoadImage(data, false);
        /// <summary>
        /// Only the PNG forms this stub's decoder handles load, and anything else returns false,
        /// unlike Unity, which also loads JPG; markNonReadable is ignored here.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            var img = Png.Decode(data, out int w, out int h);
            if (img == null) return false;
            m_Width = w; m_Height = h;
            m_Pixels = new Color32[w * h];
            for (int y = 0; y < h; y++) Array.Copy(img, (h - 1 - y) * w, m_Pixels, y * w, w);
            return true;
        }
        public byte[] EncodeToPNG()
        {
            var top = new Color32[m_Width * m_Height];
            var p = Pixels;
            for (int y = 0; y < m_Height; y++) Array.Copy(p, (m_Height - 1 - y) * m_Width, top, y * m_Width, m_Width);
            return Png.Encode(top, m_Width, m_Height);
        }
        /// <summary>
        /// Returns PNG bytes and ignores quality in this stub, unlike Unity, which encodes a JPG.
        /// </summary>
        public byte[] EncodeToJPG(int quality = 75) => EncodeToPNG();
    }

    // A minimal PNG codec: 8-bit greyscale, RGB, palette, grey+alpha and RGBA, non-interlaced.
    internal static class Png
    {
        static readonly uint[] crcTable = MakeTable();
        static uint[] MakeTable()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
            return t;
        }
        static uint Crc(byte[] b, int off, int len) { uint c = 0xFFFFFFFFu; for (int i = off; i < off + len; i++) c = crcTable[(c ^ b[i]) & 0xFF] ^ (c >> 8); return c ^ 0xFFFFFFFFu; }
        static void BE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            BE(s, (uint)data.Length);
            var buf = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, buf, 0);
            Array.Copy(data, 0, buf, 4, data.Length);
            s.Write(buf, 0, buf.Length);
            BE(s, Crc(buf, 0, buf.Length));
        }
        public static byte[] Encode(Color32[] px, int w, int h)
        {
            var o = new MemoryStream();
            o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var hdr = new MemoryStream(); BE(hdr, (uint)w); BE(hdr, (uint)h); hdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(o, "IHDR", hdr.ToArray());
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = 0; y < h; y++)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < w; x++) { var c = px[y * w + x]; z.WriteByte(c.r); z.WriteByte(c.g); z.WriteByte(c.b); z.WriteByte(c.a); }
                }
            Chunk(o, "IDAT", raw.ToArray());
            Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }
        static uint RdBE(byte[] b, int i) => (uint)(b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]);
        public static Color32[] Decode(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 8 || d[0] != 137 || d[1] != 80) return null;
            int depth = 0, ctype = 0, interlace = 0; byte[] pal = null, trns = null;
            var idat = new MemoryStream();
            for (int i = 8; i + 8 <= d.Length;)
            {
                int len = (int)RdBE(d, i); string type = Encoding.ASCII.GetString(d, i + 4, 4); int p = i + 8;
                if (p + len > d.Length) return null;
                if (type == "IHDR") { w = (int)RdBE(d, p); h = (int)RdBE(d, p + 4); depth = d[p + 8]; ctype = d[p + 9]; interlace = d[p + 12]; }
                else if (type == "PLTE") { pal = new byte[len]; Array.Copy(d, p, pal, 0, len); }
                else if (type == "tRNS") { trns = new byte[len]; Array.Copy(d, p, trns, 0, len); }
                else if (type == "IDAT") idat.Write(d, p, len);
                else if (type == "IEND") break;
                i = p + len + 4;
            }
            if (depth != 8 || interlace != 0 || w <= 0 || h <= 0) return null;
            int ch = ctype switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
            if (ch == 0) return null;
            idat.Position = 0;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
            var data = raw.ToArray();
            int stride = w * ch;
            if (data.Length < (stride + 1) * h) return null;
            var cur = new byte[stride]; var prev = new byte[stride];
            var px = new Color32[w * h];
            for (int y = 0; y < h; y++)
            {
                int f = data[y * (stride + 1)]; int off = y * (stride + 1) + 1;
                for (int x = 0; x < stride; x++)
                {
                    int a = x >= ch ? cur[x - ch] : 0, b = prev[x], c = x >= ch ? prev[x - ch] : 0, v = data[off + x];
                    int pr = f switch
                    {
                        1 => a, 2 => b, 3 => (a + b) / 2,
                        4 => Paeth(a, b, c), _ => 0,
                    };
                    cur[x] = (byte)(v + pr);
                }
                for (int x = 0; x < w; x++)
                {
                    int q = x * ch;
                    px[y * w + x] = ctype switch
                    {
                        0 => new Color32(cur[q], cur[q], cur[q], 255),
                        2 => new Color32(cur[q], cur[q + 1], cur[q + 2], 255),
                        3 => pal != null && cur[q] * 3 + 2 < pal.Length ? new Color32(pal[cur[q] * 3], pal[cur[q] * 3 + 1], pal[cur[q] * 3 + 2], trns != null && cur[q] < trns.Length ? trns[cur[q]] : (byte)255) : new Color32(0, 0, 0, 255),
                        4 => new Color32(cur[q], cur[q], cur[q], cur[q + 1]),
                        _ => new Color32(cur[q], cur[q + 1], cur[q + 2], cur[q + 3]),
                    };
                }
                (prev, cur) = (cur, prev);
            }
            return px;
        }
        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable) => tex.LoadImage(data, markNonReadable);
        public static byte[] EncodeToPNG(this Texture2D tex) => tex.EncodeToPNG();
    }

    public enum RenderTextureFormat { ARGB32, Depth, ARGBHalf, Default = 7 }
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        public static RenderTexture active { get; set; }
        public bool Create() => true;
        public void Release() { }
        public static RenderTexture GetTemporary(int w, int h, int depth = 0) => new RenderTexture(w, h, depth);
        public static void ReleaseTemporary(RenderTexture t) { }
    }

    public static class Graphics
    {
        public static void CopyTexture(Texture src, Texture dst)
        {
            if (src is Texture2D s && dst is Texture2D d) { d.Reinitialize(s.width, s.height); d.SetPixels32(s.GetPixels32()); }
        }
        public static void CopyTexture(Texture src, int srcElement, int srcMip, int srcX, int srcY, int w, int h, Texture dst, int dstElement, int dstMip, int dstX, int dstY)
        {
            if (src is Texture2D s && dst is Texture2D d) d.SetPixels(dstX, dstY, w, h, s.GetPixels(srcX, srcY, w, h));
        }
        /// <summary>
        /// Both Blit overloads do nothing in this stub, so dest is left unchanged, unlike Unity,
        /// which draws source into dest, through mat when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public Sprite() { texture = new Texture2D(4, 4); rect = new Rect(0, 0, 4, 4); pivot = new Vector2(2, 2); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border, name = texture != null ? texture.name : "" };
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        /// <summary>
        /// Returns a new Shader for any name in this stub, unlike Unity, which returns null when no
        /// shader of that name is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) { lock (ids) { if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1; return id; } }
        internal static string NameOf(int id) { lock (ids) { foreach (var kv in ids) if (kv.Value == id) return kv.Key; } return "#" + id; }
        public static void SetGlobalFloat(string name, float v) { }
        public static void SetGlobalColor(string name, Color v) { }
        public static void SetGlobalVector(string name, Vector4 v) { }
        public static void SetGlobalTexture(string name, Texture v) { }
        public bool isSupported => true;
        /// <summary>
        /// Fixed at 2000 in this stub, unlike Unity, where the value comes from the shader's own
        /// queue.
        /// </summary>
        public int renderQueue => 2000;
    }

    // Named property values, shared by Material and MaterialPropertyBlock.
    [Serializable]
    public class PropertyValues
    {
        internal Dictionary<string, object> m_Values = new Dictionary<string, object>();
        internal T Get<T>(string n, T d) => m_Values.TryGetValue(n, out var v) && v is T t ? t : d;
        public void SetColor(string name, Color v) => m_Values[name] = v;
        public void SetColor(int id, Color v) => SetColor(Shader.NameOf(id), v);
        public void SetFloat(string name, float v) => m_Values[name] = v;
        public void SetFloat(int id, float v) => SetFloat(Shader.NameOf(id), v);
        public void SetInt(string name, int v) => m_Values[name] = (float)v;
        public void SetInt(int id, int v) => SetInt(Shader.NameOf(id), v);
        public void SetInteger(string name, int v) => SetInt(name, v);
        public void SetVector(string name, Vector4 v) => m_Values[name] = v;
        public void SetVector(int id, Vector4 v) => SetVector(Shader.NameOf(id), v);
        public void SetTexture(string name, Texture v) => m_Values[name] = v;
        public void SetTexture(int id, Texture v) => SetTexture(Shader.NameOf(id), v);
        public void SetMatrix(string name, Matrix4x4 v) => m_Values[name] = v;
        public void SetFloatArray(string name, float[] v) => m_Values[name] = v;
        public void SetVectorArray(string name, Vector4[] v) => m_Values[name] = v;
        public void SetColorArray(string name, Color[] v) => m_Values[name] = v;
        public Color GetColor(string name) => Get(name, default(Color));
        public Color GetColor(int id) => GetColor(Shader.NameOf(id));
        public float GetFloat(string name) => Get(name, 0f);
        public float GetFloat(int id) => GetFloat(Shader.NameOf(id));
        public int GetInt(string name) => (int)GetFloat(name);
        public Vector4 GetVector(string name) => Get(name, default(Vector4));
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public Texture GetTexture(int id) => GetTexture(Shader.NameOf(id));
        /// <summary>
        /// True only for names that were set on this object in this stub, unlike Unity's
        /// Material.HasProperty, which checks the properties declared by the material's shader.
        /// </summary>
        public bool HasProperty(string name) => m_Values.ContainsKey(name);
        public bool HasProperty(int id) => HasProperty(Shader.NameOf(id));
    }

    public sealed class MaterialPropertyBlock : PropertyValues
    {
        public bool isEmpty => m_Values.Count == 0;
        public void Clear() => m_Values.Clear();
    }

    public class Material : Object
    {
        internal PropertyValues m_Props = new PropertyValues();
        internal HashSet<string> m_Keywords = new HashSet<string>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public bool enableInstancing { get; set; }
        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            m_Props.m_Values = new Dictionary<string, object>(source.m_Props.m_Values);
            m_Keywords = new HashSet<string>(source.m_Keywords);
        }
        public Color color { get => m_Props.Get("_Color", Color.white); set => m_Props.SetColor("_Color", value); }
        public Texture mainTexture { get => m_Props.GetTexture("_MainTex"); set => m_Props.SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => m_Props.Get("_MainTex_ST_Offset", Vector2.zero); set => m_Props.m_Values["_MainTex_ST_Offset"] = value; }
        public Vector2 mainTextureScale { get => m_Props.Get("_MainTex_ST_Scale", Vector2.one); set => m_Props.m_Values["_MainTex_ST_Scale"] = value; }
        public string[] shaderKeywords { get => new List<string>(m_Keywords).ToArray(); set => m_Keywords = new HashSet<string>(value); }
        public void EnableKeyword(string k) => m_Keywords.Add(k);
        public void DisableKeyword(string k) => m_Keywords.Remove(k);
        public bool IsKeywordEnabled(string k) => m_Keywords.Contains(k);
        public void SetColor(string name, Color v) => m_Props.SetColor(name, v);
        public void SetColor(int id, Color v) => m_Props.SetColor(id, v);
        public Color GetColor(string name) => m_Props.GetColor(name);
        public Color GetColor(int id) => m_Props.GetColor(id);
        public void SetFloat(string name, float v) => m_Props.SetFloat(name, v);
        public void SetFloat(int id, float v) => m_Props.SetFloat(id, v);
        public float GetFloat(string name) => m_Props.GetFloat(name);
        public float GetFloat(int id) => m_Props.GetFloat(id);
        public void SetInt(string name, int v) => m_Props.SetInt(name, v);
        public void SetInt(int id, int v) => m_Props.SetInt(id, v);
        public int GetInt(string name) => m_Props.GetInt(name);
        public void SetVector(string name, Vector4 v) => m_Props.SetVector(name, v);
        public void SetVector(int id, Vector4 v) => m_Props.SetVector(id, v);
        public Vector4 GetVector(string name) => m_Props.GetVector(name);
        public void SetTexture(string name, Texture v) => m_Props.SetTexture(name, v);
        public void SetTexture(int id, Texture v) => m_Props.SetTexture(id, v);
        public Texture GetTexture(string name) => m_Props.GetTexture(name);
        public Texture GetTexture(int id) => m_Props.GetTexture(id);
        public void SetTextureOffset(string name, Vector2 v) => m_Props.m_Values[name + "_ST_Offset"] = v;
        public void SetTextureScale(string name, Vector2 v) => m_Props.m_Values[name + "_ST_Scale"] = v;
        public void SetMatrix(string name, Matrix4x4 v) => m_Props.SetMatrix(name, v);
        public bool HasProperty(string name) => m_Props.HasProperty(name);
        public bool HasProperty(int id) => m_Props.HasProperty(id);
        public void CopyPropertiesFromMaterial(Material m) { m_Props.m_Values = new Dictionary<string, object>(m.m_Props.m_Values); }
    }

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public int vertexCount => m_Vertices.Length;
        public int[] triangles { get; set; } = new int[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Vector2[] uv3 { get; set; } = new Vector2[0];
        public Vector2[] uv4 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public Bounds bounds { get; set; }
        public int subMeshCount { get; set; } = 1;
        public bool isReadable => true;
        public Rendering.IndexFormat indexFormat { get; set; }
        public void Clear() { m_Vertices = new Vector3[0]; triangles = new int[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; colors32 = new Color32[0]; bounds = default; }
        public void SetVertices(List<Vector3> v) => vertices = v.ToArray();
        public void SetTriangles(int[] t, int submesh) => triangles = t;
        public void SetTriangles(List<int> t, int submesh) => triangles = t.ToArray();
        /// <summary>
        /// Any channel other than 0 goes into uv2 in this stub, unlike Unity, which writes each
        /// channel to its own UV set.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> u) { if (channel == 0) uv = u.ToArray(); else uv2 = u.ToArray(); }
        public void SetColors(List<Color> c) => colors = c.ToArray();
        public void SetColors(List<Color32> c) => colors32 = c.ToArray();
        public void SetNormals(List<Vector3> n) => normals = n.ToArray();
        /// <summary>
        /// Ignores topology and submesh in this stub and just replaces triangles, unlike Unity,
        /// which keeps separate index lists per submesh with their topology.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) => triangles = indices;
        public int[] GetTriangles(int submesh) => triangles;
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            var t = triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                var f = Vector3.Cross(m_Vertices[t[i + 1]] - m_Vertices[t[i]], m_Vertices[t[i + 2]] - m_Vertices[t[i]]);
                n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }
        /// <summary>
        /// Does nothing in this stub, so tangents stay as they were, unlike Unity, which computes
        /// them from the positions, normals and UVs.
        /// </summary>
        public void RecalculateTangents() { }
        public void Optimize() { }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLongerReadable) { }
    }

    public class TextAsset : Object
    {
        byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text
        {
            get
            {
                int o = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, o, m_Bytes.Length - o);
            }
        }
        public byte[] bytes => (byte[])m_Bytes.Clone();
        public long dataSize => m_Bytes.Length;
        public override string ToString() => text;
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize { get; set; } = 16;
        public bool dynamic => true;
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname) { fontSize = size };
        /// <summary>
        /// Always an empty array in this stub, unlike Unity, which lists the fonts installed on the
        /// system.
        /// </summary>
        public static string[] GetOSInstalledFontNames() => new string[0];
    }

    public enum AudioClipLoadType { DecompressOnLoad, CompressedInMemory, Streaming }
    public sealed class AudioClip : Object
    {
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public AudioClipLoadType loadType => AudioClipLoadType.DecompressOnLoad;
        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        public bool isLooping => wrapMode == WrapMode.Loop;
        public Bounds localBounds { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which applies the clip's curves to the object
        /// at the given time.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
        public void AddEvent(AnimationEvent e) { var l = new List<AnimationEvent>(events) { e }; events = l.ToArray(); }
    }
    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public string stringParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
    }
}
