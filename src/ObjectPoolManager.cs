using System;
using System.Collections.Generic;

/// <summary>
/// Keeps plain objects (<see cref="IPoolObject"/>) for reuse, one pool per type.
/// </summary>
public static class ObjectPoolManager
{
	private static readonly Dictionary<Type, Stack<IPoolObject>> pools = new Dictionary<Type, Stack<IPoolObject>>();
	private static readonly HashSet<IPoolObject> pooled = new HashSet<IPoolObject>(ReferenceEqualityComparer.Instance);
	private static readonly object sync = new object();

	/// <summary>
	/// Takes an object of type T from its pool, or creates one.
	/// </summary>
	public static T CreateObject<T>() where T : class, IPoolObject, new()
	{
		lock (sync)
		{
			Stack<IPoolObject> pool;
			if (pools.TryGetValue(typeof(T), out pool) && pool.Count > 0)
			{
				IPoolObject obj = pool.Pop();
				pooled.Remove(obj);
				return (T)obj;
			}
		}
		return new T();
	}

	/// <summary>
	/// Takes an object of type T from its pool, or creates one, and passes it to init.
	/// </summary>
	public static T CreateObject<T>(Action<T> init) where T : class, IPoolObject, new()
	{
		T obj = CreateObject<T>();
		if (init != null)
		{
			init(obj);
		}
		return obj;
	}

	/// <summary>
	/// Gives an object back: calls its OnReturnedToPool and keeps it for the next CreateObject of its type.
	/// Returning an object that is already in the pool does nothing.
	/// </summary>
	public static void ReturnObject(IPoolObject obj)
	{
		if (obj == null)
		{
			return;
		}
		lock (sync)
		{
			if (pooled.Contains(obj))
			{
				return;
			}
			pooled.Add(obj);
		}

		obj.OnReturnedToPool();

		lock (sync)
		{
			Stack<IPoolObject> pool;
			if (!pools.TryGetValue(obj.GetType(), out pool))
			{
				pool = new Stack<IPoolObject>();
				pools.Add(obj.GetType(), pool);
			}
			pool.Push(obj);
		}
	}
}
