// Stand-in for UnityEngine: Sprite, a region of a texture with its pivot and size in world units.
using System;

namespace UnityEngine {
    public class Sprite : Object {
        [SerializeField] Rect m_Rect;
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] float m_PixelsToUnits = 100f;

        public Bounds bounds {
            get {
                Vector2 size = new Vector2(m_Rect.width, m_Rect.height) / m_PixelsToUnits;
                Vector2 center = new Vector2((0.5f - m_Pivot.x) * size.x, (0.5f - m_Pivot.y) * size.y);
                return new Bounds(center, new Vector3(size.x, size.y, 0.2f));
            }
        }
    }
}
