using UnityEngine;

namespace Caravan.UI
{
	/// <summary>
	/// Keeps the default mouse cursor, which is shown whenever no UI element asks for another one.
	/// </summary>
	[AddComponentMenu("Caravan/UI/Cursor Manager")]
	public class CursorManager : MonoBehaviourSingleton<CursorManager>
	{
		[SerializeField]
		[CustomAsset(typeof(Cursor))]
		private Cursor defaultCursor;

		protected override void OnAwake()
		{
			base.OnAwake();

			SetDefaultCursor();
		}

		/// <summary>
		/// Shows the default cursor.
		/// </summary>
		public void SetDefaultCursor()
		{
			if (defaultCursor)
			{
				defaultCursor.SetCursor(CursorMode.Auto);
			}
		}
	}
}
