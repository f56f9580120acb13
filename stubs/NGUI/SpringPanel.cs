// Stand-in for NGUI: SpringPanel, which moves a panel to a target position over the frames (keeping its view in place).
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class SpringPanel : MonoBehaviour {
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    /// <summary>Starts (or retargets) the spring of the panel on go.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength) {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    void Update() {
        Transform trans = transform;
        UIPanel panel = GetComponent<UIPanel>();
        bool trigger = false;
        Vector3 before = trans.localPosition;
        Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.deltaTime);
        if ((after - target).sqrMagnitude < 0.01f) {
            after = target;
            enabled = false;
            trigger = true;
        }
        trans.localPosition = after;
        Vector3 offset = after - before;
        if (panel != null) {
            Vector2 cr = panel.clipOffset;
            cr.x -= offset.x;
            cr.y -= offset.y;
            panel.clipOffset = cr;
        }
        UIScrollView drag = GetComponent<UIScrollView>();
        if (drag != null) drag.UpdateScrollbars(false);
        if (trigger && onFinished != null) onFinished();
    }
}
