using UnityEngine;

/// <summary>
/// MonoBehaviour base that caches its own GameObject and Transform, and knows when the application is quitting.
/// Subclasses declare Start, OnDisable and OnDestroy themselves (without override), so this class leaves them alone.
/// </summary>
public class CachedMonoBehaviour : MonoBehaviour
{
	private GameObject gameObjectCache;
	private Transform transformCache;

	/// <summary>
	/// True once the application has started to quit; OnDestroy handlers use it to skip clean-up work.
	/// </summary>
	public static bool IsApplicationShuttingDown { get; private set; }

	/// <summary>
	/// The GameObject of this behaviour, cached.
	/// </summary>
	public GameObject cachedGameObject
	{
		get
		{
			if (ReferenceEquals(gameObjectCache, null))
			{
				gameObjectCache = gameObject;
			}
			return gameObjectCache;
		}
	}

	/// <summary>
	/// The Transform of this behaviour, cached.
	/// </summary>
	public Transform cachedTransform
	{
		get
		{
			if (ReferenceEquals(transformCache, null))
			{
				transformCache = transform;
			}
			return transformCache;
		}
	}

	protected virtual void Awake()
	{
		gameObjectCache = gameObject;
		transformCache = transform;
	}

	protected virtual void OnEnable()
	{
	}

	private void OnApplicationQuit()
	{
		IsApplicationShuttingDown = true;
	}
}
