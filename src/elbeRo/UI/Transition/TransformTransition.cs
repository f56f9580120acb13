/*
 * Tweens position, rotation and scale together in one tween with one duration and easing. Position
 * and rotation follow isRelativ and islocal, while scale follows only isRelativ.
 */
using UnityEngine;

namespace elbeRo.UI.Transition
{
	[AddComponentMenu("ELBERO/UI/Transition/Transition: Transform")]
	public class TransformTransition : AbstractTransformTransition
	{
		[UnityEngine.Serialization.FormerlySerializedAs("offset")]
		[SerializeField] private Vector3 position;
		
		[SerializeField] private Quaternion rotation;
		/// <summary>
		/// Unlike ScaleTransition, scale has no default here, so it starts as Vector3.zero.
		/// </summary>
		[SerializeField] private Vector3 scale;
		
		protected override GoTween CreateTween()
		{
			var tween = new GoTween(transform, time, CreateConfig());
			tween.addTweenProperty(new PositionTweenProperty(position, isRelativ, islocal));
			tween.addTweenProperty(new RotationQuaternionTweenProperty(rotation, isRelativ, islocal));
			tween.addTweenProperty(new ScaleTweenProperty(scale, isRelativ));
			return tween;
		}
	}
}
