// Stand-in for NGUI: UIDragDropContainer, a surface that takes dropped UIDragDropItems as its children.
using UnityEngine;

public class UIDragDropContainer : MonoBehaviour {
    /// <summary>Where dropped items go; the container itself when not set.</summary>
    public Transform reparentTarget;
}
