// Stand-in for UnityEngine: 2D and 3D physics as far as the scripts use it. Colliders are axis-aligned boxes or
// circles/spheres at their transform's world position, scaled by its lossyScale (rotation is ignored); there is no
// simulation, only queries and trigger messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    public struct LayerMask {
        // Unity's built-in layers and the layers the game's scripts name (user layers start at 8).
        static readonly string[] names = {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Track", "Caravan", "CaravanAuxiliary"
        };

        int mask;

        public int value {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask mask) {
            return mask.mask;
        }

        public static implicit operator LayerMask(int intVal) {
            LayerMask result;
            result.mask = intVal;
            return result;
        }

        public static int NameToLayer(string layerName) {
            for (int i = 0; i < names.Length; i++) {
                if (names[i] == layerName && layerName != "") return i;
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames) {
            int result = 0;
            foreach (string layerName in layerNames) {
                int layer = NameToLayer(layerName);
                if (layer >= 0) result |= 1 << layer;
            }
            return result;
        }
    }

    #region 3D
    public class Collider : Component {
        bool isEnabled = true;

        public bool enabled {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public Rigidbody attachedRigidbody {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        public virtual Bounds bounds {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        internal bool Live {
            get { return isEnabled && !destroyed && gameObject.activeInHierarchy; }
        }
    }

    public class BoxCollider : Collider {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }

        public override Bounds bounds {
            get { return new Bounds(transform.TransformPoint(center), Abs(Vector3.Scale(size, transform.lossyScale))); }
        }

        internal static Vector3 Abs(Vector3 v) {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }
    }

    public class SphereCollider : Collider {
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }

        internal float WorldRadius {
            get {
                Vector3 s = BoxCollider.Abs(transform.lossyScale);
                return radius * Math.Max(s.x, Math.Max(s.y, s.z));
            }
        }

        public override Bounds bounds {
            get { return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * WorldRadius)); }
        }
    }

    public class Rigidbody : Component {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
    }

    public struct RaycastHit {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }

        public Rigidbody rigidbody {
            get { return collider != null ? collider.attachedRigidbody : null; }
        }
    }

    public static class Physics {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in Engine.SceneObjects()) {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.GetComponents<Collider>()) {
                    if (!c.Live) continue;
                    float distance;
                    if (!Intersect(c, ray, out distance) || distance > maxDistance) continue;
                    Vector3 point = ray.GetPoint(distance);
                    hits.Add(new RaycastHit { collider = c, point = point, distance = distance, normal = -ray.direction });
                }
            }
            return hits.ToArray();
        }

        static bool Intersect(Collider c, Ray ray, out float distance) {
            SphereCollider sphere = c as SphereCollider;
            if (sphere != null) {
                Vector3 toCenter = sphere.bounds.center - ray.origin;
                float r = sphere.WorldRadius;
                float along = Vector3.Dot(toCenter, ray.direction);
                float d2 = toCenter.sqrMagnitude - along * along;
                distance = 0f;
                if (d2 > r * r) return false;
                float half = (float)Math.Sqrt(r * r - d2);
                distance = along - half >= 0f ? along - half : along + half;
                return distance >= 0f;
            }
            Bounds b = c.bounds;
            if (b.Contains(ray.origin)) {
                distance = 0f;
                return true;
            }
            return b.IntersectRay(ray, out distance) && distance >= 0f;
        }
    }
    #endregion

    #region 2D
    public class Collider2D : Behaviour {
        static readonly List<Collider2D> all = new List<Collider2D>();

        public Collider2D() {
            all.Add(this);
        }

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        public Bounds bounds {
            get {
                Vector2 half = HalfExtents;
                return new Bounds(WorldCenter, new Vector3(2f * half.x, 2f * half.y, 0f));
            }
        }

        internal Vector2 WorldCenter {
            get { return transform.TransformPoint(offset); }
        }

        internal virtual Vector2 HalfExtents {
            get { return Vector2.zero; }
        }

        internal bool Live {
            get { return enabled && !destroyed && owner != null && gameObject.activeInHierarchy; }
        }

        // Colliders on active scene objects (destroyed ones are forgotten).
        internal static List<Collider2D> LiveColliders() {
            all.RemoveAll(c => c.destroyed);
            return all.FindAll(c => c.Live);
        }

        internal static void Clear() {
            all.Clear();
        }
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size { get; set; } = Vector2.one;

        public Vector2 center {
            get { return offset; }
            set { offset = value; }
        }

        internal override Vector2 HalfExtents {
            get {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * s.x) * 0.5f, Math.Abs(size.y * s.y) * 0.5f);
            }
        }
    }

    public class CircleCollider2D : Collider2D {
        public float radius { get; set; } = 0.5f;

        public Vector2 center {
            get { return offset; }
            set { offset = value; }
        }

        internal float WorldRadius {
            get {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal override Vector2 HalfExtents {
            get { return new Vector2(WorldRadius, WorldRadius); }
        }
    }

    public class Rigidbody2D : Component {
    }

    public struct RaycastHit2D {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) {
            return hit.collider != null;
        }
    }

    public static class Physics2D {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool raycastsStartInColliders { get; set; } = true;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
            RaycastHit2D best = default(RaycastHit2D);
            foreach (RaycastHit2D hit in Cast(origin, Vector2.zero, direction, distance, layerMask)) {
                if (best.collider == null || hit.distance < best.distance) best = hit;
            }
            return best;
        }

        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
            List<RaycastHit2D> hits = Cast(origin, size * 0.5f, direction, distance, layerMask);
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // Sweeps a box of half extents 'half' (zero for a ray) along the direction; circles are swept as their boxes
        // except for plain rays.
        static List<RaycastHit2D> Cast(Vector2 origin, Vector2 half, Vector2 direction, float distance, int layerMask) {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in Collider2D.LiveColliders()) {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector2 center = c.WorldCenter;
                float t;
                Vector2 normal;
                CircleCollider2D circle = c as CircleCollider2D;
                bool hit = circle != null && half == Vector2.zero
                    ? RayCircle(origin, dir, center, circle.WorldRadius, out t, out normal)
                    : RayBox(origin, dir, center, c.HalfExtents + half, out t, out normal);
                if (!hit || t > distance) continue;
                if (t == 0f && !raycastsStartInColliders) continue;
                float fraction = float.IsInfinity(distance) || distance <= 0f ? 0f : t / distance;
                hits.Add(new RaycastHit2D { collider = c, point = origin + dir * t, normal = normal, distance = t, fraction = fraction });
            }
            return hits;
        }

        static bool RayBox(Vector2 origin, Vector2 dir, Vector2 center, Vector2 half, out float t, out Vector2 normal) {
            Vector2 min = center - half, max = center + half;
            normal = -dir;
            t = 0f;
            if (origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y) return true;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++) {
                float o = origin[axis], d = dir[axis];
                if (Math.Abs(d) < 1e-9f) {
                    if (o < min[axis] || o > max[axis]) return false;
                    continue;
                }
                float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
                Vector2 n = axis == 0 ? new Vector2(-Math.Sign(d), 0f) : new Vector2(0f, -Math.Sign(d));
                if (t1 > t2) {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > tMin) {
                    tMin = t1;
                    normal = n;
                }
                tMax = Math.Min(tMax, t2);
            }
            if (tMin > tMax || tMin < 0f) return false;
            t = tMin;
            return true;
        }

        static bool RayCircle(Vector2 origin, Vector2 dir, Vector2 center, float radius, out float t, out Vector2 normal) {
            Vector2 toCenter = center - origin;
            t = 0f;
            normal = -dir;
            if (toCenter.sqrMagnitude <= radius * radius) return true;
            float along = Vector2.Dot(toCenter, dir);
            float d2 = toCenter.sqrMagnitude - along * along;
            if (along < 0f || d2 > radius * radius) return false;
            t = along - (float)Math.Sqrt(radius * radius - d2);
            normal = (origin + dir * t - center).normalized;
            return true;
        }

        #region Triggers
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>(PairComparer.Instance);

        // Sends OnTriggerEnter2D/OnTriggerExit2D when a trigger and another collider start/stop overlapping; as in
        // Unity, one of the two needs a Rigidbody2D (on its GameObject or a parent). Called by Engine.Step.
        internal static void UpdateTriggers() {
            List<Collider2D> colliders = Collider2D.LiveColliders();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>(PairComparer.Instance);
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.gameObject == b.gameObject) continue;
                    if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    if (Overlap(a, b)) now.Add(Order(a, b));
                }
            }
            foreach ((Collider2D, Collider2D) pair in new List<(Collider2D, Collider2D)>(touching)) {
                if (now.Contains(pair)) continue;
                touching.Remove(pair);
                if (pair.Item1.Live) Messages.Send(pair.Item1.gameObject, "OnTriggerExit2D", pair.Item2);
                if (pair.Item2.Live) Messages.Send(pair.Item2.gameObject, "OnTriggerExit2D", pair.Item1);
            }
            foreach ((Collider2D, Collider2D) pair in now) {
                if (!touching.Add(pair)) continue;
                Messages.Send(pair.Item1.gameObject, "OnTriggerEnter2D", pair.Item2);
                Messages.Send(pair.Item2.gameObject, "OnTriggerEnter2D", pair.Item1);
            }
        }

        static (Collider2D, Collider2D) Order(Collider2D a, Collider2D b) {
            return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
        }

        static bool Overlap(Collider2D a, Collider2D b) {
            CircleCollider2D ca = a as CircleCollider2D, cb = b as CircleCollider2D;
            Vector2 pa = a.WorldCenter, pb = b.WorldCenter;
            if (ca != null && cb != null) {
                float r = ca.WorldRadius + cb.WorldRadius;
                return (pa - pb).sqrMagnitude <= r * r;
            }
            if (ca != null || cb != null) {
                CircleCollider2D circle = ca ?? cb;
                Collider2D box = ca != null ? b : a;
                Vector2 c = circle.WorldCenter, bc = box.WorldCenter, h = box.HalfExtents;
                Vector2 closest = new Vector2(Math.Max(bc.x - h.x, Math.Min(c.x, bc.x + h.x)), Math.Max(bc.y - h.y, Math.Min(c.y, bc.y + h.y)));
                return (closest - c).sqrMagnitude <= circle.WorldRadius * circle.WorldRadius;
            }
            Vector2 ha = a.HalfExtents, hb = b.HalfExtents;
            return Math.Abs(pa.x - pb.x) <= ha.x + hb.x && Math.Abs(pa.y - pb.y) <= ha.y + hb.y;
        }

        internal static void Reset() {
            touching.Clear();
            Collider2D.Clear();
            gravity = new Vector2(0f, -9.81f);
            raycastsStartInColliders = true;
        }

        sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)> {
            internal static readonly PairComparer Instance = new PairComparer();

            public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y) {
                return ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2);
            }

            public int GetHashCode((Collider2D, Collider2D) p) {
                return RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
            }
        }
        #endregion
    }
    #endregion
}
