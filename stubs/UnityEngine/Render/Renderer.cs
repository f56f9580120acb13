// Stand-in for UnityEngine: Renderer and its kinds (MeshRenderer, SpriteRenderer); inert holders of their values.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering {
    public enum ShadowCastingMode {
        Off = 0,
        On = 1
    }

    public enum LightProbeUsage {
        Off = 0,
        BlendProbes = 1
    }
}

namespace UnityEngine {
    public class Renderer : Component {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
        [SerializeField] bool m_ReceiveShadows = true;
        [SerializeField] LightProbeUsage m_LightProbeUsage = LightProbeUsage.BlendProbes;
        [SerializeField] Transform m_ProbeAnchor;
        [SerializeField] int m_SortingOrder;
        [SerializeField] int m_SortingLayerID;
        [SerializeField] string m_SortingLayerName = "Default";
        // Copies made by .material / .materials; readonly, so a clone starts without them (and copies on its own first access).
        readonly HashSet<Material> ownedMaterials = new HashSet<Material>();

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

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

        public bool castShadows {
            get { return m_CastShadows != ShadowCastingMode.Off; }
            set { m_CastShadows = value ? ShadowCastingMode.On : ShadowCastingMode.Off; }
        }
        public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
        public bool useLightProbes {
            get { return m_LightProbeUsage != LightProbeUsage.Off; }
            set { m_LightProbeUsage = value ? LightProbeUsage.BlendProbes : LightProbeUsage.Off; }
        }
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

    public class SpriteRenderer : Renderer {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        internal override bool TryGetLocalBounds(out Bounds local) {
            if (m_Sprite != null) {
                local = m_Sprite.bounds;
                return true;
            }
            local = new Bounds();
            return false;
        }
    }
}
