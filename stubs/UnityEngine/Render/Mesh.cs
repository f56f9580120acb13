// Stand-in for UnityEngine: Mesh, MeshFilter, CombineInstance and MeshTopology; a mesh keeps its arrays and does the plain geometry.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum MeshTopology {
        Triangles = 0
    }

    public struct CombineInstance {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class Mesh : Object {
        [SerializeField] Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] Vector2[] m_UV = new Vector2[0];
        [SerializeField] Color[] m_Colors = new Color[0];
        [SerializeField] List<int[]> m_Indices = new List<int[]> { new int[0] };
        [SerializeField] List<MeshTopology> m_Topologies = new List<MeshTopology> { MeshTopology.Triangles };
        [SerializeField] Bounds m_LocalAABB;

        public Mesh() { name = ""; }

        static T[] Copy<T>(T[] array) { return array == null ? new T[0] : (T[])array.Clone(); }

        public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); RecalculateBounds(); } }
        public Vector2[] uv { get { return Copy(m_UV); } set { m_UV = Copy(value); } }
        public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }
        public Bounds bounds { get { return m_LocalAABB; } set { m_LocalAABB = value; } }

        public int subMeshCount {
            get { return m_Indices.Count; }
            set {
                while (m_Indices.Count < value) { m_Indices.Add(new int[0]); m_Topologies.Add(MeshTopology.Triangles); }
                while (m_Indices.Count > value && m_Indices.Count > 1) { m_Indices.RemoveAt(m_Indices.Count - 1); m_Topologies.RemoveAt(m_Topologies.Count - 1); }
            }
        }

        /// <summary>Triangles of all submeshes together; setting makes one submesh.</summary>
        public int[] triangles {
            get {
                List<int> all = new List<int>();
                for (int i = 0; i < m_Indices.Count; i++) if (m_Topologies[i] == MeshTopology.Triangles) all.AddRange(m_Indices[i]);
                return all.ToArray();
            }
            set {
                m_Indices = new List<int[]> { Copy(value) };
                m_Topologies = new List<MeshTopology> { MeshTopology.Triangles };
            }
        }

        public int[] GetIndices(int submesh) { return Copy(m_Indices[submesh]); }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) {
            if (submesh >= subMeshCount) subMeshCount = submesh + 1;
            m_Indices[submesh] = Copy(indices);
            m_Topologies[submesh] = topology;
        }

        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout) {
            m_Vertices = new Vector3[0];
            m_UV = new Vector2[0];
            m_Colors = new Color[0];
            m_Indices = new List<int[]> { new int[0] };
            m_Topologies = new List<MeshTopology> { MeshTopology.Triangles };
            m_LocalAABB = new Bounds();
        }

        public void RecalculateBounds() {
            if (m_Vertices.Length == 0) {
                m_LocalAABB = new Bounds();
                return;
            }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            for (int i = 1; i < m_Vertices.Length; i++) {
                min = Vector3.Min(min, m_Vertices[i]);
                max = Vector3.Max(max, m_Vertices[i]);
            }
            Bounds b = new Bounds();
            b.SetMinMax(min, max);
            m_LocalAABB = b;
        }

        internal void CopyFrom(Mesh source) {
            m_Vertices = Copy(source.m_Vertices);
            m_UV = Copy(source.m_UV);
            m_Colors = Copy(source.m_Colors);
            m_Indices = new List<int[]>();
            foreach (int[] indices in source.m_Indices) m_Indices.Add(Copy(indices));
            m_Topologies = new List<MeshTopology>(source.m_Topologies);
            m_LocalAABB = source.m_LocalAABB;
        }

        /// <summary>Merges the meshes (through their matrices if asked) into this one; one submesh unless mergeSubMeshes is false.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices) {
            List<Vector3> verts = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<Color> cols = new List<Color>();
            List<int[]> subs = new List<int[]>();
            List<MeshTopology> tops = new List<MeshTopology>();
            List<int> merged = new List<int>();
            foreach (CombineInstance ci in combine) {
                Mesh m = ci.mesh;
                if (m == null) continue;
                int offset = verts.Count;
                Matrix4x4 matrix = useMatrices ? ci.transform : Matrix4x4.identity;
                foreach (Vector3 v in m.m_Vertices) verts.Add(matrix.MultiplyPoint3x4(v));
                for (int i = 0; i < m.m_Vertices.Length; i++) {
                    uvs.Add(i < m.m_UV.Length ? m.m_UV[i] : Vector2.zero);
                    cols.Add(i < m.m_Colors.Length ? m.m_Colors[i] : Color.white);
                }
                int sub = Mathf.Clamp(ci.subMeshIndex, 0, m.m_Indices.Count - 1);
                int[] src = m.m_Indices[sub];
                int[] shifted = new int[src.Length];
                for (int i = 0; i < src.Length; i++) shifted[i] = src[i] + offset;
                if (mergeSubMeshes) {
                    merged.AddRange(shifted);
                } else {
                    subs.Add(shifted);
                    tops.Add(m.m_Topologies[sub]);
                }
            }
            Clear(false);
            m_Vertices = verts.ToArray();
            m_UV = uvs.ToArray();
            m_Colors = cols.ToArray();
            if (mergeSubMeshes || subs.Count == 0) {
                m_Indices = new List<int[]> { merged.ToArray() };
                m_Topologies = new List<MeshTopology> { MeshTopology.Triangles };
            } else {
                m_Indices = subs;
                m_Topologies = tops;
            }
            RecalculateBounds();
        }
    }

    public class MeshFilter : Component {
        [SerializeField] Mesh m_Mesh;
        // Meshes made by .mesh; readonly, so a clone starts without them (and copies on its own first access).
        readonly HashSet<Mesh> ownedMeshes = new HashSet<Mesh>();

        public Mesh sharedMesh {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        /// <summary>The mesh of this filter, copied from the shared mesh on first access (as Unity does).</summary>
        public Mesh mesh {
            get {
                if (m_Mesh == null) {
                    m_Mesh = new Mesh();
                    ownedMeshes.Add(m_Mesh);
                } else if (!ownedMeshes.Contains(m_Mesh)) {
                    Mesh copy = new Mesh();
                    copy.name = m_Mesh.name + " Instance";
                    copy.CopyFrom(m_Mesh);
                    m_Mesh = copy;
                    ownedMeshes.Add(copy);
                }
                return m_Mesh;
            }
            set {
                m_Mesh = value;
                if (value != null) ownedMeshes.Add(value);
            }
        }
    }
}
