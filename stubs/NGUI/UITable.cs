// Stand-in for NGUI: UITable, which lays out its children in rows and columns sized by their widget bounds.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer {
    public delegate void OnReposition();

    public enum Sorting {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
    }

    public int columns = 0;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public UIWidget.Pivot cellAlignment = UIWidget.Pivot.TopLeft;
    public bool hideInactive = true;
    public Vector2 padding = Vector2.zero;

    public OnReposition onReposition;
    public Comparison<Transform> onCustomSort;

    protected bool mReposition = false;

    /// <summary>Repositions in the next LateUpdate.</summary>
    public bool repositionNow {
        set {
            if (value) {
                mReposition = true;
                enabled = true;
            }
        }
    }

    /// <summary>The children to lay out, sorted as the table's sorting says.</summary>
    public List<Transform> GetChildList() {
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i) {
            Transform t = myTrans.GetChild(i);
            if (!hideInactive || (t && NGUITools.GetActive(t.gameObject))) list.Add(t);
        }
        if (sorting != Sorting.None) {
            if (sorting == Sorting.Alphabetic) list.Sort(UIGrid.SortByName);
            else if (sorting == Sorting.Horizontal) list.Sort(UIGrid.SortHorizontal);
            else if (sorting == Sorting.Vertical) list.Sort(UIGrid.SortVertical);
            else if (onCustomSort != null) list.Sort(onCustomSort);
            else list.Sort(UIGrid.SortByName);
        }
        return list;
    }

    protected virtual void Start() {
        Reposition();
        enabled = false;
    }

    protected virtual void LateUpdate() {
        if (mReposition) Reposition();
        enabled = false;
    }

    /// <summary>Lays out the children, then calls onReposition.</summary>
    public virtual void Reposition() {
        mReposition = false;
        List<Transform> ch = GetChildList();
        if (ch.Count > 0) RepositionVariableSize(ch);
        if (onReposition != null) onReposition();
    }

    protected void RepositionVariableSize(List<Transform> children) {
        float xOffset = 0;
        float yOffset = 0;
        int cols = columns > 0 ? children.Count / columns + 1 : 1;
        int rows = columns > 0 ? columns : children.Count;
        Bounds[,] bounds = new Bounds[cols, rows];
        Bounds[] boundsRows = new Bounds[rows];
        Bounds[] boundsCols = new Bounds[cols];
        int x = 0;
        int y = 0;
        for (int i = 0, imax = children.Count; i < imax; ++i) {
            Transform t = children[i];
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, !hideInactive);
            Vector3 scale = t.localScale;
            b.min = Vector3.Scale(b.min, scale);
            b.max = Vector3.Scale(b.max, scale);
            bounds[y, x] = b;
            boundsRows[x].Encapsulate(b);
            boundsCols[y].Encapsulate(b);
            if (++x >= columns && columns > 0) {
                x = 0;
                ++y;
            }
        }
        x = 0;
        y = 0;
        Vector2 po = NGUIMath.GetPivotOffset(cellAlignment);
        for (int i = 0, imax = children.Count; i < imax; ++i) {
            Transform t = children[i];
            Bounds b = bounds[y, x];
            Bounds br = boundsRows[x];
            Bounds bc = boundsCols[y];
            Vector3 pos = t.localPosition;
            pos.x = xOffset + b.extents.x - b.center.x;
            pos.x -= Mathf.Lerp(0f, b.max.x - b.min.x - br.max.x + br.min.x, po.x) - padding.x;
            pos.y = -yOffset - b.extents.y - b.center.y;
            pos.y += Mathf.Lerp(b.max.y - b.min.y - bc.max.y + bc.min.y, 0f, po.y) - padding.y;
            xOffset += br.size.x + padding.x * 2f;
            t.localPosition = pos;
            if (++x >= columns && columns > 0) {
                x = 0;
                ++y;
                xOffset = 0f;
                yOffset += bc.size.y + padding.y * 2f;
            }
        }
        if (pivot != UIWidget.Pivot.TopLeft) {
            po = NGUIMath.GetPivotOffset(pivot);
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
            float fx = Mathf.Lerp(0f, b.size.x, po.x);
            float fy = Mathf.Lerp(-b.size.y, 0f, po.y);
            Transform myTrans = transform;
            for (int i = 0; i < myTrans.childCount; ++i) {
                Transform t = myTrans.GetChild(i);
                Vector3 pos = t.localPosition;
                pos.x -= fx;
                pos.y -= fy;
                t.localPosition = pos;
            }
        }
    }
}
