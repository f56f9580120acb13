/*
 * Downsamples each rendered frame into a temporary half-width, half-height texture and stretches
 * it back to the destination, so the resampling softens the image.
 */
using UnityEngine;

/// <summary>
/// Blurs the image (does not hold quality)
/// </summary>
[AddComponentMenu("ELBERO/Rendering/Effects/BlurImage")]
public class BlurImageEffect : MonoBehaviour
{
    private void OnRenderImage(RenderTexture source, RenderTexture dest)
    {
        RenderTexture downBuffer = RenderTexture.GetTemporary(source.width / 2, source.height / 2);
        Graphics.Blit(source, downBuffer);
        Graphics.Blit(downBuffer, dest);
        RenderTexture.ReleaseTemporary(downBuffer);
    }
}
