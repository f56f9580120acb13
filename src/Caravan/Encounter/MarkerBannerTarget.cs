using UnityEngine;

namespace Caravan.Encounter
{
	/// <summary>
	/// Marks the point of a marker's scene model at which the HUD shows the marker's name banner.
	/// </summary>
	[AddComponentMenu("Caravan/Encounter/Marker Banner Target")]
	public class MarkerBannerTarget : CachedMonoBehaviour
	{
		[SerializeField]
		private UIWidget.Pivot pivot = UIWidget.Pivot.Bottom;

		/// <summary>
		/// The pivot of the banner label at this point.
		/// </summary>
		public UIWidget.Pivot Pivot
		{
			get { return pivot; }
		}
	}
}
