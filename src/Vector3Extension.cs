/*
 * Extension helpers for Unity vectors. They cover a 2D-to-ground-plane conversion, per-component
 * scaling, and swizzles named by component order, with '_' marking a zeroed slot. They also cover
 * rectangle clamping and transform and length helpers for point arrays.
 */
using System.Linq;
using UnityEngine;

public static class Vector3Extension
{
	/// <summary>
	/// Maps 2D x,y onto the XZ plane: (1, 2) becomes (1, 0, 2).
	/// </summary>
	public static Vector3 ToVector3(this Vector2 v)
	{
		return new Vector3(v.x, 0, v.y);
	}

	public static Vector3 ScaleBy(this Vector3 v, Vector3 s)
	{
		return new Vector3(v.x * s.x, v.y * s.y, v.z * s.z);
	}
	
	public static Vector3 ScaleBy(this Vector3 v, float x, float y, float z)
	{
		return new Vector3(v.x * x, v.y * y, v.z * z);
	}

	public static Vector2 xy(this Vector3 v)
	{
		return new Vector2(v.x, v.y);
	}
	
	public static Vector2 xz(this Vector3 v)
	{
		return new Vector2(v.x, v.z);
	}

	public static Vector2 yz(this Vector3 v)
	{
		return new Vector2(v.y, v.z);
	}

	public static Vector2 yx(this Vector3 v)
	{
		return new Vector2(v.y, v.x);
	}

	public static Vector2 zx(this Vector3 v)
	{
		return new Vector2(v.z, v.x);
	}

	public static Vector2 zy(this Vector3 v)
	{
		return new Vector2(v.z, v.y);
	}

	public static Vector3 _yz(this Vector3 v)
	{
		return new Vector3(0, v.y, v.z);
	}

	public static Vector3 x_z(this Vector3 v)
	{
		return new Vector3(v.x, 0, v.z);
	}

	public static Vector3 xy_(this Vector3 v)
	{
		return new Vector3(v.x, v.y, 0);
	}

	public static Vector2 Clamp(this Vector2 v, Rect rect)
	{
		return new Vector2(Mathf.Max(Mathf.Min(v.x, rect.xMax), rect.xMin), Mathf.Max(Mathf.Min(v.y, rect.yMax), rect.yMin));
	}

	public static Vector3[] Transform(this Vector3[] array, Matrix4x4 matrix)
	{
		// Works on a copy, so the input array is left unchanged. MultiplyVector ignores the
		// matrix's translation.
		Vector3[] outputArray = array.ToArray();
		var num = outputArray.Length;
		for (var i = 0; i < num; i++)
		{
			outputArray[i] = matrix.MultiplyVector(outputArray[i]);
		}
		return outputArray;
	}

	/// <summary>
	/// Sums segment lengths: (0,0,0), (3,4,0), (3,4,2) gives 5 + 2 = 7. Fewer than two points gives
	/// 0.
	/// </summary>
	public static float GetLength(this Vector3[] path)
	{
		var length = 0f;
		var num = path.Length;
		for (var i = 1; i < num; i++)
		{
			length += Vector3.Distance(path[i - 1], path[i]);
		}
		return length;
	}
}
