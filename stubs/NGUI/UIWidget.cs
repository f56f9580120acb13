// Stand-in for NGUI: UIWidget, a rectangle with colour, size, depth and pivot. Nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect {
    public enum Pivot {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols);

    public OnPostFillCallback onPostFill;

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;

    protected bool mChanged = true;

    public Color color {
        get { return mColor; }
        set {
            if (mColor != value) {
                mColor = value;
                MarkAsChanged();
            }
        }
    }

    public override float alpha {
        get { return mColor.a; }
        set {
            if (mColor.a != value) {
                mColor.a = value;
                MarkAsChanged();
            }
        }
    }

    public int width {
        get { return mWidth; }
        set {
            value = Mathf.Max(value, 2);
            if (mWidth != value) {
                mWidth = value;
                MarkAsChanged();
            }
        }
    }

    public int height {
        get { return mHeight; }
        set {
            value = Mathf.Max(value, 2);
            if (mHeight != value) {
                mHeight = value;
                MarkAsChanged();
            }
        }
    }

    /// <summary>Changing the pivot keeps the widget where it is on screen, as NGUI does.</summary>
    public Pivot pivot {
        get { return mPivot; }
        set {
            if (mPivot != value) {
                Vector3 before = worldCorners[0];
                mPivot = value;
                mChanged = true;
                Vector3 after = worldCorners[0];
                Transform t = cachedTransform;
                Vector3 pos = t.position;
                float z = t.localPosition.z;
                pos.x += before.x - after.x;
                pos.y += before.y - after.y;
                t.position = pos;
                pos = t.localPosition;
                pos.x = Mathf.Round(pos.x);
                pos.y = Mathf.Round(pos.y);
                pos.z = z;
                t.localPosition = pos;
            }
        }
    }

    public Vector2 pivotOffset {
        get { return NGUIMath.GetPivotOffset(mPivot); }
    }

    /// <summary>Corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
    public Vector3[] localCorners {
        get {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth;
            float y0 = -offset.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            return new[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
        }
    }

    public Vector3[] worldCorners {
        get {
            Vector3[] corners = localCorners;
            Transform t = cachedTransform;
            for (int i = 0; i < 4; ++i) corners[i] = t.TransformPoint(corners[i]);
            return corners;
        }
    }

    public Vector3 localCenter {
        get {
            Vector3[] corners = localCorners;
            return Vector3.Lerp(corners[0], corners[2], 0.5f);
        }
    }

    /// <summary>Bounds of the widget in its own space, or relative to relativeParent.</summary>
    public Bounds CalculateBounds(Transform relativeParent) {
        Vector3[] corners = relativeParent == null ? localCorners : worldCorners;
        if (relativeParent != null) {
            for (int i = 0; i < 4; ++i) corners[i] = relativeParent.InverseTransformPoint(corners[i]);
        }
        Bounds b = new Bounds(corners[0], Vector3.zero);
        for (int i = 1; i < 4; ++i) b.Encapsulate(corners[i]);
        return b;
    }

    /// <summary>Places and sizes the widget so that it covers the rectangle (x, y, width, height) of its parent's space.</summary>
    public void SetRect(float x, float y, float width, float height) {
        Vector2 po = pivotOffset;
        float fx = Mathf.Lerp(x, x + width, po.x);
        float fy = Mathf.Lerp(y, y + height, po.y);
        int finalWidth = Mathf.FloorToInt(width + 0.5f);
        int finalHeight = Mathf.FloorToInt(height + 0.5f);
        if (po.x == 0.5f) finalWidth = (finalWidth >> 1) << 1;
        if (po.y == 0.5f) finalHeight = (finalHeight >> 1) << 1;
        Transform t = cachedTransform;
        Vector3 pos = t.localPosition;
        pos.x = Mathf.Floor(fx + 0.5f);
        pos.y = Mathf.Floor(fy + 0.5f);
        t.localPosition = pos;
        this.width = finalWidth;
        this.height = finalHeight;
    }

    public virtual void MarkAsChanged() {
        mChanged = true;
    }

    public virtual void MakePixelPerfect() {
        Vector3 pos = cachedTransform.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        pos.z = Mathf.Round(pos.z);
        cachedTransform.localPosition = pos;
    }

    /// <summary>Fills the geometry buffers of the widget (NGUI 3's signature); a plain widget has none.</summary>
    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols) {
    }
}
