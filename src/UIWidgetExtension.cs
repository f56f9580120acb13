using UnityEngine;

/// <summary>
/// Helpers on NGUI widgets.
/// </summary>
public static class UIWidgetExtension
{
	/// <summary>
	/// Makes a widget button clickable or not: its collider is switched on or off and it is shown dimmed while it
	/// can't be clicked.
	/// </summary>
	public static void SetInteractable(this UIWidget widget, bool interactable)
	{
		Collider collider = widget.GetComponent<Collider>();
		if (collider)
		{
			collider.enabled = interactable;
		}

		widget.alpha = interactable ? 1f : .25f;
	}
}
