/*
 * Fires the configured Animator trigger when a tween in or tween out starts.
 */
using UnityEngine;

namespace elbeRo.UI.Transition
{
	[AddComponentMenu("ELBERO/UI/Transition/Transition: Animator Trigger")]
	public class TriggerAnimatorTransition : AbstractAnimatorTransition
	{
		protected override void PerformAction()
		{
			Target.SetTrigger(ParameterHash);
		}
	}
}
