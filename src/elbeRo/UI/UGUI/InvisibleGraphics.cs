using UnityEngine;
using UnityEngine.UI;

namespace elbeRo.UI.UGUI
{
	/// <summary>
	/// Never marks itself dirty, so no mesh or material rebuild happens.
	/// </summary>
	[AddComponentMenu("ELBERO/UI/UGUI/UI: InvisibleGraphics")]
	public class InvisibleGraphics : Graphic
	{
		public override void SetMaterialDirty()
		{
			// Stop the Graphic class from regenerating VBO
		}

		public override void SetVerticesDirty()
		{
			// Stop the Graphic class from regenerating VBO
		}
	}
}
