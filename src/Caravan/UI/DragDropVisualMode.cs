/*
 * Visual modes for drag and drop feedback; None is the zero default.
 */
namespace Caravan.UI
{
	public enum DragDropVisualMode {
		None,
		Copy,
		Link,
		Move,
		Generic,
		Rejected
	}
}
