/*
 * Tweens the transform's scale to the configured value, which defaults to one. Only isRelativ is
 * passed, so islocal and speed have no effect.
 */
using UnityEngine;

namespace elbeRo.UI.Transition
{
	[AddComponentMenu("ELBERO/UI/Transition/Transition: Scale")]
	public class ScaleTransition : AbstractTransformTransition
	{
		[SerializeField] private Vector3 scale = Vector3.one;
		
		protected override GoTween CreateTween()
		{	
			var tween = new GoTween(transform, time, CreateConfig());
			tween.addTweenProperty(new ScaleTweenProperty(scale, isRelativ));
			return tween;
		}
	}
}
