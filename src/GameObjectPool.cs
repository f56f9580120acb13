using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Reuses instances of prefabs. <see cref="Instantiate"/> takes a returned instance of the prefab when there is one
/// (or clones the prefab); <see cref="ReturnToPool"/> sends the Unity message "OnReturnedToPool" to the object's
/// components, calls the handlers registered with <see cref="RegisterOnReturned"/>, deactivates the object and keeps it.
/// </summary>
public static class GameObjectPool
{
	#region fields

	private static readonly Dictionary<GameObject, GameObject> prefabOfInstance = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);
	private static readonly Dictionary<GameObject, Stack<GameObject>> freeInstances = new Dictionary<GameObject, Stack<GameObject>>(ReferenceEqualityComparer.Instance);
	private static readonly HashSet<GameObject> pooledInstances = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
	private static readonly Dictionary<GameObject, Action<GameObject>> returnedHandlers = new Dictionary<GameObject, Action<GameObject>>(ReferenceEqualityComparer.Instance);
	private static Transform poolRoot;

	#endregion

	#region methods

	/// <summary>
	/// Gives an instance of the prefab: a returned one when there is one, otherwise a clone. Like Object.Instantiate
	/// with a parent, the instance takes the prefab's local position, rotation, scale and active state; position and
	/// rotation (world space) and scale (local) override them when given.
	/// </summary>
	public static GameObject Instantiate(GameObject prefab, Transform parent = null, Vector3? position = null, Quaternion? rotation = null, Vector3? scale = null)
	{
		if (!prefab)
		{
			Debug.LogError("GameObjectPool.Instantiate: the prefab is missing.");
			return null;
		}

		GameObject instance = TakeFreeInstance(prefab);
		Transform instanceTransform;
		if (instance == null)
		{
			instance = parent ? (GameObject)Object.Instantiate(prefab, parent, false) : (GameObject)Object.Instantiate(prefab);
			prefabOfInstance[instance] = prefab;
			instanceTransform = instance.transform;
		}
		else
		{
			Transform prefabTransform = prefab.transform;
			instanceTransform = instance.transform;
			instanceTransform.SetParent(parent, false);
			instanceTransform.localPosition = prefabTransform.localPosition;
			instanceTransform.localRotation = prefabTransform.localRotation;
			instanceTransform.localScale = prefabTransform.localScale;
		}

		if (position.HasValue)
		{
			instanceTransform.position = position.Value;
		}
		if (rotation.HasValue)
		{
			instanceTransform.rotation = rotation.Value;
		}
		if (scale.HasValue)
		{
			instanceTransform.localScale = scale.Value;
		}

		if (instance.activeSelf != prefab.activeSelf)
		{
			instance.SetActive(prefab.activeSelf);
		}

		return instance;
	}

	/// <summary>
	/// Gives an instance back to the pool. An object that the pool did not create is only notified and deactivated.
	/// Returning an object that is already in the pool does nothing.
	/// </summary>
	public static void ReturnToPool(GameObject instance)
	{
		if (!instance || pooledInstances.Contains(instance))
		{
			return;
		}

		GameObject prefab;
		bool known = prefabOfInstance.TryGetValue(instance, out prefab);
		if (known)
		{
			pooledInstances.Add(instance);
		}

		instance.SendMessage("OnReturnedToPool", SendMessageOptions.DontRequireReceiver);

		Action<GameObject> handlers;
		if (returnedHandlers.TryGetValue(instance, out handlers) && handlers != null)
		{
			handlers(instance);
		}

		if (!instance)
		{
			// Destroyed by a handler.
			RemoveFromPool(instance);
			return;
		}

		instance.SetActive(false);

		if (!known)
		{
			return;
		}

		if (!prefab)
		{
			// The prefab is gone, so the instance can never be handed out again.
			RemoveFromPool(instance);
			Object.Destroy(instance);
			return;
		}

		instance.transform.SetParent(GetPoolRoot(), false);

		Stack<GameObject> free;
		if (!freeInstances.TryGetValue(prefab, out free))
		{
			free = new Stack<GameObject>();
			freeInstances.Add(prefab, free);
		}
		free.Push(instance);
	}

	/// <summary>
	/// Forgets an instance (for example because it is being destroyed); it will not be handed out again.
	/// </summary>
	public static void RemoveFromPool(GameObject instance)
	{
		if (ReferenceEquals(instance, null))
		{
			return;
		}

		GameObject prefab;
		if (prefabOfInstance.TryGetValue(instance, out prefab))
		{
			prefabOfInstance.Remove(instance);

			Stack<GameObject> free;
			if (pooledInstances.Remove(instance) && !ReferenceEquals(prefab, null) && freeInstances.TryGetValue(prefab, out free))
			{
				freeInstances[prefab] = new Stack<GameObject>(RemoveFrom(free, instance));
			}
		}
		returnedHandlers.Remove(instance);
	}

	/// <summary>
	/// Called before a scene is loaded: destroys the instances waiting in the pool and forgets the destroyed ones.
	/// </summary>
	public static void PreSceneLoad()
	{
		foreach (KeyValuePair<GameObject, Stack<GameObject>> pair in freeInstances)
		{
			foreach (GameObject instance in pair.Value)
			{
				prefabOfInstance.Remove(instance);
				returnedHandlers.Remove(instance);
				if (instance)
				{
					Object.Destroy(instance);
				}
			}
		}
		freeInstances.Clear();
		pooledInstances.Clear();

		List<GameObject> destroyed = new List<GameObject>();
		foreach (GameObject instance in prefabOfInstance.Keys)
		{
			if (!instance)
			{
				destroyed.Add(instance);
			}
		}
		for (int i = 0; i < destroyed.Count; i++)
		{
			prefabOfInstance.Remove(destroyed[i]);
			returnedHandlers.Remove(destroyed[i]);
		}
	}

	/// <summary>
	/// Calls onReturned when the instance is returned to the pool.
	/// </summary>
	public static void RegisterOnReturned(GameObject instance, Action<GameObject> onReturned)
	{
		if (!instance || onReturned == null)
		{
			return;
		}

		Action<GameObject> handlers;
		returnedHandlers.TryGetValue(instance, out handlers);
		returnedHandlers[instance] = handlers + onReturned;
	}

	/// <summary>
	/// Removes a handler added with <see cref="RegisterOnReturned"/>.
	/// </summary>
	public static void RemoveOnReturned(GameObject instance, Action<GameObject> onReturned)
	{
		Action<GameObject> handlers;
		if (ReferenceEquals(instance, null) || !returnedHandlers.TryGetValue(instance, out handlers))
		{
			return;
		}

		handlers -= onReturned;
		if (handlers == null)
		{
			returnedHandlers.Remove(instance);
		}
		else
		{
			returnedHandlers[instance] = handlers;
		}
	}

	private static GameObject TakeFreeInstance(GameObject prefab)
	{
		Stack<GameObject> free;
		if (!freeInstances.TryGetValue(prefab, out free))
		{
			return null;
		}

		while (free.Count > 0)
		{
			GameObject instance = free.Pop();
			pooledInstances.Remove(instance);
			if (instance)
			{
				return instance;
			}
			prefabOfInstance.Remove(instance);
			returnedHandlers.Remove(instance);
		}
		return null;
	}

	private static IEnumerable<GameObject> RemoveFrom(Stack<GameObject> stack, GameObject instance)
	{
		// Stack enumerates from the top; reversed, the new stack keeps the order.
		List<GameObject> rest = new List<GameObject>(stack);
		rest.RemoveAll(other => ReferenceEquals(other, instance));
		rest.Reverse();
		return rest;
	}

	private static Transform GetPoolRoot()
	{
		if (!poolRoot)
		{
			// In the scene, not kept across loads: an instance unparented from it is in the scene like a fresh clone.
			// PreSceneLoad destroys the waiting instances before each load anyway.
			GameObject root = new GameObject("_GameObjectPool");
			poolRoot = root.transform;
		}
		return poolRoot;
	}

	#endregion
}
