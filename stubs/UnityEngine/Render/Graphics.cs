// Stand-in for UnityEngine: Graphics (nothing is drawn; render targets are remembered).
using System;

namespace UnityEngine {
    public class Graphics {
        public static RenderBuffer activeColorBuffer { get; private set; }
        public static RenderBuffer activeDepthBuffer { get; private set; }

        public static void Blit(Texture source, RenderTexture dest) { RenderTexture.active = dest; }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { RenderTexture.active = dest; }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { RenderTexture.active = dest; }
        public static void Blit(Texture source, Material mat) { RenderTexture.active = null; }

        public static void SetRenderTarget(RenderTexture rt) {
            RenderTexture.active = rt;
            activeColorBuffer = rt != null ? rt.colorBuffer : new RenderBuffer();
            activeDepthBuffer = rt != null ? rt.depthBuffer : new RenderBuffer();
        }
        public static void SetRenderTarget(RenderBuffer colorBuffer, RenderBuffer depthBuffer) {
            RenderTexture.active = colorBuffer.owner;
            activeColorBuffer = colorBuffer;
            activeDepthBuffer = depthBuffer;
        }
        public static void SetRenderTarget(RenderBuffer[] colorBuffers, RenderBuffer depthBuffer) {
            RenderBuffer first = colorBuffers != null && colorBuffers.Length > 0 ? colorBuffers[0] : new RenderBuffer();
            SetRenderTarget(first, depthBuffer);
        }
    }
}
