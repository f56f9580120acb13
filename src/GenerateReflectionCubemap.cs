/*
 * Renders the surroundings from a hidden camera into a cube render texture and assigns it to the
 * "_Cube" texture of each listed renderer's material. Start and OnDisable put the static cubemap
 * back on those materials. UpdateReflection runs once from Start when runOnlyOnce is set.
 * Otherwise Update calls it every frame while both the global realtime reflection setting and
 * useRealtimeReflection are on. The texture and camera are made on the first call and reused after
 * that.
 */
using UnityEngine;

public class GenerateReflectionCubemap : CachedMonoBehaviour
{
	[SerializeField]
	private bool useRealtimeReflection;
	[SerializeField]
	private Texture staticCubemap;
	[SerializeField]
	private int textureSize = 128;
	[SerializeField]
	private Renderer[] renderers;
	[SerializeField]
	private CameraClearFlags clearFlags;
	[SerializeField]
	private Color clearColor;
	/// <summary>
	/// This field is not serialized, so mipmaps stay on unless code changes it.
	/// </summary>
	private bool useMipmaps = true;
	[SerializeField]
	private Material skyBox;
	[SerializeField]
	private bool runOnlyOnce = false;
	[SerializeField]
	private Transform target;
	[SerializeField]
	private RenderingPath renderingPath;
	[SerializeField]
	private LayerMask mask = -1;
	[SerializeField]
	private float nearClipPlane = 0.1f;
	[SerializeField]
	private float farClipPlane = 1000;
	
	private Camera cubemapCamera;
	private RenderTexture renderTexture;
	private int currentTextureSize;
	
	public Camera CubeMapCamera
	{
		get
		{
			return cubemapCamera;
		}
	}
	
	protected void Start()
	{
		foreach(Renderer r in renderers)
		{
			// The static cubemap goes on first, so the renderers show something before any
			// realtime render.
			r.material.SetTexture("_Cube", staticCubemap);
		}
		if(runOnlyOnce)
		{
			UpdateReflection();
		}
	}
	
	private void OnDisable()
	{
		foreach(Renderer r in renderers)
		{
			if(r) r.material.SetTexture("_Cube", staticCubemap);
		}
	}
	
	private void Update()
	{
		if(elbeRo.Rendering.GameQualitySettings.realtimeReflection && useRealtimeReflection && !runOnlyOnce)
		{
			UpdateReflection();
		}
	}
	
	public void UpdateReflection()
	{
		if (!SystemInfo.supportsRenderTextures)
		{
			return;
		}

		// A texture whose size differs from the global reflection quality is destroyed here, so
		// the next block builds a new one.
		if (renderTexture
		    && elbeRo.Rendering.GameQualitySettings.realtimeReflectionQuality != currentTextureSize)
		{
			Destroy(renderTexture);
			renderTexture = null;
		}
		if (!renderTexture)
		{
			// A textureSize of zero or less follows the global quality. For example, textureSize 0
			// and quality 256 give 256x256 faces with a 16-bit depth buffer.
			currentTextureSize = textureSize <= 0 ? elbeRo.Rendering.GameQualitySettings.realtimeReflectionQuality : textureSize;
			renderTexture = new RenderTexture(currentTextureSize, currentTextureSize, 16);
			renderTexture.isPowerOfTwo = true;
			renderTexture.isCubemap = true;
			renderTexture.useMipMap = useMipmaps;
			renderTexture.filterMode = FilterMode.Trilinear;
			renderTexture.anisoLevel = 9;
			renderTexture.Create();
			// Materials are pointed at the live texture only when it is created; later renders
			// write into the same texture.
			foreach (Renderer r in renderers)
			{
				r.material.SetTexture("_Cube", renderTexture);
			}
		}
		
		if (!cubemapCamera)
		{
			// The camera is parented to the target, or to this object if there is none, and placed
			// at its origin so it follows it. It is disabled so it renders only through
			// RenderToCubemap.
			GameObject go = new GameObject("CubemapCamera", typeof(Camera));

		    go.transform.parent = target ? target : transform;
		    go.transform.position = go.transform.parent.position;
		    go.transform.rotation = go.transform.parent.rotation;

		    cubemapCamera = go.GetComponent<Camera>();
		    cubemapCamera.nearClipPlane = nearClipPlane;
            cubemapCamera.farClipPlane = farClipPlane;
		    cubemapCamera.enabled = false;
		    cubemapCamera.cullingMask = mask;
		    cubemapCamera.clearFlags = clearFlags;
		    cubemapCamera.backgroundColor = clearColor;
		    cubemapCamera.renderingPath = renderingPath;
		    
		    // A Skybox component is added only for skybox clearing, so the camera draws skyBox
		    // instead of the scene's sky.
		    if(clearFlags == CameraClearFlags.Skybox)
		    {
				var skybox = go.AddComponent<Skybox>();
				skybox.material = skyBox;
		    }
		}
		

		cubemapCamera.RenderToCubemap(renderTexture);
    
	}
}
