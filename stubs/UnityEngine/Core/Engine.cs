// Stand-in for UnityEngine: the frame loop that the Unity player runs (scene objects, lifecycle messages, destruction).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
    /// <summary>
    /// Drives the stand-in engine: the host and the tests call <see cref="Step"/> once per frame.
    /// Order within a frame: time, Start of new behaviours, FixedUpdate (fixed steps), trigger messages, Update,
    /// coroutines (null, WaitForSeconds, AsyncOperation, Coroutine), LateUpdate, WaitForEndOfFrame coroutines,
    /// then pending Destroy calls.
    /// </summary>
    public static class Engine {
        static string resourcesPath;
        static string dataPath;

        internal static GameObject constructingOwner;
        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static float fixedTimeAccumulator;

        /// <summary>Folder of the JSON assets read by Resources.Load. Default: env CARAVAN_RESOURCES, else "src/Resources" found upwards from the current directory.</summary>
        public static string ResourcesPath {
            get {
                if (resourcesPath == null) {
                    string env = Environment.GetEnvironmentVariable("CARAVAN_RESOURCES");
                    if (!string.IsNullOrEmpty(env)) {
                        resourcesPath = Path.GetFullPath(env);
                    } else {
                        for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent) {
                            string candidate = Path.Combine(dir.FullName, "src", "Resources");
                            if (Directory.Exists(candidate)) {
                                resourcesPath = candidate;
                                break;
                            }
                        }
                        if (resourcesPath == null) resourcesPath = Path.GetFullPath(Path.Combine("src", "Resources"));
                    }
                }
                return resourcesPath;
            }
            set {
                resourcesPath = value;
                Resources.ClearCache();
            }
        }

        /// <summary>Application.persistentDataPath. Default: env CARAVAN_DATA, else ./data under the current directory (created on demand).</summary>
        public static string DataPath {
            get {
                if (dataPath == null) {
                    string env = Environment.GetEnvironmentVariable("CARAVAN_DATA");
                    dataPath = Path.GetFullPath(!string.IsNullOrEmpty(env) ? env : "data");
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set {
                dataPath = value;
                PlayerPrefs.Unload();
            }
        }

        /// <summary>Runs one frame of deltaTime unscaled seconds.</summary>
        public static void Step(float deltaTime = 1f / 60f) {
            Time.BeginFrame(deltaTime);
            CallStart();

            fixedTimeAccumulator += Time.deltaTime;
            if (fixedTimeAccumulator >= Time.fixedDeltaTime) {
                float frameDelta = Time.deltaTime;
                while (fixedTimeAccumulator >= Time.fixedDeltaTime) {
                    fixedTimeAccumulator -= Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    Time.fixedTime += Time.fixedDeltaTime;
                    CallAll("FixedUpdate");
                }
                Time.deltaTime = frameDelta;
            }
            Physics2D.UpdateTriggers();

            CallAll("Update");
            Coroutines.ResumeAfterUpdate();
            CallAll("LateUpdate");
            Coroutines.ResumeEndOfFrame();
            ProcessDestroys();
        }

        /// <summary>Steps frames of deltaTime until that many unscaled seconds have passed.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f) {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / deltaTime - 1e-4));
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        /// <summary>Destroys every object and clears all engine state (scene, coroutines, loaded resources, PlayerPrefs in memory, input, time).</summary>
        public static void Reset() {
            // An OnDisable may create objects while the scene goes (GoKit's manager, for a tween it rewinds): they go too.
            while (sceneObjects.Exists(go => !go.destroyed && go.transform.parent == null)) {
                foreach (GameObject go in sceneObjects.ToArray()) {
                    if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
                }
            }
            foreach (ScriptableObject so in scriptableObjects.ToArray()) DestroyNow(so);
            sceneObjects.Clear();
            behaviours.Clear();
            scriptableObjects.Clear();
            pendingDestroys.Clear();
            fixedTimeAccumulator = 0f;
            Coroutines.Clear();
            Resources.ClearCache();
            PlayerPrefs.Unload();
            Input.Reset();
            Physics2D.Reset();
            Time.Reset();
            Application.Reset();
        }

        #region Registry
        internal static void RegisterGameObject(GameObject go) {
            sceneObjects.Add(go);
        }

        internal static void RegisterScriptableObject(ScriptableObject so) {
            scriptableObjects.Add(so);
        }

        internal static IEnumerable<GameObject> SceneObjects() {
            foreach (GameObject go in sceneObjects.ToArray()) {
                if (!go.destroyed) yield return go;
            }
        }

        // Live objects of a type: components on active scene objects, or loaded/created ScriptableObjects.
        internal static IEnumerable<Object> FindObjects(Type type) {
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object)) {
                foreach (ScriptableObject so in scriptableObjects.ToArray()) {
                    if (!so.destroyed && type.IsInstanceOfType(so)) yield return so;
                }
            }
            foreach (GameObject go in SceneObjects()) {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray()) {
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }
        #endregion

        #region Components and activation
        // Creates a component on a GameObject without any lifecycle message.
        internal static Component CreateComponent(GameObject go, Type type) {
            GameObject previous = constructingOwner;
            constructingOwner = go;
            try {
                Component c = (Component)Activator.CreateInstance(type, true);
                c.owner = go;
                SerializedFields.FillNulls(c);
                return c;
            } finally {
                constructingOwner = previous;
            }
        }

        // Adds a component to the list of a GameObject (replacing the Transform for a RectTransform); no lifecycle message.
        internal static Component AttachComponent(GameObject go, Type type) {
            if (type == typeof(RectTransform) || type == typeof(Transform)) {
                if (go.transformComponent.GetType() == type) return go.transformComponent;
                RectTransform rect = (RectTransform)CreateComponent(go, typeof(RectTransform));
                rect.TakeOver(go.transformComponent);
                go.transformComponent.destroyed = true;
                go.components[go.components.IndexOf(go.transformComponent)] = rect;
                go.transformComponent = rect;
                return rect;
            }
            Component c = CreateComponent(go, type);
            go.components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !go.isTemplate) behaviours.Add(mb);
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type) {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            foreach (object attribute in type.GetCustomAttributes(typeof(RequireComponent), true)) {
                Type required = ((RequireComponent)attribute).m_Type0;
                if (required != null && go.GetComponent(required) == null) AddComponent(go, required);
            }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null) {
                Debug.LogError("Can't add component '" + type.Name + "' to " + go.name + " because it already has one.");
                return null;
            }
            Component c = AttachComponent(go, type);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && go.activeInHierarchy) Activate(mb);
            return c;
        }

        // Awake (once) and OnEnable (when enabled) for a behaviour on an active GameObject.
        static void Activate(MonoBehaviour mb) {
            if (!mb.awoken) {
                mb.awoken = true;
                Messages.Call(mb, "Awake");
            }
            if (!mb.destroyed && mb.enabled && !mb.onEnableSent && mb.owner.activeInHierarchy) {
                mb.onEnableSent = true;
                Messages.Call(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb) {
            if (!mb.onEnableSent) return;
            mb.onEnableSent = false;
            Messages.Call(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour behaviour) {
            MonoBehaviour mb = behaviour as MonoBehaviour;
            if (mb == null || mb.owner == null || mb.owner.isTemplate || !mb.owner.activeInHierarchy) return;
            if (mb.enabled) Activate(mb);
            else Deactivate(mb);
        }

        // Called after the active flag or the parent of a GameObject changed; wasActive is activeInHierarchy before.
        internal static void ActiveChanged(GameObject go, bool wasActive) {
            if (go.isTemplate || go.activeInHierarchy == wasActive) return;
            if (wasActive) DeactivateTree(go);
            else ActivateTree(go);
        }

        static void ActivateTree(GameObject go) {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && go.activeInHierarchy) Activate(mb);
            }
            foreach (Transform child in go.transformComponent.children.ToArray()) ActivateTree(child.gameObject);
        }

        static void DeactivateTree(GameObject go, bool root = true) {
            if (!root && !go.activeSelf) return;
            foreach (Component c in go.components.ToArray()) {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed) {
                    Deactivate(mb);
                    Coroutines.StopAll(mb);
                }
            }
            foreach (Transform child in go.transformComponent.children.ToArray()) DeactivateTree(child.gameObject, false);
        }

        internal static void AwakeScriptableObject(ScriptableObject so) {
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
        }

        // Runs Awake/OnEnable over a new (cloned or loaded-then-instantiated) hierarchy.
        internal static void ActivateNew(GameObject root) {
            if (root.activeInHierarchy) ActivateTree(root);
        }
        #endregion

        #region Frame
        static void CallStart() {
            bool any = true;
            while (any) {
                any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray()) {
                    if (mb.destroyed || mb.started || !mb.awoken || !mb.enabled || !mb.owner.activeInHierarchy || DestroyDue(mb)) continue;
                    mb.started = true;
                    any = true;
                    object result = Messages.Call(mb, "Start");
                    System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
                    if (routine != null && !mb.destroyed && mb.owner.activeInHierarchy) Coroutines.Start(mb, routine);
                }
            }
        }

        // An object destroyed in the frame it was made in (the host runs commands between frames) never starts.
        static bool DestroyDue(MonoBehaviour mb) {
            foreach (KeyValuePair<Object, float> entry in pendingDestroys) {
                if (entry.Value > Time.time) continue;
                if (ReferenceEquals(entry.Key, mb)) return true;
                for (Transform t = mb.owner.transformComponent; t != null; t = t.parentTransform) {
                    if (ReferenceEquals(entry.Key, t.gameObject)) return true;
                }
            }
            return false;
        }

        static void CallAll(string message) {
            foreach (MonoBehaviour mb in behaviours.ToArray()) {
                if (mb.destroyed || !mb.started || !mb.enabled || !mb.owner.activeInHierarchy) continue;
                Messages.Call(mb, message);
            }
        }

        internal static void SendToAll(string message) {
            foreach (MonoBehaviour mb in behaviours.ToArray()) {
                if (!mb.destroyed && mb.awoken && mb.owner.activeInHierarchy) Messages.Call(mb, message);
            }
        }
        #endregion

        #region Destruction
        internal static void ScheduleDestroy(Object obj, float t) {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void ProcessDestroys() {
            List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
            for (int i = pendingDestroys.Count - 1; i >= 0; i--) {
                if (pendingDestroys[i].Value <= Time.time) {
                    due.Insert(0, pendingDestroys[i]);
                    pendingDestroys.RemoveAt(i);
                }
            }
            foreach (KeyValuePair<Object, float> entry in due) {
                if (!entry.Key.destroyed) DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj) {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null) {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null) {
                if (c is Transform) {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                DestroyComponent(c);
                return;
            }
            ScriptableObject so = obj as ScriptableObject;
            if (so != null) {
                Messages.Call(so, "OnDisable");
                Messages.Call(so, "OnDestroy");
                scriptableObjects.Remove(so);
            }
            obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go) {
            if (go.activeInHierarchy) DeactivateTree(go);
            DestroyTree(go);
            Transform parent = go.transformComponent.parentTransform;
            if (parent != null) parent.children.Remove(go.transformComponent);
            go.transformComponent.parentTransform = null;
        }

        static void DestroyTree(GameObject go) {
            foreach (Transform child in go.transformComponent.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray()) {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.awoken && !mb.destroyed) Messages.Call(mb, "OnDestroy");
                if (mb != null) Coroutines.StopAll(mb);
                c.destroyed = true;
            }
            go.destroyed = true;
            sceneObjects.Remove(go);
            foreach (Component c in go.components) {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) behaviours.Remove(mb);
            }
        }

        static void DestroyComponent(Component c) {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) {
                if (c.owner.activeInHierarchy) Deactivate(mb);
                if (mb.awoken) Messages.Call(mb, "OnDestroy");
                Coroutines.StopAll(mb);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            c.owner.components.Remove(c);
        }
        #endregion
    }
}
