/*
 * Plays the attached Animation each time the object is enabled, after waiting delay seconds when
 * delay is positive; disabling before the wait ends kills the pending coroutine so the animation
 * does not start.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("ELBERO/UI/UIAnimation")]
[RequireComponent(typeof(Animation))]
public class UIAnimation : UIBase 
{
	public float delay;

	private Coroutine playCoroutine;

	protected override void OnEnable() 
	{
		base.OnEnable();
		playCoroutine = Coroutine.Create(Play(delay));
	}

	protected override void OnDisable()
	{
		if (playCoroutine != null) 
		{
			playCoroutine.KillCoroutine();
			playCoroutine = null;
		}
		base.OnDisable();
	}

	public IEnumerator Play(float delay) 
	{
		if (delay > 0.0f) 
		{
			yield return new WaitForSeconds(delay);
		}

		playCoroutine = null;
		Animation cachedAnimation = GetComponent<Animation>();
		if (cachedAnimation) 
		{
			cachedAnimation.Play();
		}
	}
}
