/*
 * Tweens a UIWidget's color property to a fixed color, taking the assigned widget or, if none, the
 * UIWidget on the same object.
 */
using UnityEngine;

namespace elbeRo.UI.Transition
{
	[AddComponentMenu("ELBERO/UI/Transition/Transition: Widget Color")]
	public class WidgetColorTransition : AbstractTransition
	{
		[SerializeField] private Color color;
		
		[SerializeField] private UIWidget widget;
		
		private UIWidget Widget
		{
			get
			{
				if (!widget)
				{
					widget = GetComponent<UIWidget>();
				}
				
				return widget;
			}
		}
		
		protected override GoTween CreateTween()
		{
			var tween = new GoTween(Widget, time, CreateConfig());
			tween.addTweenProperty(new ColorTweenProperty("color", color));
			return tween;
		}
	}
}
