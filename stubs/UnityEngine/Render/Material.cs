// Stand-in for UnityEngine: Material and Shader; a material keeps its property values by name.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Shader : Object {
        static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<int, object> globals = new Dictionary<int, object>();

        public static int globalMaximumLOD { get; set; } = int.MaxValue;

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

        public static void SetGlobalColor(string name, Color value) { globals[PropertyToID(name)] = value; }
    }

    public class Material : Object {
        [SerializeField] Shader m_Shader;
        [SerializeField] int m_CustomRenderQueue = -1;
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

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public int renderQueue {
            get { return m_CustomRenderQueue >= 0 ? m_CustomRenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000); }
            set { m_CustomRenderQueue = value; }
        }

        T Get<T>(int nameID, T fallback) {
            object value;
            return properties.TryGetValue(nameID, out value) && value is T t ? t : fallback;
        }

        public void SetColor(string name, Color value) { properties[Shader.PropertyToID(name)] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) {
            object value;
            if (!properties.TryGetValue(nameID, out value)) return new Color(0f, 0f, 0f, 0f);
            if (value is Vector4 v) return v;
            return value is Color c ? c : new Color(0f, 0f, 0f, 0f);
        }
        public void SetVector(int nameID, Vector4 value) { properties[nameID] = value; }
        public void SetMatrix(int nameID, Matrix4x4 value) { properties[nameID] = value; }
        public void SetTexture(string name, Texture value) { properties[Shader.PropertyToID(name)] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(Shader.PropertyToID(name), null); }

        public void CopyPropertiesFromMaterial(Material mat) {
            properties = new Dictionary<int, object>(mat.properties);
            m_CustomRenderQueue = mat.m_CustomRenderQueue;
        }
    }
}
