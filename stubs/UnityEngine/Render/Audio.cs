// Stand-in for UnityEngine: AudioClip, a named clip of a length; no sound is made.
using System;

namespace UnityEngine {
    public class AudioClip : Object {
        [SerializeField] float m_Length;

        public AudioClip() { name = ""; }

        public float length { get { return m_Length; } set { m_Length = value; } }
    }
}
