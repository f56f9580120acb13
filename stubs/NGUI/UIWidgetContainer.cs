// Stand-in for NGUI: UIWidgetContainer, the common base of containers such as UIGrid and UITable.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour {
}
