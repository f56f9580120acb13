// Stand-in for UnityEngine.Events: only UnityAction, so that the game's "using UnityEngine.Events;" finds the namespace.
namespace UnityEngine.Events {
    public delegate void UnityAction();
}
