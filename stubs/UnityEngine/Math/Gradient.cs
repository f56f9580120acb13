// Stand-in for UnityEngine: Gradient, GradientColorKey, GradientAlphaKey and GradientMode.
using System;

namespace UnityEngine {
    public enum GradientMode {
        Blend = 0,
        Fixed = 1
    }

    [Serializable]
    public struct GradientColorKey {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient : IEquatable<Gradient> {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        [SerializeField] GradientMode m_Mode = GradientMode.Blend;

        public GradientColorKey[] colorKeys {
            get { return (GradientColorKey[])(m_ColorKeys ?? new GradientColorKey[0]).Clone(); }
            set {
                GradientColorKey[] keys = value == null ? new GradientColorKey[0] : (GradientColorKey[])value.Clone();
                Array.Sort(keys, (a, b) => a.time.CompareTo(b.time));
                m_ColorKeys = keys;
            }
        }

        public Color Evaluate(float time) {
            time = Mathf.Clamp01(time);
            Color c = EvaluateColor(m_ColorKeys, time);
            c.a = EvaluateAlpha(m_AlphaKeys, time);
            return c;
        }

        Color EvaluateColor(GradientColorKey[] keys, float time) {
            if (keys == null || keys.Length == 0) return Color.white;
            if (time <= keys[0].time) return keys[0].color;
            for (int i = 1; i < keys.Length; i++) {
                if (time <= keys[i].time) {
                    if (m_Mode == GradientMode.Fixed) return keys[i].color;
                    float span = keys[i].time - keys[i - 1].time;
                    float t = span > 0f ? (time - keys[i - 1].time) / span : 1f;
                    return Color.LerpUnclamped(keys[i - 1].color, keys[i].color, t);
                }
            }
            return keys[keys.Length - 1].color;
        }

        float EvaluateAlpha(GradientAlphaKey[] keys, float time) {
            if (keys == null || keys.Length == 0) return 1f;
            if (time <= keys[0].time) return keys[0].alpha;
            for (int i = 1; i < keys.Length; i++) {
                if (time <= keys[i].time) {
                    if (m_Mode == GradientMode.Fixed) return keys[i].alpha;
                    float span = keys[i].time - keys[i - 1].time;
                    float t = span > 0f ? (time - keys[i - 1].time) / span : 1f;
                    return Mathf.LerpUnclamped(keys[i - 1].alpha, keys[i].alpha, t);
                }
            }
            return keys[keys.Length - 1].alpha;
        }

        public bool Equals(Gradient other) {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (m_Mode != other.m_Mode || m_ColorKeys.Length != other.m_ColorKeys.Length || m_AlphaKeys.Length != other.m_AlphaKeys.Length) return false;
            for (int i = 0; i < m_ColorKeys.Length; i++) {
                if (m_ColorKeys[i].color != other.m_ColorKeys[i].color || m_ColorKeys[i].time != other.m_ColorKeys[i].time) return false;
            }
            for (int i = 0; i < m_AlphaKeys.Length; i++) {
                if (m_AlphaKeys[i].alpha != other.m_AlphaKeys[i].alpha || m_AlphaKeys[i].time != other.m_AlphaKeys[i].time) return false;
            }
            return true;
        }
        public override bool Equals(object o) { return Equals(o as Gradient); }
        public override int GetHashCode() { return m_Mode.GetHashCode(); }
    }
}
