/*
 * Drives an Animator instead of tweening values. The tween gets no properties and only supplies
 * duration, delay, sound and callbacks, while PerformAction fires when either direction starts.
 */
using UnityEngine;

namespace elbeRo.UI.Transition
{
	[AddComponentMenu("")]
	public abstract class AbstractAnimatorTransition : AbstractTransition
	{
		[SerializeField] private Animator target;
		
		[SerializeField] private string parameterName;
		/// <summary>
		/// Filled from parameterName in Awake and stays 0 until then.
		/// </summary>
		private int parameterHash;
		
		protected Animator Target
		{
			get
			{
				if (!target)
				{
					target = GetComponent<Animator>();
				}
				
				return target;
			}
		}
		
		protected int ParameterHash
		{
			get { return parameterHash; }
		}
		
		protected override void Awake()
		{
			base.Awake();
			
			parameterHash = Animator.StringToHash(parameterName);
		}
		
		protected override GoTween CreateTween()
		{
			var tween = new GoTween(transform, time, CreateConfig());
			return tween;
		}
		
		protected abstract void PerformAction();
		
		protected override void TweenInInternal(System.Action<AbstractTransition> onStart = null, System.Action<AbstractTransition> onComplete = null)
		{
			// PerformAction runs inside the base start handler, after the sound and before the
			// caller's onStart. The same action fires for tween in and tween out.
			base.TweenInInternal(t =>
			{
				PerformAction();
				
				if (onStart != null)
				{
					onStart(this);
				}
			}, onComplete);
		}
		
		protected override void TweenOutInternal(System.Action<AbstractTransition> onStart = null, System.Action<AbstractTransition> onComplete = null)
		{
			base.TweenOutInternal(t =>
			{
				PerformAction();
				
				if (onStart != null)
				{
					onStart(this);
				}
			}, onComplete);
		}
	}
}
