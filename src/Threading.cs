/*
 * Lets code on any thread hand actions to the Unity main thread, and runs work on new threads.
 * QueueOnMainThread puts an action in an immediate list, or in a delayed list when a delay or a
 * name is given. Update, on the single hidden instance, runs up to 4000 immediate actions per
 * frame and then each delayed item whose time has come. Exceptions are logged, so one failing
 * action doesn't stop the rest. Actions queued before Instance or Awake sets isInitialized are
 * dropped.
 */
using UnityEngine;
using System.Threading;
using System;
using System.Collections.Generic;

[AddComponentMenu("")]
public class Threading : CachedMonoBehaviour
{
	public class DelayedQueueItem
	{
		public float time;
		public Action action;
		public string name;
	};

	private static bool isInitialized;
	private List<Action> actions = new List<Action>();
	private List<DelayedQueueItem> delayed = new List<DelayedQueueItem>();
	/// <summary>
	/// A scratch buffer reused every frame. Its size caps how many immediate actions run per frame.
	/// </summary>
	private readonly Action[] currentActions = new Action[4000];

	private static Threading instance = null;

	public static Threading Instance
	{
		get
		{
			if(!instance)
			{
				// Created on demand, hidden, and not saved with the scene.
				instance = new GameObject("_Threading") { hideFlags = HideFlags.HideAndDontSave }.AddComponent<Threading>();
				isInitialized = true;
			}
			return instance;
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		if (instance == null)
		{
			instance = this;
			isInitialized = true;
		}
		else if (instance != this)
		{
			// A second instance destroys itself, so only one object drains the queues.
			Destroy(cachedGameObject);
			return;
		}
		
		DontDestroyOnLoad(cachedGameObject);
	}

	private void OnDestroy()
	{
		actions.Clear();
		delayed.Clear();
		if(instance == this)
		{
			instance = null;
		}
	}

	private void Update()
	{
		// Outside play mode the queues are emptied rather than run.
		if(!Application.isPlaying)
		{
			actions.Clear();
			delayed.Clear();
			return;
		}

		int count = Mathf.Min(actions.Count, 4000);
		lock (actions)
		{
			// Actions are copied out under the lock and run after it is released, so other threads
			// aren't blocked while they execute. With 4500 queued, 4000 run now and RemoveRange
			// leaves 500 for the next frame.
			actions.CopyTo(0, currentActions, 0, count);
			if (count == actions.Count)
			{
				actions.Clear();
			}
			else
			{
				actions.RemoveRange(0, count);
			}
		}

		for (int i = 0; i < count; i++)
		{
			try
			{
				currentActions[i]();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		lock (delayed)
		{
			count = 0;
			int source = delayed.Count;
			// The loop walks backwards so RemoveAt doesn't shift entries not yet visited; due
			// items therefore run in reverse order of insertion.
			while (--source >= 0)
			{
				if (delayed[source].time > Time.time)
				{
					continue;
				}

				currentActions[count++] = delayed[source].action;
				delayed.RemoveAt(source);
			}
		}

		for (int i = 0; i < count; i++)
		{
			try
			{
				currentActions[i]();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
	
	public static void QueueOnMainThread(Action action, float time = 0f, string name = null)
	{
		if(!isInitialized)
			return;
		
		// A non-empty name always uses the delayed list, even with zero delay. Queueing an
		// existing name only moves that item's due time and keeps its first action: "save" queued
		// at time 10 with delay 2 is due at 12, and queued again at 11 it becomes due at 13 and
		// runs once.
		if (Mathf.Abs(time) > float.Epsilon || !string.IsNullOrEmpty(name))
		{
			lock (instance.delayed)
			{
				DelayedQueueItem item = null;
				if (!string.IsNullOrEmpty(name))
				{
					var count = Instance.delayed.Count;
					for(int index = 0; index < count; ++index)
					{
						if (name.Equals(Instance.delayed[index].name))
						{
							item = Instance.delayed[index];
							break;
						}
					}
				}

				if (item != null)
				{
					item.time = Time.time + time;
					return;
				}

                Instance.delayed.Add(
                    new DelayedQueueItem
                    {
                        name = name,
                        time = Time.time + time,
                        action = action
                    }
                );
			}
		}
		else
		{
			lock (instance.actions)
			{
                instance.actions.Add(action);
			}
		}
	}
	
	/// <summary>
	/// Runs the action async.
	/// </summary>
	/// <param name='action'>
	/// Action.
	/// </param>
	public static void RunAsync(Action action)
	{
		// Makes sure the instance exists in play mode, so the thread's work can queue results back
		// to the main thread; ToString only forces the getter.
		if(!isInitialized && Application.isPlaying)
		{
			Threading.Instance.ToString();
		}

		Thread thread = new Thread(RunAction) {Priority = System.Threading.ThreadPriority.Normal};
		thread.Start(action);
	}
	
	/// <summary>
	/// Runs the action.
	/// </summary>
	/// <param name='action'>
	/// Action.
	/// </param>
	private static void RunAction(object action)
	{
		((Action)action)();
	}
}
