/*
 * Lets an ITransitionContainer tween in, tween out or seek its whole Transitions list by
 * forwarding to the list extensions, with one completion callback.
 */
using System;
using elbeRo.UI.Transition;

namespace elbeRo.UI.Transition
{
	public static class ITransitionContainerExtension
	{
		public static void TweenIn(this ITransitionContainer container, Action onComplete = null)
		{
			container.Transitions.TweenIn(onComplete);
		}
		
		public static void TweenOut(this ITransitionContainer container, Action onComplete = null)
		{
			container.Transitions.TweenOut(onComplete);
		}
		
		public static void GoTo(this ITransitionContainer container, float normalizedTime)
		{
			container.Transitions.GoTo(normalizedTime);
		}
	}
}
