using UnityEngine;

namespace Caravan.UI
{
	/// <summary>
	/// A mouse cursor asset: the cursor image and its hot spot.
	/// </summary>
	public class Cursor : ScriptableObject
	{
		[SerializeField]
		private Texture2D texture;

		[SerializeField]
		private Vector2 hotSpot;

		/// <summary>
		/// Makes this the current mouse cursor.
		/// </summary>
		public void SetCursor(CursorMode mode)
		{
			UnityEngine.Cursor.SetCursor(texture, hotSpot, mode);
		}
	}
}
