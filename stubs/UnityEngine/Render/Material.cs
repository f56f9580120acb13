// Stand-in for UnityEngine: Material and Shader; a material keeps its property values by name.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Shader : Object {
        static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<int, object> globals = new Dictionary<int, object>();
        static readonly HashSet<string> globalKeywords = new HashSet<string>();

        int lod = 0;

        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        public int maximumLOD { get { return lod == 0 ? int.MaxValue : lod; } set { lod = value; } }
        public bool isSupported { get { return true; } }
        public int renderQueue { get; internal set; } = 2000;

        /// <summary>There are no shader assets: every name gives one shader object of that name.</summary>
        public static Shader Find(string name) {
            if (name == null) return null;
            Shader shader;
            if (!shaders.TryGetValue(name, out shader) || shader == null) {
                shader = new Shader { name = name };
                shaders[name] = shader;
            }
            return shader;
        }

        public static int PropertyToID(string name) {
            int id;
            if (!propertyIds.TryGetValue(name, out id)) {
                id = propertyIds.Count + 1;
                propertyIds[name] = id;
            }
            return id;
        }

        public static void SetGlobalFloat(string name, float value) { globals[PropertyToID(name)] = value; }
        public static void SetGlobalFloat(int nameID, float value) { globals[nameID] = value; }
        public static void SetGlobalInt(string name, int value) { globals[PropertyToID(name)] = (float)value; }
        public static void SetGlobalColor(string name, Color value) { globals[PropertyToID(name)] = value; }
        public static void SetGlobalColor(int nameID, Color value) { globals[nameID] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { globals[PropertyToID(name)] = value; }
        public static void SetGlobalVector(int nameID, Vector4 value) { globals[nameID] = value; }
        public static void SetGlobalMatrix(string name, Matrix4x4 value) { globals[PropertyToID(name)] = value; }
        public static void SetGlobalTexture(string name, Texture value) { globals[PropertyToID(name)] = value; }
        public static void SetGlobalTexture(int nameID, Texture value) { globals[nameID] = value; }
        public static float GetGlobalFloat(string name) { object v; return globals.TryGetValue(PropertyToID(name), out v) && v is float f ? f : 0f; }
        public static Color GetGlobalColor(string name) { object v; return globals.TryGetValue(PropertyToID(name), out v) && v is Color c ? c : new Color(0f, 0f, 0f, 0f); }
        public static Vector4 GetGlobalVector(string name) { object v; return globals.TryGetValue(PropertyToID(name), out v) && v is Vector4 c ? c : Vector4.zero; }
        public static void EnableKeyword(string keyword) { globalKeywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { globalKeywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { return globalKeywords.Contains(keyword); }
    }

    public class Material : Object {
        [SerializeField] Shader m_Shader;
        [SerializeField] int m_CustomRenderQueue = -1;
        [SerializeField] List<string> m_ShaderKeywords = new List<string>();
        Dictionary<int, object> properties = new Dictionary<int, object>();

        public Material(Shader shader) {
            m_Shader = shader;
            name = "";
        }

        // A material asset read from JSON (Resources) starts with its field initializers.
        Material() {
            name = "";
        }

        public Material(Material source) {
            m_Shader = source.m_Shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Material(string contents) {
            m_Shader = Shader.Find(contents);
            name = "";
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        public int renderQueue {
            get { return m_CustomRenderQueue >= 0 ? m_CustomRenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000); }
            set { m_CustomRenderQueue = value; }
        }

        public string[] shaderKeywords {
            get { return m_ShaderKeywords.ToArray(); }
            set { m_ShaderKeywords = new List<string>(value ?? new string[0]); }
        }
        public void EnableKeyword(string keyword) { if (!m_ShaderKeywords.Contains(keyword)) m_ShaderKeywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_ShaderKeywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_ShaderKeywords.Contains(keyword); }

        public int passCount { get { return 1; } }
        public bool SetPass(int pass) { return pass == 0; }

        public bool HasProperty(string propertyName) { return properties.ContainsKey(Shader.PropertyToID(propertyName)); }
        public bool HasProperty(int nameID) { return properties.ContainsKey(nameID); }

        T Get<T>(int nameID, T fallback) {
            object value;
            return properties.TryGetValue(nameID, out value) && value is T t ? t : fallback;
        }

        public void SetFloat(string name, float value) { properties[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { properties[nameID] = value; }
        public float GetFloat(string name) { return Get(Shader.PropertyToID(name), 0f); }
        public float GetFloat(int nameID) { return Get(nameID, 0f); }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }
        public void SetColor(string name, Color value) { properties[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { properties[nameID] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) {
            object value;
            if (!properties.TryGetValue(nameID, out value)) return new Color(0f, 0f, 0f, 0f);
            if (value is Vector4 v) return v;
            return value is Color c ? c : new Color(0f, 0f, 0f, 0f);
        }
        public void SetVector(string name, Vector4 value) { properties[Shader.PropertyToID(name)] = value; }
        public void SetVector(int nameID, Vector4 value) { properties[nameID] = value; }
        public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }
        public Vector4 GetVector(int nameID) {
            object value;
            if (!properties.TryGetValue(nameID, out value)) return Vector4.zero;
            if (value is Color c) return c;
            return value is Vector4 v ? v : Vector4.zero;
        }
        public void SetMatrix(string name, Matrix4x4 value) { properties[Shader.PropertyToID(name)] = value; }
        public void SetMatrix(int nameID, Matrix4x4 value) { properties[nameID] = value; }
        public Matrix4x4 GetMatrix(string name) { return Get(Shader.PropertyToID(name), Matrix4x4.identity); }
        public Matrix4x4 GetMatrix(int nameID) { return Get(nameID, Matrix4x4.identity); }
        public void SetTexture(string name, Texture value) { properties[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int nameID, Texture value) { properties[nameID] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(Shader.PropertyToID(name), null); }
        public Texture GetTexture(int nameID) { return Get<Texture>(nameID, null); }
        public void SetTextureOffset(string name, Vector2 value) { properties[Shader.PropertyToID(name + "_Offset")] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(Shader.PropertyToID(name + "_Offset"), Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { properties[Shader.PropertyToID(name + "_Scale")] = value; }
        public Vector2 GetTextureScale(string name) { return Get(Shader.PropertyToID(name + "_Scale"), Vector2.one); }

        public void CopyPropertiesFromMaterial(Material mat) {
            properties = new Dictionary<int, object>(mat.properties);
            m_CustomRenderQueue = mat.m_CustomRenderQueue;
            m_ShaderKeywords = new List<string>(mat.m_ShaderKeywords);
        }

    }
}
