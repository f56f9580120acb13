// Stand-in for NGUI: UIScrollView, which moves a clipped panel over its content (scroll wheel, momentum, scroll bars).
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour {
    public enum Movement {
        Horizontal,
        Vertical,
        Unrestricted,
        Custom,
    }

    public enum DragEffect {
        None,
        Momentum,
        MomentumAndSpring,
    }

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool restrictWithinPanel = true;
    public bool disableDragIfFits = false;
    public float scrollWheelFactor = 0.25f;
    public Vector2 customMovement = new Vector2(1f, 0f);
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;

    protected Transform mTrans;
    protected UIPanel mPanel;
    protected Vector3 mMomentum = Vector3.zero;
    protected float mScroll = 0f;
    protected Bounds mBounds;
    protected bool mCalculatedBounds = false;
    protected bool mShouldMove = false;
    protected bool mIgnoreCallbacks = false;

    public UIPanel panel {
        get {
            if (mPanel == null) mPanel = GetComponent<UIPanel>();
            return mPanel;
        }
    }

    Transform cachedTransform {
        get {
            if (mTrans == null) mTrans = transform;
            return mTrans;
        }
    }

    /// <summary>Bounds of the content, relative to the scroll view; calculated once until reset.</summary>
    public virtual Bounds bounds {
        get {
            if (!mCalculatedBounds) {
                mCalculatedBounds = true;
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform, cachedTransform);
            }
            return mBounds;
        }
    }

    public bool canMoveHorizontally {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
    }

    public bool canMoveVertically {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
    }

    /// <summary>Whether the content is wider than the view.</summary>
    public virtual bool shouldMoveHorizontally {
        get {
            float size = bounds.size.x;
            if (panel.clipping == UIDrawCall.Clipping.SoftClip) size += panel.clipSoftness.x * 2f;
            return Mathf.RoundToInt(size - panel.GetViewSize().x) > 0;
        }
    }

    /// <summary>Whether the content is taller than the view.</summary>
    public virtual bool shouldMoveVertically {
        get {
            float size = bounds.size.y;
            if (panel.clipping == UIDrawCall.Clipping.SoftClip) size += panel.clipSoftness.y * 2f;
            return Mathf.RoundToInt(size - panel.GetViewSize().y) > 0;
        }
    }

    protected virtual bool shouldMove {
        get {
            if (!disableDragIfFits) return true;
            return (canMoveHorizontally && shouldMoveHorizontally) || (canMoveVertically && shouldMoveVertically);
        }
    }

    public Vector3 currentMomentum {
        get { return mMomentum; }
        set {
            mMomentum = value;
            mShouldMove = true;
        }
    }

    void Start() {
        if (horizontalScrollBar != null) EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
        if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
    }

    /// <summary>Moves the content back inside the view; instantly, or with a spring.</summary>
    public bool RestrictWithinBounds(bool instant) {
        return RestrictWithinBounds(instant, true, true);
    }

    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical) {
        Bounds b = bounds;
        Vector3 constraint = panel.CalculateConstrainOffset(b.min, b.max);
        if (!horizontal) constraint.x = 0f;
        if (!vertical) constraint.y = 0f;
        if (constraint.sqrMagnitude > 0.1f) {
            if (!instant && dragEffect == DragEffect.MomentumAndSpring) {
                Vector3 pos = cachedTransform.localPosition + constraint;
                pos.x = Mathf.Round(pos.x);
                pos.y = Mathf.Round(pos.y);
                SpringPanel.Begin(panel.gameObject, pos, 8f);
            } else {
                MoveRelative(constraint);
                if (Mathf.Abs(constraint.x) > 0.01f) mMomentum.x = 0f;
                if (Mathf.Abs(constraint.y) > 0.01f) mMomentum.y = 0f;
                if (Mathf.Abs(constraint.z) > 0.01f) mMomentum.z = 0f;
                mScroll = 0f;
            }
            return true;
        }
        return false;
    }

    /// <summary>Moves the content by relative, shifting the clip offset the other way so the view stays put.</summary>
    public virtual void MoveRelative(Vector3 relative) {
        cachedTransform.localPosition += relative;
        Vector2 co = panel.clipOffset;
        co.x -= relative.x;
        co.y -= relative.y;
        panel.clipOffset = co;
        UpdateScrollbars(false);
    }

    public void MoveAbsolute(Vector3 absolute) {
        Vector3 a = cachedTransform.InverseTransformPoint(absolute);
        Vector3 b = cachedTransform.InverseTransformPoint(Vector3.zero);
        MoveRelative(a - b);
    }

    /// <summary>Shows the start of the content (by contentPivot).</summary>
    public void ResetPosition() {
        if (NGUITools.GetActive(this)) {
            mCalculatedBounds = false;
            Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
            SetDragAmount(pv.x, 1f - pv.y, false);
            SetDragAmount(pv.x, 1f - pv.y, true);
        }
    }

    /// <summary>Moves the content to where the scroll bars say.</summary>
    public void UpdatePosition() {
        if (!mIgnoreCallbacks && (horizontalScrollBar != null || verticalScrollBar != null)) {
            mIgnoreCallbacks = true;
            mCalculatedBounds = false;
            Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
            float x = horizontalScrollBar != null ? horizontalScrollBar.value : pv.x;
            float y = verticalScrollBar != null ? verticalScrollBar.value : 1f - pv.y;
            SetDragAmount(x, y, false);
            UpdateScrollbars(true);
            mIgnoreCallbacks = false;
        }
    }

    public void OnScrollBar() {
        if (!mIgnoreCallbacks) {
            mIgnoreCallbacks = true;
            float x = horizontalScrollBar != null ? horizontalScrollBar.value : 0f;
            float y = verticalScrollBar != null ? verticalScrollBar.value : 0f;
            SetDragAmount(x, y, false);
            mIgnoreCallbacks = false;
        }
    }

    /// <summary>Shows the part of the content at (x, y), each from 0 (left/top) to 1 (right/bottom).</summary>
    public virtual void SetDragAmount(float x, float y, bool updateScrollbars) {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        Vector4 clip = panel.finalClipRegion;
        float hx = clip.z * 0.5f;
        float hy = clip.w * 0.5f;
        float left = b.min.x + hx;
        float right = b.max.x - hx;
        float bottom = b.min.y + hy;
        float top = b.max.y - hy;
        if (panel.clipping == UIDrawCall.Clipping.SoftClip) {
            left -= panel.clipSoftness.x;
            right += panel.clipSoftness.x;
            bottom -= panel.clipSoftness.y;
            top += panel.clipSoftness.y;
        }
        float ox = Mathf.Lerp(left, right, x);
        float oy = Mathf.Lerp(top, bottom, y);
        if (!updateScrollbars) {
            Vector3 pos = cachedTransform.localPosition;
            if (canMoveHorizontally) pos.x += clip.x - ox;
            if (canMoveVertically) pos.y += clip.y - oy;
            cachedTransform.localPosition = pos;
        }
        if (canMoveHorizontally) clip.x = ox;
        if (canMoveVertically) clip.y = oy;
        Vector4 cr = panel.baseClipRegion;
        panel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
        if (updateScrollbars) UpdateScrollbars(false);
    }

    /// <summary>Sets the scroll bars' values from where the view is on the content.</summary>
    public virtual void UpdateScrollbars(bool recalculateBounds) {
        if (recalculateBounds) {
            mCalculatedBounds = false;
            mShouldMove = shouldMove;
        }
        if (horizontalScrollBar == null && verticalScrollBar == null) return;
        Bounds b = bounds;
        Vector4 clip = panel.finalClipRegion;
        if (horizontalScrollBar != null && b.max.x > b.min.x) {
            UpdateScrollbar(horizontalScrollBar, b.min.x, b.max.x, clip.x, clip.z, panel.clipSoftness.x, false);
        }
        if (verticalScrollBar != null && b.max.y > b.min.y) {
            UpdateScrollbar(verticalScrollBar, b.min.y, b.max.y, clip.y, clip.w, panel.clipSoftness.y, true);
        }
    }

    void UpdateScrollbar(UIProgressBar bar, float boundsMin, float boundsMax, float clipCenter, float clipSize, float softness, bool inverted) {
        int intViewSize = Mathf.RoundToInt(clipSize);
        if ((intViewSize & 1) != 0) intViewSize -= 1;
        float halfViewSize = Mathf.Round(intViewSize * 0.5f);
        if (panel.clipping == UIDrawCall.Clipping.SoftClip) halfViewSize -= softness;
        float contentSize = boundsMax - boundsMin;
        float viewSize = halfViewSize * 2f;
        float contentMin = clipCenter - halfViewSize - boundsMin;
        float contentMax = boundsMax - (clipCenter + halfViewSize);
        if (viewSize < contentSize) {
            contentMin = Mathf.Clamp01(contentMin / contentSize);
            contentMax = Mathf.Clamp01(contentMax / contentSize);
        } else {
            contentMin = Mathf.Clamp01(-contentMin / contentSize);
            contentMax = Mathf.Clamp01(-contentMax / contentSize);
        }
        float contentPadding = contentMin + contentMax;
        mIgnoreCallbacks = true;
        bar.value = inverted
            ? (contentPadding > 0.001f ? 1f - contentMin / contentPadding : 0f)
            : (contentPadding > 0.001f ? contentMin / contentPadding : 1f);
        mIgnoreCallbacks = false;
    }

    /// <summary>Scroll wheel input: adds momentum that LateUpdate spends over the next frames.</summary>
    public void Scroll(float delta) {
        if (enabled && NGUITools.GetActive(gameObject) && scrollWheelFactor != 0f) {
            SpringPanel sp = GetComponent<SpringPanel>();
            if (sp != null) sp.enabled = false;
            mShouldMove |= shouldMove;
            if (Mathf.Sign(mScroll) != Mathf.Sign(delta)) mScroll = 0f;
            mScroll += delta * scrollWheelFactor;
        }
    }

    void LateUpdate() {
        float delta = Time.deltaTime;
        if (!mShouldMove) return;
        if (mMomentum.magnitude > 0.0001f || mScroll != 0f) {
            if (movement == Movement.Horizontal) {
                mMomentum -= cachedTransform.TransformDirection(new Vector3(mScroll * 0.05f, 0f, 0f));
            } else if (movement == Movement.Vertical) {
                mMomentum -= cachedTransform.TransformDirection(new Vector3(0f, mScroll * 0.05f, 0f));
            } else if (movement == Movement.Unrestricted) {
                mMomentum -= cachedTransform.TransformDirection(new Vector3(mScroll * 0.05f, mScroll * 0.05f, 0f));
            } else {
                mMomentum -= cachedTransform.TransformDirection(new Vector3(mScroll * customMovement.x * 0.05f, mScroll * customMovement.y * 0.05f, 0f));
            }
            mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, delta);
            Vector3 offset = NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
            MoveAbsolute(offset);
            if (restrictWithinPanel && panel.clipping != UIDrawCall.Clipping.None) {
                RestrictWithinBounds(false, canMoveHorizontally, canMoveVertically);
            }
        } else {
            mScroll = 0f;
            mMomentum = Vector3.zero;
        }
        NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
    }
}
