// Stand-in for UnityEngine: Resources and JsonUtility over JSON asset files.
//
// Asset format
// ------------
// Resources.Load(path) reads {Engine.ResourcesPath}/{path}.json. A file is one asset:
//     {"$type":"Namespace.TypeName", "name":"optional, defaults to the file name", ...fields}
// "$type" is a full type name looked up across all loaded assemblies (a bare name also tries "UnityEngine.").
// Fields follow Unity's serialization rules: public and [SerializeField] instance fields (base classes' private ones
// too), not [NonSerialized], not readonly; [FormerlySerializedAs] names are accepted. For the engine's own types
// (Vector3, Color, Rect, AnimationCurve, Keyframe, Transform, ...) public fields and settable properties are used.
// Values:
//   - numbers, strings, booleans; enums as names ("A" or "A, B" for flags) or numbers;
//   - Vector2/3/4, Quaternion, Color, ... as objects: {"x":1,"y":2,"z":0}, {"r":1,"g":0,"b":0,"a":1};
//     a LayerMask as a number (the mask bits) or {"value":256};
//   - [Serializable] classes/structs as nested objects (a "$type" inside picks a subclass);
//   - arrays and List<T> as JSON arrays;
//   - a field of a UnityEngine.Object type is null or one of
//       {"$ref":"other/path"}  another asset, loaded through Resources (cached: same path, same instance);
//       {"$ref":"#id"}         an object of the same file that carries "$id":"id";
//       {"$type":"X", ...}     an inline sub-asset (a ScriptableObject is made with CreateInstance; "$type" may be
//                              left out when the field's type is concrete).
//     A GameObject reference used where a Component type is expected gives that component of the GameObject.
// A GameObject (prefab) is
//     {"$type":"GameObject", "name":"Enemy", "layer":8, "tag":"Untagged", "active":true,
//      "components":[{"$type":"Transform","localPosition":{"x":0,"y":0,"z":0}}, {"$type":"Ns.Script", ...fields}],
//      "children":[{ ...GameObject... }]}
// ("$type" may be left out for children; a Transform/RectTransform entry sets the object's own transform.)
// Loaded prefabs are inactive templates outside the scene (never updated); Object.Instantiate makes live copies.
// ScriptableObjects get Awake/OnEnable once their file is read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
    public static class Resources {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance) {
            Object asset = LoadAsset(path, systemTypeInstance);
            return asset == null ? null : AssetReader.Adapt(asset, systemTypeInstance);
        }

        public static ResourceRequest LoadAsync(string path) {
            return new ResourceRequest { loaded = Load(path) };
        }

        public static AsyncOperation UnloadUnusedAssets() {
            return new AsyncOperation();
        }

        static string Normalize(string path) {
            path = path.Replace('\\', '/').Trim('/');
            return path.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? path.Substring(0, path.Length - 5) : path;
        }

        internal static Object LoadAsset(string path, Type expected) {
            path = Normalize(path);
            Object asset;
            if (cache.TryGetValue(path, out asset) && asset != null) return asset;
            string file = Path.Combine(Engine.ResourcesPath, path + ".json");
            if (!File.Exists(file)) return null;
            return AssetReader.ReadFile(file, path, expected);
        }

        internal static void Register(string path, Object asset) {
            cache[path] = asset;
        }

        internal static void ClearCache() {
            cache.Clear();
        }
    }

    public static class JsonUtility {
        /// <summary>Overwrites the fields named in the JSON on an existing object (also a MonoBehaviour or ScriptableObject).</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite) {
            AssetReader.ReadInto(json, objectToOverwrite);
        }
    }

    // Reads the asset format into new or existing objects (see the top of this file).
    internal sealed class AssetReader {
        static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
        static readonly HashSet<string> warned = new HashSet<string>();

        readonly string file;
        readonly Dictionary<string, Object> ids = new Dictionary<string, Object>();
        readonly List<KeyValuePair<string, Action<Object>>> pendingRefs = new List<KeyValuePair<string, Action<Object>>>();
        readonly List<ScriptableObject> created = new List<ScriptableObject>();

        AssetReader(string file) {
            this.file = file;
        }

        internal static Object ReadFile(string file, string path, Type expected) {
            AssetReader reader = new AssetReader(file);
            Object asset;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options)) {
                asset = reader.ReadAsset(doc.RootElement, expected, path);
            }
            reader.Finish();
            return asset;
        }

        internal static void ReadInto(string json, object target) {
            AssetReader reader = new AssetReader("JSON");
            using (JsonDocument doc = JsonDocument.Parse(json, options)) {
                reader.Fill(target, doc.RootElement);
            }
            reader.Finish();
        }

        void Finish() {
            foreach (KeyValuePair<string, Action<Object>> pending in pendingRefs) {
                Object target;
                if (ids.TryGetValue(pending.Key, out target)) pending.Value(target);
                else Debug.LogWarning(file + ": no object with \"$id\":\"" + pending.Key + "\"");
            }
            foreach (ScriptableObject so in created) Engine.AwakeScriptableObject(so);
        }

        internal static Object Adapt(Object obj, Type type) {
            if (obj == null || type.IsInstanceOfType(obj)) return obj;
            GameObject go = obj as GameObject;
            if (go != null && (typeof(Component).IsAssignableFrom(type) || type.IsInterface)) return go.GetComponent(type);
            Component c = obj as Component;
            if (c != null && type == typeof(GameObject)) return c.gameObject;
            return null;
        }

        #region Objects
        // Creates an asset (GameObject, ScriptableObject or other engine object) from a JSON object; path is set for files.
        Object ReadAsset(JsonElement e, Type expected, string path) {
            Type type = TypeOf(e, expected);
            if (type == null) return null;
            if (type == typeof(GameObject)) {
                List<KeyValuePair<object, JsonElement>> fills = new List<KeyValuePair<object, JsonElement>>();
                GameObject go = CreateGameObject(e, fills, path);
                foreach (KeyValuePair<object, JsonElement> fill in fills) Fill(fill.Key, fill.Value);
                return go;
            }
            Object asset;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) {
                ScriptableObject so = ScriptableObject.CreateUninitialized(type);
                created.Add(so);
                asset = so;
            } else if (typeof(Component).IsAssignableFrom(type)) {
                Debug.LogWarning(file + ": a " + type.Name + " must be a component of a GameObject");
                return null;
            } else {
                asset = (Object)SerializedFields.NewInstance(type);
            }
            if (path != null) {
                asset.name = Path.GetFileName(path);
                Resources.Register(path, asset);
            }
            RegisterId(e, asset);
            Fill(asset, e);
            return asset;
        }

        Type TypeOf(JsonElement e, Type expected) {
            JsonElement t;
            if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("$type", out t)) {
                Type type = TypeLookup.Find(t.GetString());
                if (type == null) Debug.LogError(file + ": unknown type " + t.GetString());
                return type;
            }
            if (expected != null && !expected.IsAbstract && !expected.IsInterface && expected != typeof(Object)) return expected;
            Debug.LogError(file + ": an object without \"$type\"");
            return null;
        }

        void RegisterId(JsonElement e, Object obj) {
            JsonElement id;
            if (e.TryGetProperty("$id", out id)) ids[id.GetString()] = obj;
        }

        // Builds a template GameObject tree; component fields are filled afterwards (so "#id" refs between them resolve).
        GameObject CreateGameObject(JsonElement e, List<KeyValuePair<object, JsonElement>> fills, string path) {
            JsonElement v;
            string name = e.TryGetProperty("name", out v) ? v.GetString() : path != null ? Path.GetFileName(path) : "GameObject";
            GameObject go = new GameObject(name, true);
            if (path != null) Resources.Register(path, go);
            RegisterId(e, go);
            if (e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
            if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
            if (e.TryGetProperty("active", out v)) go.SetActiveSilently(v.GetBoolean());
            if (e.TryGetProperty("components", out v)) {
                foreach (JsonElement ce in v.EnumerateArray()) {
                    Type type = TypeOf(ce, null);
                    if (type == null) continue;
                    if (!typeof(Component).IsAssignableFrom(type)) {
                        Debug.LogError(file + ": " + type.FullName + " is not a component");
                        continue;
                    }
                    Component c = Engine.AttachComponent(go, type);
                    RegisterId(ce, c);
                    fills.Add(new KeyValuePair<object, JsonElement>(c, ce));
                }
            }
            if (e.TryGetProperty("children", out v)) {
                foreach (JsonElement child in v.EnumerateArray()) {
                    GameObject childGo = CreateGameObject(child, fills, null);
                    childGo.transform.parentTransform = go.transform;
                    go.transform.children.Add(childGo.transform);
                }
            }
            return go;
        }
        #endregion

        #region Fields
        static readonly Dictionary<(Type, string), MemberInfo> members = new Dictionary<(Type, string), MemberInfo>();

        // The field (or, for the engine's own types, public field or settable property) a JSON key names.
        static MemberInfo FindMember(Type type, string name) {
            MemberInfo result;
            lock (members) {
                if (members.TryGetValue((type, name), out result)) return result;
            }
            foreach (FieldInfo f in SerializedFields.Of(type)) {
                if (f.Name == name) {
                    result = f;
                    break;
                }
                foreach (Serialization.FormerlySerializedAsAttribute former in f.GetCustomAttributes(typeof(Serialization.FormerlySerializedAsAttribute), false)) {
                    if (former.oldName == name) result = f;
                }
                if (result != null) break;
            }
            if (result == null) {
                FieldInfo f = type.GetField(name, BindingFlags.Instance | BindingFlags.Public);
                if (f != null && !f.IsInitOnly) result = f;
            }
            if (result == null) {
                PropertyInfo p = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0 && p.GetSetMethod() != null) result = p;
            }
            lock (members) {
                members[(type, name)] = result;
            }
            return result;
        }

        void Fill(object target, JsonElement e) {
            Type type = target.GetType();
            foreach (JsonProperty p in e.EnumerateObject()) {
                if (p.Name.StartsWith("$")) continue;
                MemberInfo member = FindMember(type, p.Name);
                if (member == null) {
                    if (target is GameObject) continue;
                    string key = type.FullName + "." + p.Name;
                    if (warned.Add(key)) Debug.LogWarning(file + ": " + type.FullName + " has no serialized field '" + p.Name + "'");
                    continue;
                }
                FieldInfo f = member as FieldInfo;
                PropertyInfo prop = member as PropertyInfo;
                Type memberType = f != null ? f.FieldType : prop.PropertyType;
                Action<object> set = value => {
                    if (f != null) f.SetValue(target, value);
                    else prop.SetValue(target, value);
                };
                try {
                    bool ready;
                    object value = ReadValue(p.Value, memberType, set, out ready);
                    if (ready) set(value);
                } catch (Exception ex) when (ex is FormatException || ex is InvalidOperationException || ex is OverflowException || ex is ArgumentException) {
                    Debug.LogError(file + ": cannot read " + type.Name + "." + p.Name + ": " + ex.Message);
                }
            }
        }

        // Reads a value of the given type. ready is false when an "#id" reference is resolved later through set.
        object ReadValue(JsonElement e, Type type, Action<object> set, out bool ready) {
            ready = true;
            if (e.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : e.GetBoolean();
            if (type.IsEnum) {
                if (e.ValueKind == JsonValueKind.String) return Enum.Parse(type, e.GetString(), true);
                return Enum.ToObject(type, e.GetInt64());
            }
            if (type == typeof(char)) return e.GetString()[0];
            if (type == typeof(LayerMask) && e.ValueKind == JsonValueKind.Number) return (LayerMask)e.GetInt32();
            if (type.IsPrimitive) {
                if (type == typeof(long)) return e.GetInt64();
                if (type == typeof(ulong)) return e.GetUInt64();
                if (type == typeof(float)) return e.GetSingle();
                if (type == typeof(double)) return e.GetDouble();
                return Convert.ChangeType(e.GetDecimal(), type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type)) return ReadReference(e, type, set, out ready);
            if (type.IsArray) {
                Type elementType = type.GetElementType();
                Array array = Array.CreateInstance(elementType, e.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray()) {
                    int index = i++;
                    bool itemReady;
                    object value = ReadValue(item, elementType, v => array.SetValue(v, index), out itemReady);
                    if (itemReady) array.SetValue(value, index);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
                Type elementType = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in e.EnumerateArray()) {
                    int index = list.Add(elementType.IsValueType ? Activator.CreateInstance(elementType) : null);
                    bool itemReady;
                    object value = ReadValue(item, elementType, v => list[index] = v, out itemReady);
                    if (itemReady) list[index] = value;
                }
                return list;
            }
            Type concrete = type;
            JsonElement typeName;
            if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("$type", out typeName)) {
                concrete = TypeLookup.Find(typeName.GetString());
                if (concrete == null || !type.IsAssignableFrom(concrete)) throw new ArgumentException("unknown or unfit type " + typeName.GetString());
            }
            object result = SerializedFields.NewInstance(concrete);
            SerializedFields.FillNulls(result);
            Fill(result, e);
            return result;
        }

        object ReadReference(JsonElement e, Type type, Action<object> set, out bool ready) {
            ready = true;
            JsonElement r;
            if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("$ref", out r)) {
                string reference = r.GetString();
                if (reference.StartsWith("#")) {
                    string id = reference.Substring(1);
                    Object target;
                    if (ids.TryGetValue(id, out target)) return Checked(target, type, reference);
                    ready = false;
                    pendingRefs.Add(new KeyValuePair<string, Action<Object>>(id, o => set(Checked(o, type, reference))));
                    return null;
                }
                Object asset = Resources.LoadAsset(reference, type);
                if (asset == null) {
                    Debug.LogWarning(file + ": missing asset '" + reference + "'");
                    return null;
                }
                return Checked(asset, type, reference);
            }
            if (e.ValueKind != JsonValueKind.Object) throw new FormatException("expected null, {\"$ref\":..} or an object");
            return Checked(ReadAsset(e, type, null), type, "inline object");
        }

        Object Checked(Object obj, Type type, string what) {
            Object adapted = Adapt(obj, type);
            if (adapted == null && obj != null) Debug.LogWarning(file + ": " + what + " is not a " + type.Name);
            return adapted;
        }
        #endregion
    }
}
