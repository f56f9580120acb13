// Stand-in for UnityEngine: Texture, Texture2D, RenderTexture, Cubemap, RenderBuffer and their enums; textures keep sizes and pixels, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum FilterMode {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode {
        Repeat = 0,
        Clamp = 1
    }

    public enum TextureFormat {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        DXT1 = 10,
        DXT5 = 12,
        RGBA4444 = 13,
        BGRA32 = 14
    }

    public enum RenderTextureFormat {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Shadowmap = 3,
        RGB565 = 4,
        ARGB4444 = 5,
        ARGB1555 = 6,
        Default = 7,
        DefaultHDR = 9,
        ARGBFloat = 11,
        RFloat = 14,
        RHalf = 15,
        R8 = 16
    }

    public enum CubemapFace {
        Unknown = -1,
        PositiveX = 0,
        NegativeX = 1,
        PositiveY = 2,
        NegativeY = 3,
        PositiveZ = 4,
        NegativeZ = 5
    }

    public struct RenderBuffer {
        internal RenderTexture owner;
        internal bool depth;
    }

    public class Texture : Object {
        [SerializeField] int m_Width;
        [SerializeField] int m_Height;
        [SerializeField] FilterMode m_FilterMode = FilterMode.Bilinear;
        [SerializeField] TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;
        [SerializeField] int m_Aniso = 1;
        [SerializeField] float m_MipBias;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode { get { return m_FilterMode; } set { m_FilterMode = value; } }
        public TextureWrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public int anisoLevel { get { return m_Aniso; } set { m_Aniso = value; } }
        public float mipMapBias { get { return m_MipBias; } set { m_MipBias = value; } }
        public Vector2 texelSize { get { return new Vector2(1f / Mathf.Max(1, width), 1f / Mathf.Max(1, height)); } }
    }

    public class Texture2D : Texture {
        [SerializeField] TextureFormat m_Format = TextureFormat.RGBA32;
        [SerializeField] bool m_MipMap = true;
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
            this.width = width;
            this.height = height;
            m_Format = format;
            m_MipMap = mipmap;
            name = "";
        }

        public TextureFormat format { get { return m_Format; } }
        public int mipmapCount { get { return m_MipMap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1; } }

        static Texture2D white, black;
        public static Texture2D whiteTexture { get { return white ?? (white = Filled(Color.white)); } }
        public static Texture2D blackTexture { get { return black ?? (black = Filled(Color.black)); } }
        static Texture2D Filled(Color c) {
            Texture2D t = new Texture2D(4, 4);
            Color[] p = new Color[16];
            for (int i = 0; i < p.Length; i++) p[i] = c;
            t.SetPixels(p);
            return t;
        }

        Color[] Pixels {
            get {
                int count = Math.Max(0, width * height);
                if (pixels == null || pixels.Length != count) {
                    pixels = new Color[count];
                    for (int i = 0; i < count; i++) pixels[i] = Color.white;
                }
                return pixels;
            }
        }

        public Color GetPixel(int x, int y) {
            if (width <= 0 || height <= 0) return Color.white;
            x = wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp(x, 0, width - 1) : ((x % width) + width) % width;
            y = wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp(y, 0, height - 1) : ((y % height) + height) % height;
            return Pixels[y * width + x];
        }
        public Color GetPixelBilinear(float u, float v) {
            return GetPixel(Mathf.FloorToInt(u * width), Mathf.FloorToInt(v * height));
        }
        public void SetPixel(int x, int y, Color color) {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            Pixels[y * width + x] = color;
        }
        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
        public void SetPixels(Color[] colors) {
            Color[] p = Pixels;
            Array.Copy(colors, p, Math.Min(colors.Length, p.Length));
        }
        public Color32[] GetPixels32() {
            Color[] p = Pixels;
            Color32[] result = new Color32[p.Length];
            for (int i = 0; i < p.Length; i++) result[i] = p[i];
            return result;
        }
        public void SetPixels32(Color32[] colors) {
            Color[] p = Pixels;
            for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i];
        }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int width, int height) {
            this.width = width;
            this.height = height;
            pixels = null;
            return true;
        }
    }

    public class Cubemap : Texture {
        public Cubemap(int size, TextureFormat format, bool mipmap) {
            width = size;
            height = size;
            name = "";
        }
    }

    public class RenderTexture : Texture {
        static readonly List<RenderTexture> temporaryPool = new List<RenderTexture>();
        static readonly HashSet<RenderTexture> temporaryInUse = new HashSet<RenderTexture>();

        bool created;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
            name = "";
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool isPowerOfTwo { get; set; }
        public bool isCubemap { get; set; }
        public bool useMipMap { get; set; }
        public bool generateMips { get; set; } = true;
        public int antiAliasing { get; set; } = 1;
        public RenderBuffer colorBuffer { get { return new RenderBuffer { owner = this }; } }
        public RenderBuffer depthBuffer { get { return new RenderBuffer { owner = this, depth = true }; } }

        public bool Create() {
            created = true;
            return true;
        }
        public void Release() { created = false; }
        public bool IsCreated() { return created; }
        public void DiscardContents() { }

        public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) {
            for (int i = 0; i < temporaryPool.Count; i++) {
                RenderTexture t = temporaryPool[i];
                if (t != null && t.width == width && t.height == height && t.depth == depthBuffer && t.format == format) {
                    temporaryPool.RemoveAt(i);
                    temporaryInUse.Add(t);
                    return t;
                }
            }
            RenderTexture created = new RenderTexture(width, height, depthBuffer, format);
            created.name = "TempBuffer";
            created.Create();
            temporaryInUse.Add(created);
            return created;
        }
        public static void ReleaseTemporary(RenderTexture temp) {
            if (temp == null || !temporaryInUse.Remove(temp)) return;
            temporaryPool.Add(temp);
        }
    }
}
