/*
 * A Text whose font follows a shared ReferenceFont asset. It subscribes to the asset's change
 * callback while enabled and copies its font on Awake, OnEnable, assignment and each change;
 * ExecuteInEditMode keeps this working in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace elbeRo.UI.UGUI
{
	[AddComponentMenu("elbeRo/UI/UGUI/Advanced Text")]
	[ExecuteInEditMode]
	public class AdvancedText : Text
	{
		[SerializeField, HideInInspector] private ReferenceFont referenceFont;
		
		public ReferenceFont ReferenceFont
		{
			get
			{
				return referenceFont;
			}
			set
			{
				// Moves the subscription from the old asset to the new one before copying the
				// font.
				if (referenceFont)
				{
					referenceFont.onFontChanged -= UpdateFont;
				}

				referenceFont = value;
				if (referenceFont)
				{
					referenceFont.onFontChanged += UpdateFont;
				}
				UpdateFont();
			}
		}
		
		protected override void Awake()
		{
			base.Awake();
			
			if (referenceFont)
			{
				// Removing before adding keeps at most one subscription when Awake and OnEnable
				// both run.
				referenceFont.onFontChanged -= UpdateFont;
				referenceFont.onFontChanged += UpdateFont;
			}
			
			UpdateFont();
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();
			
			if (referenceFont)
			{
				referenceFont.onFontChanged -= UpdateFont;
				referenceFont.onFontChanged += UpdateFont;
			}
			
			UpdateFont();
		}
		
		protected override void OnDisable()
		{
			base.OnDisable();
			
			if (referenceFont)
			{
				referenceFont.onFontChanged -= UpdateFont;
			}
		}
		
		public void UpdateFont()
		{
			if (referenceFont)
			{
				font = referenceFont.Font;
			}
		}
	}
}
