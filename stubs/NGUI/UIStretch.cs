// Stand-in for NGUI: UIStretch, here only its Style enum.
using UnityEngine;

public class UIStretch : MonoBehaviour {
    public enum Style {
        None,
        Horizontal,
        Vertical,
        Both,
        BasedOnHeight,
    }
}
