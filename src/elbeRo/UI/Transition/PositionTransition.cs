/*
 * Moves the object by or to a configured position, optionally taking the duration from speed.
 */
using UnityEngine;

namespace elbeRo.UI.Transition
{
	[AddComponentMenu("ELBERO/UI/Transition/Transition: Position")]
	public class PositionTransition : AbstractTransformTransition
	{
		[UnityEngine.Serialization.FormerlySerializedAs("offset")]
		[SerializeField] private Vector3 position;
		
		protected override GoTween CreateTween()
		{
			var time = this.time;
			
			// For example, position (3,4,0) and speed 10 give 0.5 s; a zero position gives the
			// 0.001 s floor.
			if (time <= 0.0f && speed > 0)
			{
				time = Mathf.Max(0.001f, position.magnitude / speed);
			}
			
			var tween = new GoTween(transform, time, CreateConfig());
			tween.addTweenProperty(new PositionTweenProperty(position, isRelativ, islocal));
			return tween;
		}
	}
}
