/*
 * Returns a pooled particle effect to GameObjectPool once all its particles have died
 * (autoDestroy) or after timeOut seconds enabled. When the pool reports the object back, it resets
 * the particle system to the settings captured in Awake. Disabling the object while it is outside
 * the pool also schedules a return at the end of the frame; OnReturnedToPool or OnDestroy cancels
 * that return. isInPool is set in OnReturnedToPool and cleared in Awake.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("ELBERO/Base/PoolParticleSystem")]
public class PoolParticleSystem : CachedMonoBehaviour
{
	[SerializeField]
	private float timeOut = -1.0f;
	[SerializeField]
	private bool includeChildren = true;
	[SerializeField]
	private bool autoDestroy = true;
	[SerializeField]
	private ParticleSystem root;
	/// <summary>
	/// Defaults to this object. Update and OnParentBeingDestroyed return poolRoot, while the
	/// end-of-frame return uses gameObject.
	/// </summary>
	[SerializeField]
	private GameObject poolRoot;
	
	private float expiredTime;
	private ParticleSystem cachedParticleSystem;
	private float initialEmissionRate;
	private bool initialLoop;
	private bool initialEnableEmission;

	private bool isInPool;

	private static YieldInstruction waitForEndOfFrame = new WaitForEndOfFrame();
	private Coroutine waitAndReturnToPoolCoroutine;
	
	// Use this for initialization
	protected override void Awake ()
	{
		base.Awake();
		isInPool = false;
		if (!poolRoot)
		{
			poolRoot = gameObject;
		}
		if (!root)
		{
			cachedParticleSystem = GetComponent<ParticleSystem>();
		}
		else
		{
			cachedParticleSystem = root;
		}
		if (!cachedParticleSystem)
		{
			Debug.LogError("No particle system component attached", this);
		}
		// Captured once, so OnReturnedToPool can undo changes made by users of the effect, such as
		// a new emission rate or loop flag.
		initialEmissionRate = cachedParticleSystem.emissionRate;
		initialEnableEmission = cachedParticleSystem.enableEmission;
		initialLoop = cachedParticleSystem.loop;
		cachedParticleSystem.Simulate(0.005f, true);
		if (cachedParticleSystem.playOnAwake && !cachedParticleSystem.isPlaying)
		{
			cachedParticleSystem.Play(true);
		}
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		// Reset on each enable, so the timeout counts from each time the object leaves the pool.
		expiredTime = 0.0f;
	}
	
	private void OnDisable()
	{
		if (!CachedMonoBehaviour.IsApplicationShuttingDown && !isInPool && cachedParticleSystem)
		{
			// A return is scheduled only when this component manages its own lifetime; otherwise
			// disabling leaves the object out of the pool.
			if(autoDestroy || timeOut > 0.0f)
			{
				waitAndReturnToPoolCoroutine = Coroutine.Create(WaitAndReturnToPool(), true, null);
			}
		}
	}

	private void OnDestroy()
	{
		if(!CachedMonoBehaviour.IsApplicationShuttingDown)
		{
			GameObjectPool.RemoveFromPool(cachedGameObject);
			if(waitAndReturnToPoolCoroutine != null)
			{
				waitAndReturnToPoolCoroutine.KillCoroutine();
				waitAndReturnToPoolCoroutine = null;
			}
		}
	}

	private IEnumerator WaitAndReturnToPool()
	{
		yield return waitForEndOfFrame;
		// Checked again after the wait, because the pool may have taken the object back during the
		// frame.
		if(!isInPool)
		{			
			GameObjectPool.ReturnToPool(gameObject);
		}
	}
	
	private void Update()
	{
		// autoDestroy takes precedence over the timeout. With timeOut 2 and deltaTime 0.5,
		// expiredTime reaches 2 on the fourth frame and the object is returned.
		if ((autoDestroy) && (!cachedParticleSystem.IsAlive(includeChildren)))
		{
			GameObjectPool.ReturnToPool(poolRoot);
		}
		else if(timeOut > 0.0f)
		{
			expiredTime += Time.deltaTime;
			if(expiredTime >= timeOut)
			{
				GameObjectPool.ReturnToPool(poolRoot);
			}
		}
	}

	private void OnParentBeingDestroyed(GameObject parent)
	{
		GameObjectPool.ReturnToPool(poolRoot);
	}

	private void OnReturnedToPool()
	{
		if(waitAndReturnToPoolCoroutine != null)
		{
			waitAndReturnToPoolCoroutine.KillCoroutine();
			waitAndReturnToPoolCoroutine = null;
		}
		isInPool = true;
		// Settings are restored first; then the system stops, rewinds to time zero, and clears
		// existing particles, children included.
		cachedParticleSystem.emissionRate = initialEmissionRate;
		cachedParticleSystem.enableEmission = initialEnableEmission;
		cachedParticleSystem.loop = initialLoop;
		cachedParticleSystem.Stop(true);
		cachedParticleSystem.time = 0.0f;
		cachedParticleSystem.Clear(true);
	}
}
