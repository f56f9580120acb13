// Stand-in for UnityEngine: Unity's serialization rules (which fields are serialized), type lookup by name, and cloning for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    internal static class TypeLookup {
        static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();

        // By full name across all loaded assemblies; a bare name is first tried in the UnityEngine namespace.
        internal static Type Find(string name) {
            Type result;
            lock (cache) {
                if (cache.TryGetValue(name, out result)) return result;
            }
            result = name.IndexOf('.') < 0 ? Search("UnityEngine." + name) ?? Search(name) : Search(name);
            lock (cache) {
                cache[name] = result;
            }
            return result;
        }

        static Type Search(string fullName) {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                Type t = assembly.GetType(fullName, false);
                if (t != null) return t;
            }
            return null;
        }
    }

    internal static class SerializedFields {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        // A type of the engine itself (namespace UnityEngine or below), whose state is not bound by the script rules.
        internal static bool IsEngineType(Type type) {
            string ns = type.Namespace;
            return ns != null && (ns == "UnityEngine" || ns.StartsWith("UnityEngine.", StringComparison.Ordinal));
        }

        // Unity's rule: public or [SerializeField] instance fields, base classes' private ones too, not [NonSerialized], not readonly.
        internal static FieldInfo[] Of(Type type) {
            FieldInfo[] result;
            lock (cache) {
                if (cache.TryGetValue(type, out result)) return result;
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            Stack<Type> chain = new Stack<Type>();
            for (Type t = type; t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType) chain.Push(t);
            foreach (Type t in chain) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    fields.Add(f);
                }
            }
            result = fields.ToArray();
            lock (cache) {
                cache[type] = result;
            }
            return result;
        }

        internal static bool IsSerializable(Type type) {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return type.GetArrayRank() == 1 && !type.GetElementType().IsArray && IsSerializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(type.GetGenericArguments()[0]);
            if (type.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(type)) return false;
            if (IsEngineType(type)) return true;
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !type.IsInterface && type.Assembly != typeof(object).Assembly) return true;
            return false;
        }

        // As after Unity's serializer created an object: serialized strings, arrays, lists and [Serializable] classes are never null.
        internal static void FillNulls(object target, int depth = 0) {
            if (target == null || depth > 7) return;
            foreach (FieldInfo f in Of(target.GetType())) {
                Type type = f.FieldType;
                object value = f.GetValue(target);
                if (value == null) {
                    if (type == typeof(string)) value = "";
                    else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
                    else if (typeof(Object).IsAssignableFrom(type) || IsEngineType(type)) continue;
                    else value = NewInstance(type);
                    f.SetValue(target, value);
                }
                if (!type.IsValueType && !type.IsArray && type != typeof(string) && !typeof(Object).IsAssignableFrom(type)
                    && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) && !IsEngineType(type)) {
                    FillNulls(value, depth + 1);
                }
            }
        }

        internal static object NewInstance(Type type) {
            if (type.IsValueType) return Activator.CreateInstance(type);
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }
    }

    // Instantiate: copies a GameObject hierarchy (or a ScriptableObject) the way Unity does through serialization.
    internal static class Cloner {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation) {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            ScriptableObject so = original as ScriptableObject;
            if (so != null) {
                ScriptableObject copy = ScriptableObject.CreateUninitialized(so.GetType());
                Dictionary<Object, Object> soMap = new Dictionary<Object, Object> { { so, copy } };
                CopyFields(so, copy, soMap);
                copy.name = so.name + "(Clone)";
                Engine.AwakeScriptableObject(copy);
                return copy;
            }
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null) {
                Object plain = (Object)SerializedFields.NewInstance(original.GetType());
                CopyFields(original, plain, new Dictionary<Object, Object>());
                plain.name = original.name + "(Clone)";
                return plain;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            GameObject clone = CloneTree(sourceGo, map);
            clone.name = sourceGo.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map) {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }

            Transform t = clone.transform;
            if (parent != null) {
                if (position.HasValue) {
                    t.SetParent(parent, true);
                } else {
                    t.SetParent(parent, worldPositionStays);
                }
            }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            Engine.ActivateNew(clone);
            return original is GameObject ? clone : map[original];
        }

        // Creates the GameObjects and components (empty) of the copy, registering them in the scene without lifecycle.
        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
            GameObject copy = new GameObject(source.name, true);
            copy.isTemplate = false;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.SetActiveSilently(source.activeSelf);
            map[source] = copy;
            foreach (Component c in source.components) {
                if (c.destroyed) continue;
                map[c] = Engine.AttachComponent(copy, c.GetType());
            }
            Engine.RegisterGameObject(copy);
            foreach (Transform child in source.transform.children) {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        // Fields to copy: Unity's serialized fields for scripts; all state (except engine links) for the engine's own types.
        internal static IEnumerable<FieldInfo> CopiedFields(Type type) {
            foreach (FieldInfo f in SerializedFields.Of(type)) yield return f;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType) {
                if (!SerializedFields.IsEngineType(t)) continue;
                if (t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (t == typeof(Transform) && (f.Name == "parentTransform" || f.Name == "children")) continue;
                    if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    yield return f;
                }
            }
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map) {
            foreach (FieldInfo f in CopiedFields(source.GetType())) {
                f.SetValue(target, CopyValue(f.GetValue(source), map));
            }
        }

        // Deep copy of serialized values; references to objects inside the copied hierarchy point at their copies.
        static object CopyValue(object value, Dictionary<Object, Object> map) {
            if (value == null) return null;
            Object obj = value as Object;
            if (obj != null) {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string) return value;
            Array array = value as Array;
            if (array != null) {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (!SerializedFields.IsSerializable(type) || (type.IsValueType && SerializedFields.IsEngineType(type))) return value;
            object result = SerializedFields.NewInstance(type);
            if (SerializedFields.IsEngineType(type)) {
                // The engine's own value classes (AnimationCurve, Gradient, ...): all their state.
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        f.SetValue(result, CopyValue(f.GetValue(value), map));
                    }
                }
                return result;
            }
            foreach (FieldInfo f in SerializedFields.Of(type)) f.SetValue(result, CopyValue(f.GetValue(value), map));
            return result;
        }

        sealed class ReferenceComparer : IEqualityComparer<Object> {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
        }
    }
}
