/*
 * Tweens the transform's rotation to the configured quaternion, relative and local according to
 * the inherited flags. speed is not used.
 */
using UnityEngine;

namespace elbeRo.UI.Transition
{
	[AddComponentMenu("ELBERO/UI/Transition/Transition: Rotation")]
	public class RotationTransition : AbstractTransformTransition
	{
		[SerializeField] private Quaternion rotation;
		
		protected override GoTween CreateTween()
		{
			var tween = new GoTween(transform, time, CreateConfig());
			tween.addTweenProperty(new RotationQuaternionTweenProperty(rotation, isRelativ, islocal));
			return tween;
		}
	}
}
