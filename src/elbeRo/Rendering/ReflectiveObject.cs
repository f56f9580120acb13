/*
 * Registers this object's cached transform with the main camera's ReflectionFx while enabled, and
 * unregisters it on disable unless the application is shutting down.
 */
using UnityEngine;

namespace elbeRo.Rendering
{
	[AddComponentMenu("evdaTia/Rendering/ReflectiveObject")]
	public class ReflectiveObject : CachedMonoBehaviour 
	{
		protected override void OnEnable()
		{
			base.OnEnable();
			if(Camera.main && Camera.main.GetComponent<ReflectionFx>())
			{
				Camera.main.GetComponent<ReflectionFx>().AddReflectiveObject(cachedTransform);
			}
		}
		
		void OnDisable()
		{
			if(Camera.main  && !IsApplicationShuttingDown && Camera.main.GetComponent<ReflectionFx>())
			{
				Camera.main.GetComponent<ReflectionFx>().RemoveReflectiveObject(cachedTransform);
			}
		}
	}
}
