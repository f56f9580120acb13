// Stand-in for UnityEngine: Texture, Texture2D, RenderTexture, RenderBuffer and their enums; textures keep their sizes, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum FilterMode {
        Bilinear = 1,
        Trilinear = 2
    }

    public enum RenderTextureFormat {
        ARGB32 = 0,
        Default = 7
    }

    public struct RenderBuffer {
        internal RenderTexture owner;
        internal bool depth;
    }

    public class Texture : Object {
        [SerializeField] int m_Width;
        [SerializeField] int m_Height;
        [SerializeField] FilterMode m_FilterMode = FilterMode.Bilinear;
        [SerializeField] int m_Aniso = 1;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode { get { return m_FilterMode; } set { m_FilterMode = value; } }
        public int anisoLevel { get { return m_Aniso; } set { m_Aniso = value; } }
    }

    public class Texture2D : Texture {
    }

    public class RenderTexture : Texture {
        static readonly List<RenderTexture> temporaryPool = new List<RenderTexture>();
        static readonly HashSet<RenderTexture> temporaryInUse = new HashSet<RenderTexture>();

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
        public RenderBuffer colorBuffer { get { return new RenderBuffer { owner = this }; } }
        public RenderBuffer depthBuffer { get { return new RenderBuffer { owner = this, depth = true }; } }

        public bool Create() { return true; }

        public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default); }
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
