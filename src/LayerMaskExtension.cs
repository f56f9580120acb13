using UnityEngine;

/// <summary>
/// Helpers on layer masks.
/// </summary>
public static class LayerMaskExtension
{
	/// <summary>
	/// Whether the layer (0..31) is part of the mask.
	/// </summary>
	public static bool ContainsLayer(this LayerMask mask, int layer)
	{
		return (mask.value & (1 << layer)) != 0;
	}
}
