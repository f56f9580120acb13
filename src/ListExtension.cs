using System.Collections.Generic;

/// <summary>
/// Helpers on lists and arrays.
/// </summary>
public static class ListExtension
{
	/// <summary>
	/// A random element of the list (UnityEngine.Random), or default(T) if it is empty.
	/// </summary>
	public static T RandomElement<T>(this IList<T> list)
	{
		if (list.Count == 0)
		{
			return default(T);
		}
		return list[UnityEngine.Random.Range(0, list.Count)];
	}
}
