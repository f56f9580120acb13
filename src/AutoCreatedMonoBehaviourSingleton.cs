/*
 * Provides component singletons for Unity scenes. MonoBehaviourSingleton registers the first
 * component of type T whose Awake runs as the shared instance. It runs OnAwake and then
 * OnInitialized once for that instance, and can keep its root object alive across scene loads.
 * OnDestroy clears that static state and calls OnShutdown, but only when the registered instance
 * itself is destroyed. The auto-created variant builds its own GameObject on first access to
 * Instance, and the weak variant opts out of surviving scene loads.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[AddComponentMenu("")]
public class AutoCreatedMonoBehaviourSingleton<T> : MonoBehaviourSingleton<T> where T : MonoBehaviour, ISingleton
{
	protected virtual HideFlags HideFlags
	{
		get { return HideFlags.None; }
	}

	private static string GetName()
	{
		// For a T named Player this gives the GameObject name "_Player".
		return string.Format("_{0}", typeof (T).Name);
	}

	public new static T Instance
	{
		get {

			// Unity's Object bool conversion treats a destroyed component as missing, so a
			// destroyed instance is replaced by a new one.
			if (!MonoBehaviourSingleton<T>.Instance) 
			{
				var gameObject = new GameObject(GetName());
				// AddComponent runs Awake on the new component, which registers it as instance
				// through MonoBehaviourSingleton.Awake.
				instance = gameObject.AddComponent<T>();

				instance.gameObject.hideFlags = (instance as AutoCreatedMonoBehaviourSingleton<T>).HideFlags;
			}

			return instance;
		}
	}
}

public class WeakMonoBehaviourSingleton<T> : MonoBehaviourSingleton<T> where T : MonoBehaviour, ISingleton
{
	protected override bool DoNotDestroyOnLoad
	{
		get { return false; }
	}
}

[AddComponentMenu("")]
public class MonoBehaviourSingleton<T>  : CachedMonoBehaviour, ISingleton where T : MonoBehaviour, ISingleton
{
	protected static T instance;

	public static bool IsInitialized { get; private set; }

	public static T Instance
	{
		get { 
			return instance;
		}
	}

	protected virtual bool DoNotDestroyOnLoad
	{
		get { return true; }
	}

	protected sealed override void Awake()
	{
		base.Awake ();

		// A second component of T finds instance already taken. In play mode its whole GameObject
		// is destroyed, and in edit mode it is kept, but in both cases it skips initialization.
		if (instance != null && (this as T) != instance) {
			if (Application.isPlaying) {
				Destroy(gameObject);
			}
			return;
		} else {
			// Store the instance
			instance = this as T;
		}
			
		if (!IsInitialized) 
		{
			OnAwake();
					
			IsInitialized = true;

			OnInitialized ();
		}

		if (DoNotDestroyOnLoad && Application.isPlaying)
		{
			// Persisting the root keeps the singleton's whole hierarchy alive across scene loads.
			DontDestroyOnLoad(transform.root.gameObject);
		}
	}

	private void Start()
	{
		if (IsInitialized) {
			OnStart();
		}
	}

	protected virtual void OnStart() {}
	protected virtual void OnAwake() {}

	protected virtual void OnDestroy()
	{
		// Only the registered instance resets the static state, so destroying a duplicate leaves
		// the singleton in place.
		if (!IsApplicationShuttingDown && instance == (this as T)) {

			IsInitialized = false;
			
			OnShutdown ();
			
			instance = null;
		}
	}

	protected virtual void OnInitialized() 	{}
	protected virtual void OnShutdown() 	{}
}
