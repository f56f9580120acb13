/*
 * Slides the object by one screen size in a chosen direction, measured in UIRoot units.
 */
using UnityEngine;

namespace elbeRo.UI.Transition
{
	[AddComponentMenu("ELBERO/UI/Transition/Transition: Position Screen")]
	public class PositionScreenTransition : AbstractTransformTransition
	{
		public enum ScreenDirection
		{
			Left,
			Right,
			Up,
			Down,
		}
		
		[SerializeField] private ScreenDirection direction = ScreenDirection.Left;
		
		protected override GoTween CreateTween()
		{
			// The offset and duration are computed once, when the cached tween is first built, so
			// later screen changes are not reflected.
			var position = GetOffset();
			var time = this.time;
			
			// When time <= 0 and speed is positive, duration is distance divided by speed, for
			// example 1920 / 960 = 2 s, with a floor of 0.001 s.
			if (time <= 0.0f && speed > 0)
			{
				time = Mathf.Max(0.001f, position.magnitude / speed);
			}
			
			var tween = new GoTween(transform, time, CreateConfig());
			// Always relative; isRelativ and islocal are not passed here.
			tween.addTweenProperty(new PositionTweenProperty(position, true));
			return tween;
		}
		
		private Vector3 GetOffset()
		{
			var value = Vector3.zero;
			var root = GetComponentInParent<UIRoot>();
			
			// Horizontal offsets scale activeHeight by the aspect ratio, so 1920x1080 with
			// activeHeight 1080 gives a left offset of -1920.
			var ratio = (float)Screen.width / (float)Screen.height;
			
			switch (direction)
			{
				case ScreenDirection.Left: value = Vector3.left * ratio * root.activeHeight; break;
				case ScreenDirection.Right: value = Vector3.right * ratio * root.activeHeight; break;
				case ScreenDirection.Up: value = Vector3.up * root.activeHeight; break;
				case ScreenDirection.Down: value = Vector3.down * root.activeHeight; break;
			}
			
			return value;
		}
	}
}
