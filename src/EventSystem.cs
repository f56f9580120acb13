using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's event bus (not UnityEngine.EventSystems'): typed listeners for pooled <see cref="GameEvent"/>s.
/// A sent event reaches the listeners of its type and of its base event types; afterwards it goes back to the pool.
/// </summary>
public class EventSystem : Singleton<EventSystem>
{
	private sealed class Listener
	{
		public Delegate Handler;
		public Action<GameEvent> Invoke;
	}

	private readonly Dictionary<Type, List<Listener>> listeners = new Dictionary<Type, List<Listener>>();

	/// <summary>
	/// Calls listener for every event of type T that is sent. Adding the same listener twice has no effect.
	/// </summary>
	public void AddListener<T>(Action<T> listener) where T : GameEvent
	{
		if (listener == null)
		{
			return;
		}

		List<Listener> list;
		if (!listeners.TryGetValue(typeof(T), out list))
		{
			list = new List<Listener>();
			listeners.Add(typeof(T), list);
		}

		if (IndexOf(list, listener) < 0)
		{
			list.Add(new Listener { Handler = listener, Invoke = e => listener((T)e) });
		}
	}

	/// <summary>
	/// Removes a listener added with <see cref="AddListener{T}"/>.
	/// </summary>
	public void RemoveListener<T>(Action<T> listener) where T : GameEvent
	{
		List<Listener> list;
		if (listener != null && listeners.TryGetValue(typeof(T), out list))
		{
			int index = IndexOf(list, listener);
			if (index >= 0)
			{
				list.RemoveAt(index);
			}
		}
	}

	/// <summary>
	/// Dispatches the event to its listeners, then returns it to the <see cref="ObjectPoolManager"/>.
	/// </summary>
	public void SendEvent(GameEvent evt)
	{
		if (evt == null)
		{
			return;
		}

		try
		{
			for (Type type = evt.GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				List<Listener> list;
				if (!listeners.TryGetValue(type, out list) || list.Count == 0)
				{
					continue;
				}

				Listener[] snapshot = list.ToArray();
				for (int i = 0; i < snapshot.Length; i++)
				{
					// A listener removed by an earlier one during this dispatch is not called any more.
					if (!list.Contains(snapshot[i]))
					{
						continue;
					}

					try
					{
						snapshot[i].Invoke(evt);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
		}
		finally
		{
			ObjectPoolManager.ReturnObject(evt);
		}
	}

	/// <summary>
	/// Takes an event of type T from the pool, lets init fill it in, and sends it.
	/// </summary>
	public void SendEvent<T>(Action<T> init) where T : GameEvent, new()
	{
		SendEvent(ObjectPoolManager.CreateObject<T>(init));
	}

	private static int IndexOf(List<Listener> list, Delegate handler)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (Equals(list[i].Handler, handler))
			{
				return i;
			}
		}
		return -1;
	}
}
