// Stand-in for NGUI: UIDrawCall, here only its Clipping modes (nothing is drawn).
using UnityEngine;

public class UIDrawCall : MonoBehaviour {
    public enum Clipping {
        None = 0,
        TextureMask = 1,
        SoftClip = 3,
    }
}
