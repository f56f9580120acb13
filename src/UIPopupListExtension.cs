/// <summary>
/// Helpers on NGUI popup lists.
/// </summary>
public static class UIPopupListExtension
{
	/// <summary>
	/// The index of the selected value in the items of the list, or -1 if no item is selected.
	/// </summary>
	public static int GetSelectedIndex(this UIPopupList popupList)
	{
		return popupList.items.IndexOf(popupList.value);
	}
}
