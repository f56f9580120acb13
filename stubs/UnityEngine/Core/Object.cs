// Stand-in for UnityEngine: Object (identity, destruction, instantiation, find) and HideFlags.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    [Flags]
    public enum HideFlags {
        None = 0,
        HideInHierarchy = 1,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object {
        static int nextInstanceId;

        readonly int instanceId = ++nextInstanceId;
        internal bool destroyed;
        string objectName = "";

        public string name {
            get {
                Component c = this as Component;
                return c != null && c.owner != null ? c.owner.name : objectName;
            }
            set {
                Component c = this as Component;
                if (c != null && c.owner != null) c.owner.name = value;
                else objectName = value ?? "";
            }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() {
            return instanceId;
        }

        public override string ToString() {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other) {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() {
            return instanceId;
        }

        static bool IsNull(Object o) {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b) {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        public static implicit operator bool(Object o) {
            return !IsNull(o);
        }

        // Destroy takes effect at the end of the current frame (or of the next Engine.Step), after t seconds of game time.
        public static void Destroy(Object obj, float t = 0f) {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) {
            if (IsNull(obj)) return;
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target) {
            // Scenes are never unloaded here: every object survives.
        }

        public static Object Instantiate(Object original) {
            return Cloner.Instantiate(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            return Cloner.Instantiate(original, null, false, position, rotation);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) {
            return Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        }

        public static T Instantiate<T>(T original) where T : Object {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static Object[] FindObjectsOfType(Type type) {
            return new List<Object>(Engine.FindObjects(type)).ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            List<T> result = new List<T>();
            foreach (Object o in Engine.FindObjects(typeof(T))) result.Add((T)o);
            return result.ToArray();
        }
    }
}
