// Stand-in for UnityEngine: Animator (keeps its parameters and the time of the state it was told to play; no state
// machine runs; root motion is a plain forward walk) and AnimatorStateInfo.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine {
    public struct AnimatorStateInfo {
        internal float time;

        public float normalizedTime { get { return time; } }
    }

    public class Animator : Behaviour {
        [SerializeField] bool m_ApplyRootMotion;
        [SerializeField] float m_Speed = 1f;

        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly Dictionary<int, bool> triggers = new Dictionary<int, bool>();
        readonly Dictionary<int, float> layerTimes = new Dictionary<int, float>();

        public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        /// <summary>The root motion of the frame: with applyRootMotion on, the played animation moves the object forward
        /// (along transform.right) at the playback speed in meters per second; otherwise zero.</summary>
        public Vector3 deltaPosition { get { return m_ApplyRootMotion && isActiveAndEnabled ? transform.right * (m_Speed * Time.deltaTime) : Vector3.zero; } }

        /// <summary>The CRC-32 of the name, as Unity computes it.</summary>
        public static int StringToHash(string name) {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(int id) {
            bool v;
            if (bools.TryGetValue(id, out v)) return v;
            return triggers.TryGetValue(id, out v) && v;
        }

        /// <summary>Sets a trigger; it stays set (no state machine consumes it here).</summary>
        public void SetTrigger(string name) { triggers[StringToHash(name)] = true; }
        public void SetTrigger(int id) { triggers[id] = true; }

        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { layerTimes[layer < 0 ? 0 : layer] = normalizedTime; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
            float time;
            layerTimes.TryGetValue(layerIndex, out time);
            return new AnimatorStateInfo { time = time };
        }
    }
}
