// Stand-in for UnityEngine: delivery of messages (Awake, Update, SendMessage, ...) to script methods by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    internal static class Messages {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        // The most derived instance method of that name with parameterCount parameters (any visibility, base classes too).
        internal static MethodInfo Find(Type type, string name, int parameterCount) {
            var key = (type, name, parameterCount);
            MethodInfo result;
            lock (cache) {
                if (cache.TryGetValue(key, out result)) return result;
            }
            for (Type t = type; t != null && result == null; t = t.BaseType) {
                foreach (MethodInfo m in t.GetMethods(Flags)) {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition) {
                        result = m;
                        break;
                    }
                }
            }
            lock (cache) {
                cache[key] = result;
            }
            return result;
        }

        // Calls a parameterless message; exceptions are logged like Unity does. Returns what the method returned.
        internal static object Call(Object target, string name) {
            MethodInfo method = Find(target.GetType(), name, 0);
            return method == null ? null : Invoke(method, target, null);
        }

        internal static object Invoke(MethodInfo method, object target, object[] args) {
            try {
                return method.Invoke(target, args);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // SendMessage to every script on an active GameObject (disabled scripts too). Returns whether one received it.
        internal static bool Send(GameObject go, string name, object value) {
            if (!go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray()) {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo method = Find(c.GetType(), name, 1);
                if (method != null && (value == null ? !method.GetParameters()[0].ParameterType.IsValueType
                        : method.GetParameters()[0].ParameterType.IsInstanceOfType(value))) {
                    Invoke(method, c, new[] { value });
                    received = true;
                    continue;
                }
                method = Find(c.GetType(), name, 0);
                if (method != null) {
                    Invoke(method, c, null);
                    received = true;
                }
            }
            return received;
        }
    }
}
