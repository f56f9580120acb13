// Stand-in for UnityEngine: the legacy Animation component, AnimationClip and AnimationState; playback is timed on Time.time, nothing moves.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public enum PlayMode {
        StopSameLayer = 0,
        StopAll = 4
    }

    public class AnimationClip : Object {
        [SerializeField] float m_Length = 1f;
        [SerializeField] float m_SampleRate = 60f;
        [SerializeField] WrapMode m_WrapMode = WrapMode.Default;
        [SerializeField] bool m_Legacy = true;

        public AnimationClip() { name = ""; }

        public float length { get { return m_Length; } set { m_Length = value; } }
        public float frameRate { get { return m_SampleRate; } set { m_SampleRate = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public bool legacy { get { return m_Legacy; } set { m_Legacy = value; } }
        public bool isLooping { get { return m_WrapMode == WrapMode.Loop || m_WrapMode == WrapMode.PingPong; } }
    }

    public class AnimationState {
        internal float startedAt;
        internal bool playing;

        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get { return playing; } set { playing = value; } }
        public float weight { get; set; } = 1f;
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float time {
            get { return playing ? (Time.time - startedAt) * speed : 0f; }
            set { startedAt = Time.time - value / (speed != 0f ? speed : 1f); }
        }
        public float normalizedTime {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal bool IsPlaying(WrapMode ownerWrapMode) {
            if (!playing) return false;
            WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : ownerWrapMode;
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
            return time < length;
        }
    }

    public class Animation : Behaviour, IEnumerable {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
        [SerializeField] WrapMode m_WrapMode = WrapMode.Default;
        [SerializeField] bool m_PlayAutomatically = true;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }

        public bool isPlaying {
            get {
                foreach (AnimationState s in States()) if (s.IsPlaying(m_WrapMode)) return true;
                return false;
            }
        }

        public AnimationState this[string name] { get { return State(name); } }

        IEnumerable<AnimationState> States() {
            foreach (AnimationClip c in Clips()) State(c.name);
            return new List<AnimationState>(states.Values);
        }

        IEnumerable<AnimationClip> Clips() {
            if (m_Animation != null) yield return m_Animation;
            if (m_Animations != null) {
                foreach (AnimationClip c in m_Animations) if (c != null && c != m_Animation) yield return c;
            }
        }

        AnimationState State(string name) {
            if (name == null) return null;
            AnimationState state;
            if (states.TryGetValue(name, out state)) return state;
            foreach (AnimationClip c in Clips()) {
                if (c.name == name) {
                    state = new AnimationState { clip = c, name = name, wrapMode = c.wrapMode };
                    states[name] = state;
                    return state;
                }
            }
            return null;
        }

        public AnimationClip GetClip(string name) {
            AnimationState s = State(name);
            return s != null ? s.clip : null;
        }
        public int GetClipCount() {
            int n = 0;
            foreach (AnimationClip c in Clips()) n++;
            return n;
        }
        public void AddClip(AnimationClip clip, string newName) {
            List<AnimationClip> list = new List<AnimationClip>(m_Animations ?? new AnimationClip[0]);
            list.Add(clip);
            m_Animations = list.ToArray();
            states[newName] = new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode };
        }
        public void RemoveClip(string clipName) { states.Remove(clipName); }

        public bool IsPlaying(string name) {
            AnimationState s = State(name);
            return s != null && s.IsPlaying(m_WrapMode);
        }

        public bool Play() { return m_Animation != null && Play(m_Animation.name); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode) {
            AnimationState s = State(animation);
            if (s == null) return false;
            foreach (AnimationState other in States()) other.playing = false;
            s.playing = true;
            s.startedAt = Time.time;
            return true;
        }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        public void Stop() { foreach (AnimationState s in States()) s.playing = false; }
        public void Stop(string name) {
            AnimationState s = State(name);
            if (s != null) s.playing = false;
        }
        public void Rewind() { foreach (AnimationState s in States()) s.startedAt = Time.time; }
        public void Sample() { }

        public IEnumerator GetEnumerator() { return States().GetEnumerator(); }
    }
}
