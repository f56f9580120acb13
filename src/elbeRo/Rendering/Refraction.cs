/*
 * Holds serialized refraction settings (a shader, a quality tier defaulting to Medium, and a
 * sampler name) with no behaviour of its own.
 */
using UnityEngine;

namespace elbeRo.Rendering
{
	[AddComponentMenu("evdaTia/Rendering/Refraction")]
	[ExecuteInEditMode]
	public class Refraction : CachedMonoBehaviour
	{
		[SerializeField]
		Shader shader;

		[SerializeField]
		Quality quality = Quality.Medium;

		[SerializeField]
		string samplerName = "_GrabTexture";

		public enum Quality
		{
			Low, Medium, High, Ultra
		};
	}
}
