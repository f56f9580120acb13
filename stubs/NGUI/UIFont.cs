// Stand-in for NGUI: UIFont, a bitmap font asset (only referenced; no glyphs are kept).
using UnityEngine;

public class UIFont : MonoBehaviour {
}
