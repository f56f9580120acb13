/*
 * Component that only stores a scroll position and has no behaviour of its own.
 */
using UnityEngine;

public class DetectLeaksDisplay : MonoBehaviour {
    Vector2 scrollPosition;
}
