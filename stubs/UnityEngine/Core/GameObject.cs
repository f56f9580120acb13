// Stand-in for UnityEngine: GameObject (components, active state, layer, tag, messages) and SendMessageOptions.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum SendMessageOptions {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool isTemplate;   // a loaded prefab: outside the scene, never updated
        bool active = true;
        string objectTag = "Untagged";

        public GameObject() : this("New Game Object") {
        }

        public GameObject(string name) : this(name, false) {
        }

        public GameObject(string name, params Type[] components) : this(name, false) {
            foreach (Type type in components) AddComponent(type);
        }

        internal GameObject(string name, bool template) {
            this.name = name;
            isTemplate = template;
            transformComponent = (Transform)Engine.CreateComponent(this, typeof(Transform));
            components.Add(transformComponent);
            if (!template) Engine.RegisterGameObject(this);
        }

        public Transform transform {
            get { return transformComponent; }
        }

        public GameObject gameObject {
            get { return this; }
        }

        public int layer { get; set; }

        public string tag {
            get { return objectTag; }
            set { objectTag = value; }
        }

        public bool CompareTag(string tag) {
            return objectTag == tag;
        }

        public bool activeSelf {
            get { return active; }
        }

        public bool activeInHierarchy {
            get {
                if (destroyed || isTemplate || !active) return false;
                Transform parent = transformComponent.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        // Sets the flag without lifecycle messages (for objects still being built).
        internal void SetActiveSilently(bool value) {
            active = value;
        }

        public void SetActive(bool value) {
            if (active == value || destroyed) return;
            bool before = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, before);
        }

        #region Components
        public Component AddComponent(Type componentType) {
            return Engine.AddComponent(this, componentType);
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type) {
            foreach (Component c in components) {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponent<T>() {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component[] GetComponents(Type type) {
            List<Component> result = new List<Component>();
            CollectComponents(type, result);
            return result.ToArray();
        }

        public T[] GetComponents<T>() {
            return Cast<T>(GetComponents(typeof(T)));
        }

        public void GetComponents<T>(List<T> results) {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false) {
            if (includeInactive || activeInHierarchy) {
                Component c = GetComponent(type);
                if (c != null) return c;
            }
            foreach (Transform child in transformComponent.children) {
                Component c = child.gameObject.GetComponentInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) {
            List<Component> result = new List<Component>();
            CollectInChildren(type, includeInactive, result);
            return result.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public Component GetComponentInParent(Type type) {
            for (Transform t = transformComponent; t != null; t = t.parent) {
                if (!t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInParent<T>() {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        void CollectComponents(Type type, List<Component> result) {
            foreach (Component c in components) {
                if (!c.destroyed && type.IsInstanceOfType(c)) result.Add(c);
            }
        }

        void CollectInChildren(Type type, bool includeInactive, List<Component> result) {
            if (includeInactive || activeInHierarchy) CollectComponents(type, result);
            foreach (Transform child in transformComponent.children) child.gameObject.CollectInChildren(type, includeInactive, result);
        }

        static T[] Cast<T>(Component[] components) {
            T[] result = new T[components.Length];
            for (int i = 0; i < components.Length; i++) result[i] = (T)(object)components[i];
            return result;
        }
        #endregion

        #region Messages
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver) {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options) {
            SendMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver) {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) {
            BroadcastMessage(methodName, null, options);
        }

        bool Broadcast(string methodName, object parameter) {
            bool received = Messages.Send(this, methodName, parameter);
            foreach (Transform child in transformComponent.children.ToArray()) {
                received |= child.gameObject.Broadcast(methodName, parameter);
            }
            return received;
        }
        #endregion
    }
}
