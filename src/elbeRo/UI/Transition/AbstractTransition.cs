/*
 * Each component runs one lazily created, paused GoTween in both directions. With invert off,
 * tweening in plays it backwards and tweening out plays it forwards, so the tween's end is the
 * state before tweening in and its start the state after; invert swaps the two. Subclasses only
 * build the tween in CreateTween, while this class sets easing and handlers, plays the sound and
 * disables the collider while it runs. OnEnable and OnDisable snap the tween to a rest position
 * through DoReset. The list extensions start or seek many transitions and report once all have
 * finished.
 */
using System;
using UnityEngine;

namespace elbeRo.UI.Transition
{
	[AddComponentMenu("")]
	public abstract class AbstractTransition : CachedMonoBehaviour, IReset
	{
		
		[Flags]
		public enum TransitionType
		{
			In = 1 << 0,
			Out = 1 << 1
		}
		
		[SerializeField] private AudioObject audioObject;
		[SerializeField] private float delay;
		[SerializeField, HideInInspector] private GoEaseType easeIn;
		[SerializeField, HideInInspector] private GoEaseType easeOut;
		[SerializeField, HideInInspector] private AnimationCurve easeInAnimationCurve;
		[SerializeField, HideInInspector] private AnimationCurve easeOutAnimationCurve;
		
		[SerializeField] protected bool invert;
		[SerializeField] protected float time = 1.0f;
		
		[SerializeField] private bool disableColliderDuringTween = true;
		[SerializeField, EnumFlagMask] private TransitionType type = TransitionType.In | TransitionType.Out;
		
		[SerializeField] private GoUpdateType updateMode = GoUpdateType.TimeScaleIndependentUpdate;
		
		// Methods
		protected abstract GoTween CreateTween();
		
		public bool ShouldTweenIn
		{
			get { return (type & TransitionType.In) == TransitionType.In; }
		}
		
		public bool ShouldTweenOut
		{
			get { return (type & TransitionType.Out) == TransitionType.Out; }
		}
		
		// Variables
		private GoTween currentTweenDoNotUseDirectly;
		
		/// <summary>
		/// Set while this component holds the collider disabled, so overlapping TweenIn and
		/// TweenOut calls record the collider's original state only once.
		/// </summary>
		private bool colliderDisabledByTween;
		private bool colliderWasEnabled;
		
		private GoTween CurrentTween
		{
			get
			{
				// Built once and kept: it is paused so registering it does not start it, and auto
				// removal is off so the same tween can be replayed after it completes.
				if (currentTweenDoNotUseDirectly == null)
				{
					currentTweenDoNotUseDirectly = CreateTween();
					
					currentTweenDoNotUseDirectly.pause();
					currentTweenDoNotUseDirectly.autoRemoveOnComplete = false;
					
					Go.addTween(currentTweenDoNotUseDirectly);
				}
				
				return currentTweenDoNotUseDirectly;
			}
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();
			
			// Puts an element that tweens in at its pre-tween-in state as soon as it becomes
			// active.
			if (ShouldTweenIn)
			{
				DoReset();
			}
		}
		
		protected virtual void OnDisable()
		{
			// When tweening out is enabled, the disabled object is reset so its next activation
			// starts from a known position.
			if (!IsApplicationShuttingDown && ShouldTweenOut)
			{
				DoReset();
			}
		}
		
		public virtual void DoReset()
		{
			// Seeks without playing. With In set it goes to the state before tweening in (tween
			// end, or start when inverted); otherwise it goes to the state after tweening in. For
			// example, invert off, In set and totalDuration 0.5 gives goTo(0.5).
			CurrentTween.pause();
			
			if (ShouldTweenIn)
			{
				CurrentTween.goTo(invert ? 0 : CurrentTween.totalDuration, true);
			}
			else
			{
				CurrentTween.goTo(invert ? CurrentTween.totalDuration : 0, true);
			}
		}
		
		// API
		public void GoTo(float time)
		{
			// time is normalized, with 0 the tween start and 1 its end; for example 0.25 on a 2 s
			// tween seeks to 0.5 s. The parameter shadows the time field.
			CurrentTween.goTo(CurrentTween.totalDuration * time, true);
		}
		
		// Methods
		public void TweenIn(Action<AbstractTransition> onStart = null, Action<AbstractTransition> onComplete = null)
		{
			// Only a 3D Collider on this object is handled; without one the collider steps are
			// skipped.
			var cachedCollider = GetComponent<Collider>();
			
			if (disableColliderDuringTween && cachedCollider)
			{
				if (!colliderDisabledByTween)
				{
					colliderWasEnabled = cachedCollider.enabled;
					colliderDisabledByTween = true;
				}
				cachedCollider.enabled = false;
			}
			
			TweenInInternal(onStart, t =>
			{
				if (disableColliderDuringTween && cachedCollider && colliderDisabledByTween)
				{
					// Restores the recorded state, but never turns off a collider that something
					// else enabled meanwhile.
					cachedCollider.enabled = colliderWasEnabled || cachedCollider.enabled;
					colliderDisabledByTween = false;
				}
				
				if (onComplete != null)
				{
					onComplete(t);
				}
			});
		}
		
		public void TweenOut(Action<AbstractTransition> onStart = null, Action<AbstractTransition> onComplete = null)
		{
			// Same collider handling as TweenIn, around TweenOutInternal.
			var cachedCollider = GetComponent<Collider>();
			
			if (disableColliderDuringTween && cachedCollider)
			{
				if (!colliderDisabledByTween)
				{
					colliderWasEnabled = cachedCollider.enabled;
					colliderDisabledByTween = true;
				}
				cachedCollider.enabled = false;
			}
			
			TweenOutInternal(onStart, t =>
			{
				if (disableColliderDuringTween && cachedCollider && colliderDisabledByTween)
				{
					cachedCollider.enabled = colliderWasEnabled || cachedCollider.enabled;
					colliderDisabledByTween = false;
				}
				
				if (onComplete != null)
				{
					onComplete(t);
				}
			});
		}
		
		protected virtual void TweenInInternal(Action<AbstractTransition> onStart = null, Action<AbstractTransition> onComplete = null)
		{
			// With invert off the in direction plays backwards, which mirrors the curve, so easeIn
			// is swapped to its counterpart (QuadIn becomes QuadOut) to keep the chosen shape.
			CurrentTween.easeType = GetInvertedEaseType(easeIn);
			
			if (CurrentTween.easeType == GoEaseType.AnimationCurve)
			{
				CurrentTween.easeCurve = easeInAnimationCurve;
			}
			
			CurrentTween.setonIterationStartHandler(goTween =>
			{
				PlaySound();
				
				if (onStart != null)
				{
					onStart(this);
				}
			});
			
			CurrentTween.setOnCompleteHandler(t =>
			{
				if (onComplete != null)
				{
					onComplete(this);
				}
			});
			
			// Leaves isReversed equal to !invert. For example, invert off and not reversed means
			// reverse() is called, then play runs from totalDuration toward 0.
			if (invert == CurrentTween.isReversed)
			{
				CurrentTween.reverse();
			}
			
			CurrentTween.goToAndPlay(CurrentTween.isReversed ? CurrentTween.totalDuration : 0);
		}
		
		protected virtual void TweenOutInternal(Action<AbstractTransition> onStart = null, Action<AbstractTransition> onComplete = null)
		{
			// The out direction plays forward unless inverted, so easeOut is applied unchanged.
			CurrentTween.easeType = easeOut;
			
			if (CurrentTween.easeType == GoEaseType.AnimationCurve)
			{
				CurrentTween.easeCurve = easeOutAnimationCurve;
			}
			
			CurrentTween.setonIterationStartHandler(goTween =>
			{
				PlaySound();
				
				if (onStart != null)
				{
					onStart(this);
				}
			});
			
			CurrentTween.setOnCompleteHandler(t =>
			{
				if (onComplete != null)
				{
					onComplete(this);
				}
			});
			
			// Leaves isReversed equal to invert, the opposite of TweenInInternal.
			if (invert == !CurrentTween.isReversed)
			{
				CurrentTween.reverse();
			}
			
			CurrentTween.goToAndPlay(CurrentTween.isReversed ? CurrentTween.totalDuration : 0);
		}
		
		protected void PlaySound()
		{
			if (audioObject)
			{
				AudioManager.Play(audioObject, null);
			}
		}
		
		/// <summary>
		/// Used by every subclass's CreateTween, so delay and updateMode apply to all transitions
		/// alike.
		/// </summary>
		protected GoTweenConfig CreateConfig()
		{
			return new GoTweenConfig()
				.setDelay(delay)
				.setUpdateType(updateMode);
		}
		
		/// <summary>
		/// Swaps each listed In ease with its Out counterpart and back. Any value not listed, such
		/// as AnimationCurve, is returned unchanged.
		/// </summary>
		protected GoEaseType GetInvertedEaseType(GoEaseType easeType)
		{
			switch (easeType)
			{
				case GoEaseType.SineIn: return GoEaseType.SineOut;
				case GoEaseType.SineOut: return GoEaseType.SineIn;
				case GoEaseType.QuadIn: return GoEaseType.QuadOut;
				case GoEaseType.QuadOut: return GoEaseType.QuadIn;
				case GoEaseType.CubicIn: return GoEaseType.CubicOut;
				case GoEaseType.CubicOut: return GoEaseType.CubicIn;
				case GoEaseType.QuartIn: return GoEaseType.QuartOut;
				case GoEaseType.QuartOut: return GoEaseType.QuartIn;
				case GoEaseType.QuintIn: return GoEaseType.QuintOut;
				case GoEaseType.QuintOut: return GoEaseType.QuintIn;
				case GoEaseType.ExpoIn: return GoEaseType.ExpoOut;
				case GoEaseType.ExpoOut: return GoEaseType.ExpoIn;
				case GoEaseType.CircIn: return GoEaseType.CircOut;
				case GoEaseType.CircOut: return GoEaseType.CircIn;
				case GoEaseType.ElasticIn: return GoEaseType.ElasticOut;
				case GoEaseType.ElasticOut: return GoEaseType.ElasticIn;
				case GoEaseType.BackIn: return GoEaseType.BackOut;
				case GoEaseType.BackOut: return GoEaseType.BackIn;
				case GoEaseType.BounceIn: return GoEaseType.BounceOut;
				case GoEaseType.BounceOut: return GoEaseType.BounceIn;
			}
			
			return easeType;
		}
	}
	
	public static class AbstractTransitionExtension
	{
		
		/// <summary>
		/// Starts every enabled transition whose type includes In and calls onComplete once the
		/// last of them finishes, or at once if none qualify. All completion callbacks share
		/// pendingTweens; each removes its own transition, and the one that empties the list fires
		/// onComplete.
		/// </summary>
		public static void TweenIn(this System.Collections.Generic.IList<AbstractTransition> transitons, Action onComplete = null)
		{
			var pendingTweens = new System.Collections.Generic.List<AbstractTransition>();
			
			for (int i = 0, cnt = transitons.Count; i < cnt; i++)
			{
				var transition = transitons[i];
				
				if (transition.enabled && transition.ShouldTweenIn)
				{
					pendingTweens.Add(transition);
					
					transition.TweenIn(null, t =>
					{
						if (pendingTweens.Contains(t))
						{
							pendingTweens.Remove(t);
						}
						
						if (pendingTweens.Count == 0 && onComplete != null)
						{
							onComplete();
						}
					});
				}
			}
			
			if (pendingTweens.Count == 0 && onComplete != null)
			{
				onComplete();
			}
		}

		/// <summary>
		/// Same as TweenIn, for transitions whose type includes Out.
		/// </summary>
		public static void TweenOut(this System.Collections.Generic.IList<AbstractTransition> transitons, Action onComplete = null)
		{
			var pendingTweens = new System.Collections.Generic.List<AbstractTransition>();
			
			for (int i = 0, cnt = transitons.Count; i < cnt; i++)
			{
				var transition = transitons[i];
				
				if (transition.enabled && transition.ShouldTweenOut)
				{
					pendingTweens.Add(transition);
					
					transition.TweenOut(null, t =>
					{
						if (pendingTweens.Contains(t))
						{
							pendingTweens.Remove(t);
						}
						
						if (pendingTweens.Count == 0 && onComplete != null)
						{
							onComplete();
						}
					});
				}
			}
			
			if (pendingTweens.Count == 0 && onComplete != null)
			{
				onComplete();
			}
		}

		/// <summary>
		/// Seeks every transition to the same normalized time, whatever its enabled state or type
		/// flags.
		/// </summary>
		public static void GoTo(this System.Collections.Generic.IList<AbstractTransition> transitons, float normalizedTime)
		{
			for (int i = 0, cnt = transitons.Count; i < cnt; i++)
			{
				var transition = transitons[i];
				{
					transition.GoTo(normalizedTime);
				}
			}
		}
	}
}
