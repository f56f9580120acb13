/*
 * Tweens a UI Graphic's color to a configured color, or with onlyAlpha changes just the alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace elbeRo.UI.Transition.UGUI
{
	[AddComponentMenu("ELBERO/UI/Transition/Transition: Graphic Color")]
	public class GraphicColorTransition : AbstractTransition
	{
		[SerializeField] private bool onlyAlpha;
		[HideIf("onlyAlpha", true)]
		[SerializeField] private Color color;
		
		[HideIf("onlyAlpha", false)]
		[Range(0, 1)]
		[SerializeField] private float alpha;
		
		[SerializeField] private Graphic graphic;
		
		private Graphic Graphic
		{
			get
			{
				if (!graphic)
				{
					graphic = GetComponent<Graphic>();
				}
				
				return graphic;
			}
		}
		
		protected override GoTween CreateTween()
		{
			var toColor = color;
			
			// The RGB kept with onlyAlpha is the graphic's color when the tween is built. Because
			// the tween is cached, later color changes are not picked up.
			if (onlyAlpha)
			{
				toColor = Graphic.color;
				toColor.a = alpha;
			}
			
			var tween = new GoTween(Graphic, time, CreateConfig());
			tween.addTweenProperty(new ColorTweenProperty("color", toColor));
			return tween;
		}
	}
}
