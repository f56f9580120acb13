// Stand-in for NGUI: UICamera, the event system of NGUI. There is no raycasting here: the host or a test sets the
// static state (hoveredObject, ...) and delivers events with Notify, which sends the NGUI message to the GameObject.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour {
    public enum ControlScheme {
        Mouse,
        Touch,
        Controller,
    }

    /// <summary>The UI cameras in the scene, in the order they were added.</summary>
    public static BetterList<UICamera> list = new BetterList<UICamera>();

    public static ControlScheme currentScheme = ControlScheme.Mouse;
    public static Camera currentCamera;
    public static Vector2 lastEventPosition = Vector2.zero;
    public static GameObject hoveredObject;
    public static GameObject selectedObject;

    static bool mNotifying = false;

    Camera mCam;

    public Camera cachedCamera {
        get {
            if (mCam == null) mCam = GetComponent<Camera>();
            return mCam;
        }
    }

    /// <summary>The camera of the first active UICamera.</summary>
    public static Camera mainCamera {
        get {
            for (int i = 0; i < list.size; ++i) {
                UICamera cam = list.buffer[i];
                if (cam && cam.enabled && NGUITools.GetActive(cam.gameObject)) return cam.cachedCamera;
            }
            return null;
        }
    }

    /// <summary>Whether go is the hovered object (mouse, touch) or the selected one (controller).</summary>
    public static bool IsHighlighted(GameObject go) {
        if (currentScheme == ControlScheme.Controller) return selectedObject == go;
        return hoveredObject == go;
    }

    /// <summary>Sends the NGUI message funcName (with obj as its argument) to the scripts of go, if go is active.</summary>
    public static void Notify(GameObject go, string funcName, object obj) {
        if (mNotifying) return;
        mNotifying = true;
        if (NGUITools.GetActive(go)) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        mNotifying = false;
    }

    void Awake() {
        list.Add(this);
    }

    void OnDestroy() {
        list.Remove(this);
    }

    void Update() {
        if (mainCamera != cachedCamera) return;
        currentCamera = cachedCamera;
        lastEventPosition = Input.mousePosition;
    }
}
