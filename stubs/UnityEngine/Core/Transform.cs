// Stand-in for UnityEngine: Transform (parent/child hierarchy and position/rotation/scale composition) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public enum Space {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        #region Hierarchy
        public Transform parent {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays) {
            if (newParent == parentTransform) return;
            for (Transform t = newParent; t != null; t = t.parentTransform) {
                if (t == this) {
                    Debug.LogError("Cannot make a transform a child of itself or of its children.");
                    return;
                }
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays) {
                position = worldPos;
                rotation = worldRot;
                Vector3 parentScale = newParent != null ? newParent.lossyScale : Vector3.one;
                localScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
            }
            Engine.ActiveChanged(gameObject, wasActive);
        }

        static float Div(float a, float b) {
            return b == 0f ? a : a / b;
        }

        public Transform root {
            get {
                Transform t = this;
                while (t.parentTransform != null) t = t.parentTransform;
                return t;
            }
        }

        public int childCount {
            get { return children.Count; }
        }

        public Transform GetChild(int index) {
            return children[index];
        }

        public Transform Find(string name) {
            Transform current = this;
            foreach (string part in name.Split('/')) {
                Transform next = null;
                foreach (Transform child in current.children) {
                    if (child.name == part) {
                        next = child;
                        break;
                    }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public int GetSiblingIndex() {
            return parentTransform != null ? parentTransform.children.IndexOf(this) : 0;
        }

        public void SetSiblingIndex(int index) {
            if (parentTransform == null) return;
            List<Transform> siblings = parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }

        public void SetAsFirstSibling() {
            SetSiblingIndex(0);
        }

        public IEnumerator GetEnumerator() {
            return children.ToArray().GetEnumerator();
        }
        #endregion

        #region Local values
        public Vector3 localPosition {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 localEulerAngles {
            get { return localRot.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }
        #endregion

        #region World values
        public Vector3 position {
            get { return parentTransform != null ? parentTransform.TransformPoint(localPos) : localPos; }
            set { localPosition = parentTransform != null ? parentTransform.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation {
            get { return parentTransform != null ? parentTransform.rotation * localRot : localRot; }
            set { localRotation = parentTransform != null ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
        }

        public Vector3 eulerAngles {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale {
            get { return parentTransform != null ? Vector3.Scale(parentTransform.lossyScale, localScl) : localScl; }
        }

        public Vector3 forward {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right {
            get { return rotation * Vector3.right; }
        }

        public Matrix4x4 localToWorldMatrix {
            get {
                Matrix4x4 local = Matrix4x4.TRS(localPos, localRot, localScl);
                return parentTransform != null ? parentTransform.localToWorldMatrix * local : local;
            }
        }

        public Matrix4x4 worldToLocalMatrix {
            get { return localToWorldMatrix.inverse; }
        }
        #endregion

        #region Conversions
        public Vector3 TransformPoint(Vector3 position) {
            Vector3 p = localPos + localRot * Vector3.Scale(localScl, position);
            return parentTransform != null ? parentTransform.TransformPoint(p) : p;
        }

        public Vector3 TransformPoint(float x, float y, float z) {
            return TransformPoint(new Vector3(x, y, z));
        }

        public Vector3 InverseTransformPoint(Vector3 position) {
            Vector3 p = parentTransform != null ? parentTransform.InverseTransformPoint(position) : position;
            return Unscale(Quaternion.Inverse(localRot) * (p - localPos));
        }

        public Vector3 TransformDirection(Vector3 direction) {
            return rotation * direction;
        }

        public Vector3 TransformVector(Vector3 vector) {
            Vector3 v = localRot * Vector3.Scale(localScl, vector);
            return parentTransform != null ? parentTransform.TransformVector(v) : v;
        }

        public Vector3 InverseTransformVector(Vector3 vector) {
            Vector3 v = parentTransform != null ? parentTransform.InverseTransformVector(vector) : vector;
            return Unscale(Quaternion.Inverse(localRot) * v);
        }

        Vector3 Unscale(Vector3 v) {
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }
        #endregion

        #region Movement
        public void Translate(Vector3 translation) {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo) {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction, worldUp);
        }
        #endregion

        // Copies the transform values and children of another transform (used when a RectTransform replaces a Transform).
        internal void TakeOver(Transform other) {
            localPos = other.localPos;
            localRot = other.localRot;
            localScl = other.localScl;
            parentTransform = other.parentTransform;
            if (parentTransform != null) {
                int index = parentTransform.children.IndexOf(other);
                parentTransform.children[index] = this;
            }
            foreach (Transform child in other.children) {
                child.parentTransform = this;
                children.Add(child);
            }
            other.children.Clear();
            other.parentTransform = null;
        }
    }

    public sealed class RectTransform : Transform {
        public enum Axis {
            Horizontal = 0,
            Vertical = 1
        }

        Vector2 anchoredPos;

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition {
            get { return anchoredPos; }
            set {
                anchoredPos = value;
                localPosition = new Vector3(value.x, value.y, localPosition.z);
            }
        }

        // Size of the parent rectangle, or zero if the parent is not a RectTransform.
        Vector2 ParentSize {
            get {
                RectTransform p = parent as RectTransform;
                return p != null ? p.rect.size : Vector2.zero;
            }
        }

        public Rect rect {
            get {
                Vector2 parentSize = ParentSize;
                Vector2 size = new Vector2(sizeDelta.x + (anchorMax.x - anchorMin.x) * parentSize.x,
                    sizeDelta.y + (anchorMax.y - anchorMin.y) * parentSize.y);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size) {
            Vector2 parentSize = ParentSize;
            Vector2 delta = sizeDelta;
            int i = (int)axis;
            delta[i] = size - (anchorMax[i] - anchorMin[i]) * parentSize[i];
            sizeDelta = delta;
        }
    }
}
