// Stand-in for UnityEngine: Camera (real screen/viewport/world maths for orthographic and perspective cameras, nothing drawn), Skybox and camera enums.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum CameraClearFlags {
        Skybox = 1
    }

    public enum RenderingPath {
        UsePlayerSettings = -1
    }

    public class Skybox : Behaviour {
        [SerializeField] Material m_CustomSkybox;

        public Material material { get { return m_CustomSkybox; } set { m_CustomSkybox = value; } }
    }

    public class Camera : Behaviour {
        [SerializeField] bool orthographicMode;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_NearClipPlane = 0.3f;
        [SerializeField] float m_FarClipPlane = 1000f;
        [SerializeField] float m_Depth;
        [SerializeField] int m_CullingMask = -1;
        [SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] Color m_BackGroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
        [SerializeField] Rect m_NormalizedViewPortRect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] RenderingPath m_RenderingPath = RenderingPath.UsePlayerSettings;
        float fixedAspect = -1f;

        /// <summary>The first enabled camera tagged "MainCamera" in the scene.</summary>
        public static Camera main {
            get {
                foreach (Camera c in allCameras) {
                    if (c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        /// <summary>The enabled cameras on active objects, by depth.</summary>
        public static Camera[] allCameras {
            get {
                List<Camera> result = new List<Camera>();
                foreach (Camera c in FindObjectsOfType<Camera>()) {
                    if (c.isActiveAndEnabled) result.Add(c);
                }
                result.Sort((a, b) => a.depth.CompareTo(b.depth));
                return result.ToArray();
            }
        }

        public bool orthographic { get { return orthographicMode; } set { orthographicMode = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
        public Color backgroundColor { get { return m_BackGroundColor; } set { m_BackGroundColor = value; } }
        public RenderingPath renderingPath { get { return m_RenderingPath; } set { m_RenderingPath = value; } }

        public Rect pixelRect {
            get {
                float w = Screen.width, h = Screen.height;
                Rect r = m_NormalizedViewPortRect;
                return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
            }
            set {
                float w = Screen.width, h = Screen.height;
                m_NormalizedViewPortRect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        /// <summary>Width over height of the viewport unless set.</summary>
        public float aspect {
            get {
                if (fixedAspect > 0f) return fixedAspect;
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
            set { fixedAspect = value; }
        }

        // Half extents of the view at a distance in front of the camera.
        Vector2 HalfExtents(float distance) {
            float h = orthographicMode ? m_OrthographicSize : distance * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position) {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float distance = local.z;
            Vector2 half = HalfExtents(orthographicMode ? 1f : Mathf.Abs(distance));
            float nx = half.x != 0f ? local.x / half.x : 0f;
            float ny = half.y != 0f ? local.y / half.y : 0f;
            if (!orthographicMode && distance < 0f) {
                nx = -nx;
                ny = -ny;
            }
            return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, distance);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) {
            Vector2 half = HalfExtents(position.z);
            Vector3 local = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position) {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) {
            Rect p = pixelRect;
            return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ViewportPointToRay(Vector3 position) {
            if (orthographicMode) {
                Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
                return new Ray(origin, transform.rotation * Vector3.forward);
            }
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            return new Ray(near, near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        public bool RenderToCubemap(RenderTexture cubemap) { return cubemap != null && cubemap.isCubemap; }
    }
}
