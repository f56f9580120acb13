// Stand-in for NGUI: NGUIMath, the maths helpers (widget bounds, texture coordinates, pivots, springs).
using UnityEngine;

public static class NGUIMath {
    /// <summary>Converts a pixel rectangle of a texture into UV coordinates (y flipped, as in NGUI).</summary>
    public static Rect ConvertToTexCoords(Rect rect, int width, int height) {
        Rect final = rect;
        if (width != 0f && height != 0f) {
            final.xMin = rect.xMin / width;
            final.xMax = rect.xMax / width;
            final.yMin = 1f - rect.yMax / height;
            final.yMax = 1f - rect.yMin / height;
        }
        return final;
    }

    /// <summary>World-space bounds of all enabled widgets under trans (inactive ones skipped).</summary>
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans) {
        if (trans != null) {
            UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
            if (widgets.Length == 0) return new Bounds(trans.position, Vector3.zero);
            Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            bool isSet = false;
            foreach (UIWidget w in widgets) {
                if (!w.enabled) continue;
                foreach (Vector3 v in w.worldCorners) {
                    vMin = Vector3.Min(v, vMin);
                    vMax = Vector3.Max(v, vMax);
                }
                isSet = true;
            }
            if (isSet) {
                Bounds b = new Bounds(vMin, Vector3.zero);
                b.Encapsulate(vMax);
                return b;
            }
        }
        return new Bounds(Vector3.zero, Vector3.zero);
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans) {
        return CalculateRelativeWidgetBounds(trans, trans, false);
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive) {
        return CalculateRelativeWidgetBounds(trans, trans, considerInactive);
    }

    /// <summary>Bounds, in the space of relativeTo, of the widgets under content (a clipping panel counts as its clip area).</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive = false) {
        if (content != null && relativeTo != null) {
            bool isSet = false;
            Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            AddRelativeWidgetBounds(relativeTo, content, considerInactive, true, ref vMin, ref vMax, ref isSet);
            if (isSet) {
                Bounds b = new Bounds(vMin, Vector3.zero);
                b.Encapsulate(vMax);
                return b;
            }
        }
        return new Bounds(Vector3.zero, Vector3.zero);
    }

    static void AddRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive, bool isRoot, ref Vector3 vMin, ref Vector3 vMax, ref bool isSet) {
        if (content == null) return;
        if (!considerInactive && !NGUITools.GetActive(content.gameObject)) return;
        UIPanel p = isRoot ? null : content.GetComponent<UIPanel>();
        if (p != null && !p.enabled) return;
        Vector3[] corners = null;
        if (p != null && p.clipping != UIDrawCall.Clipping.None) {
            corners = p.worldCorners;
        } else {
            UIWidget w = content.GetComponent<UIWidget>();
            if (w != null && w.enabled) corners = w.worldCorners;
        }
        if (corners != null) {
            foreach (Vector3 corner in corners) {
                Vector3 v = relativeTo.InverseTransformPoint(corner);
                vMin = Vector3.Min(v, vMin);
                vMax = Vector3.Max(v, vMax);
            }
            isSet = true;
        }
        if (p == null || p.clipping == UIDrawCall.Clipping.None) {
            for (int i = 0, imax = content.childCount; i < imax; ++i) {
                AddRelativeWidgetBounds(relativeTo, content.GetChild(i), considerInactive, false, ref vMin, ref vMax, ref isSet);
            }
        }
    }

    /// <summary>Where the pivot lies in a rectangle: (0,0) bottom-left to (1,1) top-right.</summary>
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv) {
        Vector2 v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
        return v;
    }

    /// <summary>The offset that brings the rectangle (minRect, maxRect) inside (minArea, maxArea).</summary>
    public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea) {
        Vector2 offset = Vector2.zero;
        float contentX = maxRect.x - minRect.x;
        float contentY = maxRect.y - minRect.y;
        float areaX = maxArea.x - minArea.x;
        float areaY = maxArea.y - minArea.y;
        if (contentX > areaX) {
            float diff = contentX - areaX;
            minArea.x -= diff;
            maxArea.x += diff;
        }
        if (contentY > areaY) {
            float diff = contentY - areaY;
            minArea.y -= diff;
            maxArea.y += diff;
        }
        if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
        if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
        if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
        if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;
        return offset;
    }

    /// <summary>The fraction of the way a spring of that strength covers in deltaTime.</summary>
    public static float SpringLerp(float strength, float deltaTime) {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        deltaTime = 0.001f * strength;
        float cumulative = 0f;
        for (int i = 0; i < ms; ++i) cumulative = Mathf.Lerp(cumulative, 1f, deltaTime);
        return cumulative;
    }

    public static float SpringLerp(float from, float to, float strength, float deltaTime) {
        return Mathf.Lerp(from, to, SpringLerp(strength, deltaTime));
    }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime) {
        return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
    }

    /// <summary>Dampens the velocity over deltaTime and returns the distance covered meanwhile.</summary>
    public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime) {
        if (deltaTime > 1f) deltaTime = 1f;
        float dampeningFactor = 1f - strength * 0.001f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        float totalDampening = Mathf.Pow(dampeningFactor, ms);
        Vector3 vTotal = velocity * ((totalDampening - 1f) / Mathf.Log(dampeningFactor));
        velocity = velocity * totalDampening;
        return vTotal * 0.06f;
    }
}
