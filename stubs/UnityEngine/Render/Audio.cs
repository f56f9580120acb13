// Stand-in for UnityEngine: AudioClip, AudioSource and AudioListener; no sound is made, playback is timed on Time.time.
using System;

namespace UnityEngine {
    public class AudioClip : Object {
        [SerializeField] float m_Length;
        [SerializeField] int m_Frequency = 44100;
        [SerializeField] int m_Channels = 2;

        public AudioClip() { name = ""; }

        public float length { get { return m_Length; } set { m_Length = value; } }
        public int frequency { get { return m_Frequency; } }
        public int channels { get { return m_Channels; } }
        public int samples { get { return (int)(m_Length * m_Frequency); } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            AudioClip clip = new AudioClip { name = name, m_Channels = channels, m_Frequency = frequency };
            clip.m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }
    }

    public class AudioSource : Behaviour {
        [SerializeField] AudioClip m_audioClip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_SpatialBlend;
        [SerializeField] int m_Priority = 128;
        bool playing;
        bool paused;
        float startedAt;
        float pausedAt;

        public AudioClip clip { get { return m_audioClip; } set { m_audioClip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = Mathf.Clamp01(value); } }
        public int priority { get { return m_Priority; } set { m_Priority = value; } }

        float Elapsed { get { return ((paused ? pausedAt : Time.time) - startedAt) * Mathf.Abs(m_Pitch); } }

        /// <summary>Seconds into the clip.</summary>
        public float time {
            get {
                if (!playing && !paused) return 0f;
                float length = m_audioClip != null ? m_audioClip.length : 0f;
                if (length <= 0f) return 0f;
                return m_Loop ? Mathf.Repeat(Elapsed, length) : Mathf.Min(Elapsed, length);
            }
            set { startedAt = (paused ? pausedAt : Time.time) - value / Mathf.Max(0.0001f, Mathf.Abs(m_Pitch)); }
        }

        public bool isPlaying {
            get {
                if (!playing || paused || m_audioClip == null) return false;
                return m_Loop || Elapsed < m_audioClip.length;
            }
        }

        public void Play() {
            playing = true;
            paused = false;
            startedAt = Time.time;
        }
        public void PlayDelayed(float delay) {
            Play();
            startedAt += delay;
        }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() {
            playing = false;
            paused = false;
        }
        public void Pause() {
            if (!playing || paused) return;
            paused = true;
            pausedAt = Time.time;
        }
        public void UnPause() {
            if (!paused) return;
            startedAt += Time.time - pausedAt;
            paused = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
