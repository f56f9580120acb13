// Stand-in for UnityEngine: the legacy Animation component, AnimationClip and AnimationState; playing marks a state, nothing moves.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public enum PlayMode {
        StopSameLayer = 0
    }

    public class AnimationClip : Object {
        public AnimationClip() { name = ""; }
    }

    public class AnimationState {
        internal bool playing;

        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
    }

    public class Animation : Behaviour, IEnumerable {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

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
                    state = new AnimationState { clip = c, name = name };
                    states[name] = state;
                    return state;
                }
            }
            return null;
        }

        public bool Play() { return m_Animation != null && Play(m_Animation.name); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode) {
            AnimationState s = State(animation);
            if (s == null) return false;
            foreach (AnimationState other in States()) other.playing = false;
            s.playing = true;
            return true;
        }

        public IEnumerator GetEnumerator() { return States().GetEnumerator(); }
    }
}
