using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers on GameObjects and Components.
/// </summary>
public static class GameObjectExtension
{
	/// <summary>
	/// Whether the GameObject exists and is active in the hierarchy.
	/// </summary>
	public static bool IsActive(this GameObject gameObject)
	{
		return gameObject && gameObject.activeInHierarchy;
	}

	/// <summary>
	/// The first component of type T on the GameObject or on one of its parents, active or not.
	/// </summary>
	public static T GetComponentInParents<T>(this GameObject gameObject) where T : Component
	{
		for (Transform current = gameObject ? gameObject.transform : null; current != null; current = current.parent)
		{
			T component = current.GetComponent<T>();
			if (component)
			{
				return component;
			}
		}
		return null;
	}

	/// <summary>
	/// The component of type T on the component's GameObject; with includeInactive, also one on its children,
	/// inactive ones included.
	/// </summary>
	public static T GetComponent<T>(this Component component, bool includeInactive) where T : Component
	{
		if (!component)
		{
			return null;
		}

		T result = component.GetComponent<T>();
		return result || !includeInactive ? result : component.GetComponentInChildren<T>(true);
	}

	/// <summary>
	/// The components of type T on the component's GameObject; with includeInactive, also those on its children,
	/// inactive ones included.
	/// </summary>
	public static T[] GetComponents<T>(this Component component, bool includeInactive) where T : Component
	{
		return includeInactive ? component.GetComponentsInChildren<T>(true) : component.GetComponents<T>();
	}

	/// <summary>
	/// The behaviours on the GameObject and its children, inactive ones included, that implement the interface T.
	/// </summary>
	public static T[] GetInterfacesInChildren<T>(this GameObject gameObject) where T : class
	{
		MonoBehaviour[] behaviours = gameObject.GetComponentsInChildren<MonoBehaviour>(true);
		List<T> result = new List<T>();
		for (int i = 0; i < behaviours.Length; i++)
		{
			T item = behaviours[i] as T;
			if (item != null)
			{
				result.Add(item);
			}
		}
		return result.ToArray();
	}
}
