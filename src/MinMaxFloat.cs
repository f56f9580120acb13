using System;
using UnityEngine;

/// <summary>
/// A float range, set in the inspector.
/// </summary>
[Serializable]
public struct MinMaxFloat
{
	public float min;
	public float max;

	public MinMaxFloat(float min, float max)
	{
		this.min = min;
		this.max = max;
	}

	/// <summary>
	/// A random value between min and max (both inclusive).
	/// </summary>
	public float RandomRange()
	{
		return UnityEngine.Random.Range(min, max);
	}

	/// <summary>
	/// Interpolates between min and max by t (clamped to 0..1).
	/// </summary>
	public float Lerp(float t)
	{
		return Mathf.Lerp(min, max, t);
	}
}
