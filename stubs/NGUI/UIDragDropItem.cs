// Stand-in for NGUI: UIDragDropItem, an object that can be dragged onto a UIDragDropContainer.
// Its NGUI messages (OnPress, OnDragStart, OnDrag, OnDragEnd; sent with UICamera.Notify) drive the virtuals that the
// game overrides: StartDragging -> OnDragDropStart, OnDragDropMove, and at the end OnDragDropRelease(the hovered object)
// -> OnDragDropEnd.
using System.Collections;
using UnityEngine;

public class UIDragDropItem : MonoBehaviour {
    public bool interactable = true;

    protected Transform mTrans;
    protected Transform mParent;
    protected Collider mCollider;
    protected Collider2D mCollider2D;
    protected UIRoot mRoot;
    protected UIGrid mGrid;
    protected UITable mTable;
    protected UIDragScrollView mDragScrollView;
    protected bool mPressed = false;
    protected bool mDragging = false;

    protected virtual void Awake() {
        mTrans = transform;
        mCollider = GetComponent<Collider>();
        mCollider2D = GetComponent<Collider2D>();
    }

    protected virtual void OnDisable() {
        if (mDragging) StopDragging(UICamera.hoveredObject);
    }

    protected virtual void Start() {
        mDragScrollView = GetComponent<UIDragScrollView>();
    }

    protected virtual void OnPress(bool isPressed) {
        if (!interactable) return;
        mPressed = isPressed;
    }

    protected virtual void OnDragStart() {
        if (!interactable || !enabled) return;
        StartDragging();
    }

    public virtual void StartDragging() {
        if (!interactable) return;
        if (!mDragging) {
            mDragging = true;
            OnDragDropStart();
        }
    }

    protected virtual void OnDrag(Vector2 delta) {
        if (!interactable || !mDragging || !enabled) return;
        OnDragDropMove(delta * (mRoot != null ? mRoot.pixelSizeAdjustment : 1f));
    }

    protected virtual void OnDragEnd() {
        if (!interactable || !enabled) return;
        StopDragging(UICamera.hoveredObject);
    }

    /// <summary>Ends the drag over go (the drop surface, or null).</summary>
    public void StopDragging(GameObject go) {
        if (mDragging) {
            mDragging = false;
            OnDragDropRelease(go);
        }
    }

    /// <summary>The drag starts: the collider is switched off and the item leaves its grid or table.</summary>
    protected virtual void OnDragDropStart() {
        if (mDragScrollView != null) mDragScrollView.enabled = false;
        if (mCollider != null) mCollider.enabled = false;
        else if (mCollider2D != null) mCollider2D.enabled = false;
        mParent = mTrans.parent;
        mRoot = NGUITools.FindInParents<UIRoot>(mParent);
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);
        Vector3 pos = mTrans.localPosition;
        pos.z = 0f;
        mTrans.localPosition = pos;
        NGUITools.MarkParentAsChanged(gameObject);
        if (mTable != null) mTable.repositionNow = true;
        if (mGrid != null) mGrid.repositionNow = true;
    }

    protected virtual void OnDragDropMove(Vector2 delta) {
        mTrans.localPosition += (Vector3)delta;
    }

    /// <summary>
    /// The drag ends over surface: the item goes into the container found on surface or its parents, else back to
    /// its previous parent; the grid or table there is repositioned; then OnDragDropEnd.
    /// </summary>
    protected virtual void OnDragDropRelease(GameObject surface) {
        if (mCollider != null) mCollider.enabled = true;
        else if (mCollider2D != null) mCollider2D.enabled = true;
        UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
        if (container != null) {
            mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
            Vector3 pos = mTrans.localPosition;
            pos.z = 0f;
            mTrans.localPosition = pos;
        } else {
            mTrans.parent = mParent;
        }
        mParent = mTrans.parent;
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);
        if (mDragScrollView != null) StartCoroutine(EnableDragScrollView());
        NGUITools.MarkParentAsChanged(gameObject);
        if (mTable != null) mTable.repositionNow = true;
        if (mGrid != null) mGrid.repositionNow = true;
        OnDragDropEnd();
    }

    protected virtual void OnDragDropEnd() {
    }

    protected IEnumerator EnableDragScrollView() {
        yield return new WaitForEndOfFrame();
        if (mDragScrollView != null) mDragScrollView.enabled = true;
    }
}
