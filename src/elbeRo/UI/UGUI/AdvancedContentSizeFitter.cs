/*
 * A ContentSizeFitter that adds padding to the fitted size. Each layout pass calls
 * HandleSelfFittingAlongAxis, which sizes the RectTransform from the layout min or preferred size
 * plus the padding along that axis.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace elbeRo.UI.UGUI
{
	public class AdvancedContentSizeFitter : ContentSizeFitter
	{
		private RectTransform cachedRectTransform;
		
		[SerializeField] private RectOffset padding = new RectOffset();
		
		private RectTransform rectTransform
		{
			get
			{
				if (cachedRectTransform == null)
				{
					cachedRectTransform = GetComponent<RectTransform>();
				}
				
				return cachedRectTransform;
			}
		}
		
		private void HandleSelfFittingAlongAxis(int axis)
		{
			FitMode fitting = (axis == 0 ? horizontalFit : verticalFit);
			
			// Horizontal uses left + right and vertical uses top + bottom; for example, preferred
			// width 200 with padding 10 and 10 gives 220.
			var paddingValue = (axis == 0 ? padding.left + padding.right : padding.top + padding.bottom);
			
			if (fitting == FitMode.MinSize)
			{
				rectTransform.SetSizeWithCurrentAnchors(
					(RectTransform.Axis) axis, LayoutUtility.GetMinSize(rectTransform, axis) + paddingValue);
			}
			else if (fitting == FitMode.PreferredSize)
			{
				rectTransform.SetSizeWithCurrentAnchors(
					(RectTransform.Axis) axis, LayoutUtility.GetPreferredSize(rectTransform, axis) + paddingValue);
			}
			else if (fitting == FitMode.Unconstrained)
			{
				// Unconstrained axes go to the base fitter, without padding.
				if (axis == 0)
				{
					base.SetLayoutHorizontal();
				}
				else
				{
					base.SetLayoutVertical();
				}
			}
		}
		
		public override void SetLayoutHorizontal()
		{
			HandleSelfFittingAlongAxis(0);
		}

		public override void SetLayoutVertical()
		{
			HandleSelfFittingAlongAxis(1);
		}
	}
}
