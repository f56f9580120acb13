/*
 * Tweens a CanvasGroup's alpha to a fixed value in 0..1. It uses the assigned group or else the
 * CanvasGroup on the same object, resolved when the tween is first built.
 */
using elbeRo.UI.Transition.UGUI;
using UnityEngine;

namespace elbeRo.UI.Transition.UGUI
{
	[AddComponentMenu("ELBERO/UI/Transition/Transition: CanvasGroup Alpha")]
	public class CanvasGroupAlphaTransition : AbstractTransition
	{
		[Range(0, 1)]
		[SerializeField] private float alpha;
		
		[SerializeField] private CanvasGroup canvasGroup;
		
		private CanvasGroup CanvasGroup
		{
			get
			{
				if (canvasGroup == null)
				{
					canvasGroup = GetComponent<CanvasGroup>();
				}
				
				return canvasGroup;
			}
		}
		
		protected override GoTween CreateTween()
		{
			var tween = new GoTween(CanvasGroup, time, CreateConfig());
			tween.addTweenProperty(new FloatTweenProperty("alpha", alpha));
			return tween;
		}
	}
}
