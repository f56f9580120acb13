/*
 * Makes a non-NGUI renderer follow NGUI panel clipping. OnEnable takes a per-object material
 * instance and the nearest parent panel. OnWillRenderObject copies that panel's clip data into the
 * instance before each render, and OnDisable destroys the instance.
 */
using UnityEngine;

/// <summary>
/// Applies the clipping of the parent panel to the material of this object's renderer every frame.
/// </summary>

public class NGUIClipper : MonoBehaviour
{
	static int ClipRangeId;
	static int ClipArgsId;
	static int Object2PanelId;
	
	Material dynamicMat;
	UIPanel panel;
	
	Material SharedMaterial
	{
		get
		{
			return Renderer ? Renderer.sharedMaterial : null;
		}
	}
	
	/// <summary>
	/// Looked up again on every access, preferring this object's own renderer.
	/// </summary>
	Renderer Renderer
	{
		get
		{
			Renderer ownRenderer = GetComponent<Renderer>();
			if(ownRenderer) return ownRenderer;
			ParticleSystem particles = GetComponent<ParticleSystem>();
			return particles ? particles.GetComponent<Renderer>() : null;
		}
	}
	
	void OnEnable()
	{
		if(Renderer)
		{
			// Reading Renderer.material gives this renderer its own material copy, so clip values
			// are not written into the shared material.
			dynamicMat = Renderer.material;
		}
		else
		{
			// There is nothing to render, so the component switches itself off.
			enabled = false;
		}
		
		panel = GetComponentInParent<UIPanel>();
		ClipRangeId = Shader.PropertyToID("_ClipRange0");
		ClipArgsId = Shader.PropertyToID("_ClipArgs0");
		Object2PanelId = Shader.PropertyToID("_Object2Panel");
	}
	
	void OnDisable()
	{
		if(dynamicMat)
		{
			ELBEROTools.DestroyImmediate(dynamicMat, false);
			dynamicMat = null;
		}
	}
	
	void OnWillRenderObject()
	{
		if(dynamicMat != null && panel != null)
		{
			UIPanel current = panel;
			if(current.clipping == UIDrawCall.Clipping.TextureMask)
			{
				Vector4 range = panel.drawCallClipRange;
				Vector2 soft = panel.clipSoftness;
				Vector2 sharpness = new Vector2(1000f, 1000f);
				if(soft.x > 0f) sharpness.x = range.z / soft.x;
				if(soft.y > 0f) sharpness.y = range.w / soft.y;
				
				dynamicMat.SetVector(ClipRangeId, new Vector4(-range.x / range.z, -range.y / range.w, 1f / range.z, 1f / range.w));
				dynamicMat.SetTexture("_ClipTex", current.clipTexture);
			}
			else
			{
				// Find the appropriate panel and bind it
				for(; current != null; current = current.parentPanel)
				{
					if(current.hasClipping)
					{
						Vector4 range = current.drawCallClipRange;
						// Maps this object's local space into the clipping panel's local space.
						Matrix4x4 matrix = current.cachedTransform.worldToLocalMatrix * transform.localToWorldMatrix;
						
						SetClipping(range, current.clipSoftness, matrix);
						break;
					}
				}
			}
		}
	}

	void SetClipping(Vector4 cr, Vector2 soft, Matrix4x4 object2panel)
	{
		// Example: range width 200 and softness 4 give a sharpness of 50; a softness of 0 keeps
		// 1000.
		Vector2 sharpness = new Vector2(1000f, 1000f);
		if(soft.x > 0f) sharpness.x = cr.z / soft.x;
		if(soft.y > 0f) sharpness.y = cr.w / soft.y;
		
		// Example: range (10, 20, 200, 100) becomes (-0.05, -0.2, 0.005, 0.01), an offset and an
		// inverse size.
		dynamicMat.SetVector(ClipRangeId, new Vector4(-cr.x / cr.z, -cr.y / cr.w, 1f / cr.z, 1f / cr.w));
		dynamicMat.SetVector(ClipArgsId, new Vector4(sharpness.x, sharpness.y, 0f, 1f));
		dynamicMat.SetMatrix(Object2PanelId, object2panel);
	}
}
