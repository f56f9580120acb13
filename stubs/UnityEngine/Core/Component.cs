// Stand-in for UnityEngine: Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Component : Object {
        internal GameObject owner;

        public Component() {
            owner = Engine.constructingOwner;
        }

        public GameObject gameObject {
            get { return owner; }
        }

        public Transform transform {
            get { return owner.transformComponent; }
        }

        public bool CompareTag(string tag) {
            return owner.CompareTag(tag);
        }

        public T GetComponent<T>() {
            return owner.GetComponent<T>();
        }

        public T[] GetComponents<T>() {
            return owner.GetComponents<T>();
        }

        public void GetComponents<T>(List<T> results) {
            owner.GetComponents(results);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) {
            return owner.GetComponentsInChildren(type, includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) {
            owner.GetComponentsInChildren(includeInactive, results);
        }

        public T GetComponentInParent<T>() {
            return owner.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            owner.SendMessage(methodName, value, options);
        }

        public void SendMessage(string methodName, SendMessageOptions options) {
            owner.SendMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) {
            owner.BroadcastMessage(methodName, null, options);
        }
    }

    public class Behaviour : Component {
        bool isEnabled = true;

        public bool enabled {
            get { return isEnabled; }
            set {
                if (isEnabled == value) return;
                isEnabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled {
            get { return isEnabled && owner != null && owner.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken;
        internal bool started;
        internal bool onEnableSent;

        public Coroutine StartCoroutine(IEnumerator routine) {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner == null || !owner.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) {
            Coroutines.Stop(this, routine);
        }

        public void StopAllCoroutines() {
            Coroutines.StopAll(this);
        }
    }

    public class ScriptableObject : Object {
        public static ScriptableObject CreateInstance(Type type) {
            ScriptableObject instance = CreateUninitialized(type);
            Engine.AwakeScriptableObject(instance);
            return instance;
        }

        public static T CreateInstance<T>() where T : ScriptableObject {
            return (T)CreateInstance(typeof(T));
        }

        // Creates the instance without Awake/OnEnable, for loaders that fill the fields first.
        internal static ScriptableObject CreateUninitialized(Type type) {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            SerializedFields.FillNulls(instance);
            instance.name = "";
            Engine.RegisterScriptableObject(instance);
            return instance;
        }
    }
}
