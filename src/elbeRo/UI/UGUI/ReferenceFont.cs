/*
 * Shared font asset: assigning Font notifies onFontChanged subscribers, but writing the field
 * directly, as the inspector does, does not.
 */
using UnityEngine;

namespace elbeRo.UI.UGUI
{
	[ExecuteInEditMode]
	public class ReferenceFont : ScriptableObject
	{
		public delegate void FontDelegate();
		
		[SerializeField] private Font font;
		public FontDelegate onFontChanged;
		
		public Font Font
		{
			get
			{
				return font;
			}
			set
			{
				font = value;
				
				if (onFontChanged != null)
				{
					onFontChanged();
				}
			}
		}
	}
}
