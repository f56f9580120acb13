/*
 * UI pointer and gaze event kinds; OnPointerClick is zero, the default.
 */
namespace elbeRo.UI.UGUI {
	public enum UGUIEventType {
		OnPointerClick,
		OnGazedAt,
		OnPointerPress,
		OnPointerUp,
		OnPointerDown
	}
}
