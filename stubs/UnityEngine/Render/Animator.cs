// Stand-in for UnityEngine: Animator (keeps its parameters and the state it was told to play; no state machine runs;
// root motion is a plain forward walk),
// RuntimeAnimatorController, AnimatorStateInfo and AnimatorControllerParameterType.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine {
    public enum AnimatorControllerParameterType {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public enum AnimatorUpdateMode {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2
    }

    public enum AnimatorCullingMode {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }

    public class RuntimeAnimatorController : Object {
        [SerializeField] AnimationClip[] m_AnimationClips = new AnimationClip[0];

        public AnimationClip[] animationClips { get { return m_AnimationClips; } }
    }

    public struct AnimatorStateInfo {
        internal int hash;
        internal float time;
        internal float stateLength;

        public int fullPathHash { get { return hash; } }
        public int shortNameHash { get { return hash; } }
        public int nameHash { get { return hash; } }
        public float normalizedTime { get { return time; } }
        public float length { get { return stateLength; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == hash; }
    }

    public class Animator : Behaviour {
        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] bool m_ApplyRootMotion;
        [SerializeField] AnimatorUpdateMode m_UpdateMode = AnimatorUpdateMode.Normal;
        [SerializeField] AnimatorCullingMode m_CullingMode = AnimatorCullingMode.AlwaysAnimate;
        [SerializeField] float m_Speed = 1f;

        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly Dictionary<int, bool> triggers = new Dictionary<int, bool>();
        readonly Dictionary<int, int> layerStates = new Dictionary<int, int>();
        readonly Dictionary<int, float> layerTimes = new Dictionary<int, float>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
        public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }
        public AnimatorUpdateMode updateMode { get { return m_UpdateMode; } set { m_UpdateMode = value; } }
        public AnimatorCullingMode cullingMode { get { return m_CullingMode; } set { m_CullingMode = value; } }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public bool isInitialized { get { return m_Controller != null; } }
        public int layerCount { get { return 1; } }
        /// <summary>The root motion of the frame: with applyRootMotion on, the played animation moves the object forward
        /// (along transform.right) at the playback speed in meters per second; otherwise zero.</summary>
        public Vector3 deltaPosition { get { return m_ApplyRootMotion && isActiveAndEnabled ? transform.right * (m_Speed * Time.deltaTime) : Vector3.zero; } }
        public Quaternion deltaRotation { get { return Quaternion.identity; } }

        /// <summary>The CRC-32 of the name, as Unity computes it.</summary>
        public static int StringToHash(string name) {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(StringToHash(name), value, dampTime, deltaTime); }
        public void SetFloat(int id, float value, float dampTime, float deltaTime) {
            float current = GetFloat(id);
            floats[id] = dampTime > 0f ? Mathf.Lerp(current, value, deltaTime / dampTime) : value;
        }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }

        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { int v; return ints.TryGetValue(id, out v) ? v : 0; }

        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) {
            bool v;
            if (bools.TryGetValue(id, out v)) return v;
            return triggers.TryGetValue(id, out v) && v;
        }

        /// <summary>Sets a trigger; it stays set until reset (no state machine consumes it here).</summary>
        public void SetTrigger(string name) { triggers[StringToHash(name)] = true; }
        public void SetTrigger(int id) { triggers[id] = true; }
        public void ResetTrigger(string name) { triggers[StringToHash(name)] = false; }
        public void ResetTrigger(int id) { triggers[id] = false; }
        public bool IsTriggerSet(int id) { bool v; return triggers.TryGetValue(id, out v) && v; }

        public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime) {
            int l = layer < 0 ? 0 : layer;
            layerStates[l] = stateNameHash;
            layerTimes[l] = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer) { Play(stateNameHash, layer); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
            int hash;
            float time;
            layerStates.TryGetValue(layerIndex, out hash);
            layerTimes.TryGetValue(layerIndex, out time);
            return new AnimatorStateInfo { hash = hash, time = time, stateLength = 1f };
        }

        public float GetLayerWeight(int layerIndex) { float w; return layerWeights.TryGetValue(layerIndex, out w) ? w : (layerIndex == 0 ? 1f : 0f); }
        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }

        public void Rebind() {
            floats.Clear();
            ints.Clear();
            bools.Clear();
            triggers.Clear();
            layerStates.Clear();
            layerTimes.Clear();
        }
        public void Update(float deltaTime) { }
    }
}
