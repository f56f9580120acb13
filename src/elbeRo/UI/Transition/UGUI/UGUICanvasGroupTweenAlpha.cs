/*
 * Supplies its base class with an alpha float property and the assigned CanvasGroup as target. It
 * is marked obsolete in favour of CanvasGroupAlphaTransition.
 */
using UnityEngine;
using elbeRo.UI.UGUI;

namespace elbeRo.UI.Transition.UGUI
{
	[System.Obsolete("Use CanvasGroupAlphaTransition instead.")]
	[AddComponentMenu("")]
	public class UGUICanvasGroupTweenAlpha : AbstractUGUIButtonTween
	{
		[SerializeField] private CanvasGroup tweenTarget;
		
		[Range(0f, 1f)]
		[SerializeField] private float alpha = 1.0f;
		
		protected override AbstractTweenProperty CreateTweenProperty()
		{
			return new FloatTweenProperty("alpha", alpha);
		}
		
		protected override object GetTweenTarget()
		{
			return tweenTarget;
		}
	}
}
