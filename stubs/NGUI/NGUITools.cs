// Stand-in for NGUI: NGUITools, the helpers for activation, lookups in parents and cameras.
using UnityEngine;

public static class NGUITools {
    public static bool GetActive(Behaviour mb) {
        return mb && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    public static bool GetActive(GameObject go) {
        return go && go.activeInHierarchy;
    }

    /// <summary>
    /// Activates or deactivates go. As in NGUI (compatibility mode), activating an object whose children are all
    /// inactive also activates those children, recursively.
    /// </summary>
    public static void SetActive(GameObject go, bool state) {
        SetActive(go, state, true);
    }

    public static void SetActive(GameObject go, bool state, bool compatibilityMode) {
        if (go) {
            if (state) Activate(go.transform, compatibilityMode);
            else go.SetActive(false);
        }
    }

    static void Activate(Transform t, bool compatibilityMode) {
        t.gameObject.SetActive(true);
        if (compatibilityMode) {
            for (int i = 0, imax = t.childCount; i < imax; ++i) {
                if (t.GetChild(i).gameObject.activeSelf) return;
            }
            for (int i = 0, imax = t.childCount; i < imax; ++i) Activate(t.GetChild(i), true);
        }
    }

    public static T FindInParents<T>(GameObject go) where T : Component {
        if (go == null) return null;
        return FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform trans) where T : Component {
        for (Transform t = trans; t != null; t = t.parent) {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    /// <summary>The camera that draws the layer: a UICamera's first, then the main camera, then any enabled camera.</summary>
    public static Camera FindCameraForLayer(int layer) {
        int layerMask = 1 << layer;
        for (int i = 0; i < UICamera.list.size; ++i) {
            Camera cam = UICamera.list.buffer[i].cachedCamera;
            if (cam && (cam.cullingMask & layerMask) != 0) return cam;
        }
        Camera main = Camera.main;
        if (main && (main.cullingMask & layerMask) != 0) return main;
        foreach (Camera cam in Camera.allCameras) {
            if (cam && cam.enabled && (cam.cullingMask & layerMask) != 0) return cam;
        }
        return null;
    }

    /// <summary>Tells the widgets under go that their parent changed.</summary>
    public static void MarkParentAsChanged(GameObject go) {
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) w.MarkAsChanged();
    }
}
