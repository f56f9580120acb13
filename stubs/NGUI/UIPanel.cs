// Stand-in for NGUI: UIPanel, a group of widgets with alpha, depth, sorting and a clip region (nothing is drawn).
using UnityEngine;

public class UIPanel : UIRect {
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mSortingOrder = 0;
    [SerializeField] string mSortingLayerName;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
    [SerializeField] Vector2 mClipOffset = Vector2.zero;
    [SerializeField] Texture2D mClipTexture;

    public override float alpha {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int sortingOrder {
        get { return mSortingOrder; }
        set { mSortingOrder = value; }
    }

    public string sortingLayerName {
        get { return mSortingLayerName; }
        set { mSortingLayerName = value; }
    }

    public UIDrawCall.Clipping clipping {
        get { return mClipping; }
        set { mClipping = value; }
    }

    public bool hasClipping {
        get { return mClipping == UIDrawCall.Clipping.SoftClip || mClipping == UIDrawCall.Clipping.TextureMask; }
    }

    /// <summary>Clip region (center x, center y, width, height) before the clip offset.</summary>
    public Vector4 baseClipRegion {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector2 clipOffset {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    public Vector2 clipSoftness {
        get { return mClipSoftness; }
        set { mClipSoftness = value; }
    }

    public Texture2D clipTexture {
        get { return mClipTexture; }
        set { mClipTexture = value; }
    }

    /// <summary>The region actually clipped: the base region moved by the clip offset (the whole view without clipping).</summary>
    public Vector4 finalClipRegion {
        get {
            Vector2 size = GetViewSize();
            if (mClipping != UIDrawCall.Clipping.None) {
                return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
            }
            return new Vector4(0f, 0f, size.x, size.y);
        }
    }

    /// <summary>The clip range handed to the shaders: center and half size.</summary>
    public Vector4 drawCallClipRange {
        get {
            Vector4 cr = finalClipRegion;
            return new Vector4(cr.x, cr.y, cr.z * 0.5f, cr.w * 0.5f);
        }
    }

    public UIPanel parentPanel {
        get {
            Transform parent = cachedTransform.parent;
            return parent != null ? NGUITools.FindInParents<UIPanel>(parent) : null;
        }
    }

    /// <summary>Corners of the visible area in world space: bottom-left, top-left, top-right, bottom-right.</summary>
    public Vector3[] worldCorners {
        get {
            Vector4 cr = finalClipRegion;
            float x0 = cr.x - 0.5f * cr.z;
            float y0 = cr.y - 0.5f * cr.w;
            float x1 = x0 + cr.z;
            float y1 = y0 + cr.w;
            Transform t = cachedTransform;
            return new[] { t.TransformPoint(x0, y0, 0f), t.TransformPoint(x0, y1, 0f), t.TransformPoint(x1, y1, 0f), t.TransformPoint(x1, y0, 0f) };
        }
    }

    /// <summary>Size of the visible area: the clip range, or the screen in virtual pixels.</summary>
    public Vector2 GetViewSize() {
        if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
        Vector2 size = new Vector2(Screen.width, Screen.height);
        UIRoot root = NGUITools.FindInParents<UIRoot>(cachedGameObject);
        if (root != null) size *= root.pixelSizeAdjustment;
        return size;
    }

    /// <summary>The offset that moves the rectangle (min, max) inside the visible area.</summary>
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max) {
        Vector4 cr = finalClipRegion;
        float offsetX = cr.z * 0.5f;
        float offsetY = cr.w * 0.5f;
        Vector2 minArea = new Vector2(cr.x - offsetX, cr.y - offsetY);
        Vector2 maxArea = new Vector2(cr.x + offsetX, cr.y + offsetY);
        if (mClipping == UIDrawCall.Clipping.SoftClip) {
            minArea.x += mClipSoftness.x;
            minArea.y += mClipSoftness.y;
            maxArea.x -= mClipSoftness.x;
            maxArea.y -= mClipSoftness.y;
        }
        return NGUIMath.ConstrainRect(min, max, minArea, maxArea);
    }

    /// <summary>Rebuilds the draw calls in NGUI; nothing is drawn here.</summary>
    public void Refresh() {
    }
}
