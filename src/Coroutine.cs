using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A job that runs an IEnumerator on a hidden, automatically created host behaviour, so that plain classes can run
/// coroutines too. A job can be paused, continued and killed, and reports its end through <see cref="OnJobComplete"/>.
/// Yielded WaitForSeconds, WaitForEndOfFrame, AsyncOperation and Unity coroutines are waited for by the host;
/// yielded IEnumerators run nested inside the job, so that pausing and killing reach them as well.
/// </summary>
/// <remarks>
/// The job takes its first step one frame after it was started (at the end of that frame with waitForEndOfFrame),
/// so that handlers added right after <see cref="Create"/> are in place before it can finish.
/// </remarks>
public class Coroutine
{
	#region host

	/// <summary>
	/// The hidden behaviour that runs all jobs; created on demand and kept across scene loads.
	/// </summary>
	[AddComponentMenu("")]
	private sealed class Host : MonoBehaviour
	{
	}

	private static Host host;

	private static Host GetHost()
	{
		if (!host)
		{
			GameObject hostObject = new GameObject("_Coroutine");
			UnityEngine.Object.DontDestroyOnLoad(hostObject);
			host = hostObject.AddComponent<Host>();
		}
		return host;
	}

	#endregion

	#region fields

	private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
	private readonly bool waitForEndOfFrame;
	private UnityEngine.Coroutine routine;
	private Host routineHost;
	private bool running;
	private bool paused;
	private bool finished;

	#endregion

	#region events

	/// <summary>
	/// Raised once when the job ends: with false when its IEnumerator ran to the end, with true when it was killed.
	/// </summary>
	public event Action<bool> OnJobComplete;

	#endregion

	#region constructors

	private Coroutine(IEnumerator update, bool waitForEndOfFrame)
	{
		if (update != null)
		{
			stack.Push(update);
		}
		this.waitForEndOfFrame = waitForEndOfFrame;
	}

	#endregion

	#region methods

	/// <summary>
	/// Creates a job for the given IEnumerator.
	/// </summary>
	/// <param name="update">The work.</param>
	/// <param name="autoStart">Starts the job at once (otherwise call <see cref="Start"/>).</param>
	/// <param name="autoCache">Optional handler added to <see cref="OnJobComplete"/>.</param>
	/// <param name="waitForEndOfFrame">Takes the first step at the end of the frame instead of the next frame.</param>
	public static Coroutine Create(IEnumerator update, bool autoStart = true, Action<bool> autoCache = null, bool waitForEndOfFrame = false)
	{
		Coroutine coroutine = new Coroutine(update, waitForEndOfFrame);
		if (autoCache != null)
		{
			coroutine.OnJobComplete += autoCache;
		}
		if (autoStart)
		{
			coroutine.Start();
		}
		return coroutine;
	}

	/// <summary>
	/// Starts the job; does nothing if it is running or has ended.
	/// </summary>
	public void Start()
	{
		if (running || finished)
		{
			return;
		}
		running = true;
		routineHost = GetHost();
		routine = routineHost.StartCoroutine(Run());
	}

	/// <summary>
	/// Holds the job before its next step.
	/// </summary>
	public void Pause()
	{
		if (running)
		{
			paused = true;
		}
	}

	/// <summary>
	/// Lets a paused job go on.
	/// </summary>
	public void Continue()
	{
		paused = false;
	}

	/// <summary>
	/// Ends the job at once; a running job raises <see cref="OnJobComplete"/> with true.
	/// </summary>
	public void KillCoroutine()
	{
		if (finished)
		{
			return;
		}
		bool wasRunning = running;
		finished = true;
		running = false;
		paused = false;
		stack.Clear();
		if (routine != null && routineHost)
		{
			routineHost.StopCoroutine(routine);
		}
		routine = null;
		routineHost = null;
		if (wasRunning)
		{
			RaiseJobComplete(true);
		}
	}

	private IEnumerator Run()
	{
		if (waitForEndOfFrame)
		{
			yield return new WaitForEndOfFrame();
		}
		else
		{
			yield return null;
		}

		while (running)
		{
			if (paused)
			{
				yield return null;
				continue;
			}

			if (stack.Count == 0)
			{
				break;
			}

			IEnumerator current = stack.Peek();
			bool moved;
			try
			{
				moved = current.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				moved = false;
				stack.Clear();
			}

			if (!running)
			{
				// Killed during the step.
				yield break;
			}

			if (!moved)
			{
				if (stack.Count > 0)
				{
					stack.Pop();
				}
				continue;
			}

			IEnumerator nested = current.Current as IEnumerator;
			if (nested != null)
			{
				stack.Push(nested);
				continue;
			}

			yield return current.Current;
		}

		if (running)
		{
			running = false;
			finished = true;
			routine = null;
			routineHost = null;
			RaiseJobComplete(false);
		}
	}

	private void RaiseJobComplete(bool wasKilled)
	{
		Action<bool> handler = OnJobComplete;
		if (handler != null)
		{
			handler(wasKilled);
		}
	}

	#endregion
}
