// Stand-in for UnityEngine: AnimationCurve, Keyframe and WrapMode (Hermite evaluation over the key tangents, as Unity does).
using System;

namespace UnityEngine {
    public enum WrapMode {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    [Serializable]
    public struct Keyframe {
        [SerializeField] float m_Time;
        [SerializeField] float m_Value;
        [SerializeField] float m_InTangent;
        [SerializeField] float m_OutTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
    }

    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve> {
        [SerializeField] Keyframe[] m_Curve = new Keyframe[0];
        [SerializeField] WrapMode m_PreInfinity = WrapMode.ClampForever;
        [SerializeField] WrapMode m_PostInfinity = WrapMode.ClampForever;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public AnimationCurve() { }

        /// <summary>A copy of the keys, ordered by time; setting replaces them.</summary>
        public Keyframe[] keys {
            get { return (Keyframe[])Curve.Clone(); }
            set {
                Keyframe[] sorted = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
                m_Curve = sorted;
            }
        }

        public int length { get { return Curve.Length; } }

        Keyframe[] Curve { get { return m_Curve ?? (m_Curve = new Keyframe[0]); } }

        public float Evaluate(float time) {
            Keyframe[] k = Curve;
            if (k.Length == 0) return 0f;
            if (k.Length == 1) return k[0].value;
            float first = k[0].time, last = k[k.Length - 1].time, range = last - first;
            if (time < first) time = Wrap(time, first, range, m_PreInfinity);
            else if (time > last) time = Wrap(time, first, range, m_PostInfinity);
            if (time <= first) return k[0].value;
            if (time >= last) return k[k.Length - 1].value;
            int i = 1;
            while (i < k.Length - 1 && k[i].time < time) i++;
            return Hermite(k[i - 1], k[i], time);
        }

        static float Wrap(float time, float first, float range, WrapMode mode) {
            if (range <= 0f) return first;
            switch (mode) {
                case WrapMode.Loop: return first + Mathf.Repeat(time - first, range);
                case WrapMode.PingPong: return first + Mathf.PingPong(time - first, range);
                default: return time;
            }
        }

        static float Hermite(Keyframe k0, Keyframe k1, float time) {
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k0.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float t = (time - k0.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * m1;
        }

        public bool Equals(AnimationCurve other) {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (m_PreInfinity != other.m_PreInfinity || m_PostInfinity != other.m_PostInfinity || length != other.length) return false;
            for (int i = 0; i < length; i++) {
                if (!Curve[i].Equals(other.Curve[i])) return false;
            }
            return true;
        }
        public override bool Equals(object o) { return Equals(o as AnimationCurve); }
        public override int GetHashCode() { return length.GetHashCode(); }
    }
}
