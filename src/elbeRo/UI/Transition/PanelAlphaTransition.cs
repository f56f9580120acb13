/*
 * Tweens a UIPanel's alpha to a fixed value in 0..1. The target is the assigned panel or, when
 * none is set, the UIPanel on the same object.
 */
using UnityEngine;

namespace elbeRo.UI.Transition
{
	[AddComponentMenu("ELBERO/UI/Transition/Transition: Panel Alpha")]
	public class PanelAlphaTransition : AbstractTransition
	{
		[Range(0, 1)]
		[SerializeField] private float alpha;
		
		[SerializeField] private UIPanel panel;
		
		private UIPanel Panel
		{
			get
			{
				if (panel == null)
				{
					panel = GetComponent<UIPanel>();
				}
				
				return panel;
			}
		}
		
		protected override GoTween CreateTween()
		{
			var tween = new GoTween(Panel, time, CreateConfig());

			tween.addTweenProperty(new FloatTweenProperty("alpha", alpha));
			return tween;
		}
	}
}
