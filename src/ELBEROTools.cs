using UnityEngine;

/// <summary>
/// Small engine helpers, in the manner of NGUITools.
/// </summary>
public static class ELBEROTools
{
	/// <summary>
	/// Activates or deactivates the GameObject (if it exists).
	/// </summary>
	public static void SetActive(GameObject gameObject, bool state)
	{
		if (gameObject && gameObject.activeSelf != state)
		{
			gameObject.SetActive(state);
		}
	}

	/// <summary>
	/// Destroys the object at once (if it exists); allowDestroyingAssets also lets assets be destroyed.
	/// </summary>
	public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
	{
		if (obj)
		{
			Object.DestroyImmediate(obj, allowDestroyingAssets);
		}
	}
}
