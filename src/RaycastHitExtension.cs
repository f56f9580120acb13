using UnityEngine;

/// <summary>
/// Helpers on raycast results.
/// </summary>
public static class RaycastHitExtension
{
	/// <summary>
	/// The hit with the smallest distance (default(RaycastHit) for none).
	/// </summary>
	public static RaycastHit ClosestHit(this RaycastHit[] hits)
	{
		RaycastHit closest = default(RaycastHit);
		float distance = float.MaxValue;
		if (hits != null)
		{
			for (int i = 0; i < hits.Length; i++)
			{
				if (hits[i].distance < distance)
				{
					distance = hits[i].distance;
					closest = hits[i];
				}
			}
		}
		return closest;
	}
}
