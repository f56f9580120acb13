// Stand-in for UnityEngine: Renderer and its kinds (MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, ParticleSystemRenderer, TrailRenderer); inert holders of their values.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering {
    public enum ShadowCastingMode {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }

    public enum LightProbeUsage {
        Off = 0,
        BlendProbes = 1,
        UseProxyVolume = 2
    }

    public enum ReflectionProbeUsage {
        Off = 0,
        BlendProbes = 1,
        BlendProbesAndSkybox = 2,
        Simple = 3
    }
}

namespace UnityEngine {
    public class Renderer : Component {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
        [SerializeField] bool m_ReceiveShadows = true;
        [SerializeField] LightProbeUsage m_LightProbeUsage = LightProbeUsage.BlendProbes;
        [SerializeField] ReflectionProbeUsage m_ReflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
        [SerializeField] Transform m_ProbeAnchor;
        [SerializeField] int m_SortingOrder;
        [SerializeField] int m_SortingLayerID;
        [SerializeField] string m_SortingLayerName = "Default";
        // Copies made by .material / .materials; readonly, so a clone starts without them (and copies on its own first access).
        readonly HashSet<Material> ownedMaterials = new HashSet<Material>();

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }

        public Material sharedMaterial {
            get { return m_Materials != null && m_Materials.Length > 0 ? m_Materials[0] : null; }
            set {
                if (m_Materials == null || m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials {
            get { return m_Materials == null ? new Material[0] : (Material[])m_Materials.Clone(); }
            set {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
            }
        }

        /// <summary>The first material, copied for this renderer on first access (as Unity does).</summary>
        public Material material {
            get {
                if (m_Materials == null || m_Materials.Length == 0) return null;
                return Own(0);
            }
            set { sharedMaterial = value; }
        }

        /// <summary>All materials, copied for this renderer on first access (as Unity does).</summary>
        public Material[] materials {
            get {
                if (m_Materials == null) return new Material[0];
                Material[] result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++) result[i] = Own(i);
                return result;
            }
            set { sharedMaterials = value; }
        }

        Material Own(int index) {
            Material shared = m_Materials[index];
            if (shared != null && !ownedMaterials.Contains(shared)) {
                Material copy = new Material(shared);
                copy.name = shared.name + " (Instance)";
                m_Materials[index] = copy;
                ownedMaterials.Add(copy);
            }
            return m_Materials[index];
        }

        /// <summary>World-space bounds: the local bounds of what is drawn, through the transform.</summary>
        public Bounds bounds {
            get {
                Bounds local;
                if (!TryGetLocalBounds(out local)) return new Bounds(transform.position, Vector3.zero);
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 min = local.min, max = local.max;
                Bounds world = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
                for (int i = 1; i < 8; i++) {
                    world.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
                }
                return world;
            }
        }

        internal virtual bool TryGetLocalBounds(out Bounds local) {
            local = new Bounds();
            return false;
        }

        public ShadowCastingMode shadowCastingMode { get { return m_CastShadows; } set { m_CastShadows = value; } }
        public bool castShadows {
            get { return m_CastShadows != ShadowCastingMode.Off; }
            set { m_CastShadows = value ? ShadowCastingMode.On : ShadowCastingMode.Off; }
        }
        public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
        public LightProbeUsage lightProbeUsage { get { return m_LightProbeUsage; } set { m_LightProbeUsage = value; } }
        public bool useLightProbes {
            get { return m_LightProbeUsage != LightProbeUsage.Off; }
            set { m_LightProbeUsage = value ? LightProbeUsage.BlendProbes : LightProbeUsage.Off; }
        }
        public ReflectionProbeUsage reflectionProbeUsage { get { return m_ReflectionProbeUsage; } set { m_ReflectionProbeUsage = value; } }
        public Transform probeAnchor { get { return m_ProbeAnchor; } set { m_ProbeAnchor = value; } }
        public Transform lightProbeAnchor { get { return m_ProbeAnchor; } set { m_ProbeAnchor = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
    }

    public class MeshRenderer : Renderer {
        internal override bool TryGetLocalBounds(out Bounds local) {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null) {
                local = filter.sharedMesh.bounds;
                return true;
            }
            local = new Bounds();
            return false;
        }
    }

    public class SkinnedMeshRenderer : Renderer {
        [SerializeField] Mesh m_Mesh;
        [SerializeField] Transform[] m_Bones = new Transform[0];
        [SerializeField] Transform m_RootBone;
        [SerializeField] Bounds m_AABB;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public Transform[] bones { get { return m_Bones; } set { m_Bones = value; } }
        public Transform rootBone { get { return m_RootBone; } set { m_RootBone = value; } }
        public Bounds localBounds { get { return m_AABB; } set { m_AABB = value; } }

        internal override bool TryGetLocalBounds(out Bounds local) {
            local = m_Mesh != null ? m_Mesh.bounds : m_AABB;
            return true;
        }
    }

    public class SpriteRenderer : Renderer {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_FlipX;
        [SerializeField] bool m_FlipY;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
        public bool flipY { get { return m_FlipY; } set { m_FlipY = value; } }

        internal override bool TryGetLocalBounds(out Bounds local) {
            if (m_Sprite != null) {
                local = m_Sprite.bounds;
                return true;
            }
            local = new Bounds();
            return false;
        }
    }

    public enum ParticleSystemRenderMode {
        Billboard = 0,
        Stretch = 1,
        HorizontalBillboard = 2,
        VerticalBillboard = 3,
        Mesh = 4
    }

    /// <summary>The renderer that goes with every ParticleSystem in Unity.</summary>
    public class ParticleSystemRenderer : Renderer {
        public ParticleSystemRenderMode renderMode { get; set; } = ParticleSystemRenderMode.Billboard;
        public float maxParticleSize { get; set; } = 0.5f;
        public Mesh mesh { get; set; }
    }

    public class TrailRenderer : Renderer {
        [SerializeField] float m_Time = 5f;
        [SerializeField] float m_StartWidth = 1f;
        [SerializeField] float m_EndWidth = 1f;
        [SerializeField] bool m_Autodestruct;
        [SerializeField] float m_MinVertexDistance = 0.1f;

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
        public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
        public bool autodestruct { get { return m_Autodestruct; } set { m_Autodestruct = value; } }
        public float minVertexDistance { get { return m_MinVertexDistance; } set { m_MinVertexDistance = value; } }

        public void Clear() { }
    }
}
