// Stand-in for UnityEngine: Gizmos (editor drawing; nothing is drawn, the colour is kept).
using System;

namespace UnityEngine {
    public sealed class Gizmos {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
