// Stand-in for UnityEngine: Sprite, a region of a texture with its pivot and size in world units.
using System;

namespace UnityEngine {
    public class Sprite : Object {
        [SerializeField] Texture2D m_Texture;
        [SerializeField] Rect m_Rect;
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] float m_PixelsToUnits = 100f;
        [SerializeField] Vector4 m_Border;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
            return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot, m_PixelsToUnits = pixelsPerUnit, name = "" };
        }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        public Rect textureRect { get { return m_Rect; } }
        public Vector4 border { get { return m_Border; } }
        public float pixelsPerUnit { get { return m_PixelsToUnits; } }
        /// <summary>Pivot in pixels from the rect's corner, as Unity reports it.</summary>
        public Vector2 pivot { get { return new Vector2(m_Pivot.x * m_Rect.width, m_Pivot.y * m_Rect.height); } }

        public Bounds bounds {
            get {
                Vector2 size = new Vector2(m_Rect.width, m_Rect.height) / m_PixelsToUnits;
                Vector2 center = new Vector2((0.5f - m_Pivot.x) * size.x, (0.5f - m_Pivot.y) * size.y);
                return new Bounds(center, new Vector3(size.x, size.y, 0.2f));
            }
        }
    }
}
