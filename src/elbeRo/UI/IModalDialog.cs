using UnityEngine;
using elbeRo.UI.Menu;
namespace elbeRo.UI
{
	public interface IModalDialog : IWindow
	{
		/// <summary>
		/// IsHiding and IsActive are independent bools; neither implies the other here.
		/// </summary>
		bool IsHiding { get; }

		bool IsActive { get;  }
		/// <summary>
		/// Indicates whether the modal dialog can be
		/// exit with the back key instead of the last button.
		/// </summary>
		/// <value><c>true</c> if use back button; otherwise, <c>false</c>.</value>
		bool UseBackButton { get; }
	}
}
