// Stand-in for UnityEngine: ParticleSystem (Unity 5 API). Nothing is simulated and no particles exist: playback is
// timed on Time.time (alive while playing, for duration + startLifetime when not looping, and startLifetime after Stop).
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class ParticleSystem : Component {
        [SerializeField] float lengthInSec = 5f;
        [SerializeField] bool looping = true;
        [SerializeField] bool playOnAwakeFlag = true;
        [SerializeField] float startDelayValue;
        [SerializeField] float startLifetimeValue = 5f;
        [SerializeField] float startSizeValue = 1f;
        [SerializeField] float speed = 1f;
        [SerializeField] bool emissionEnabled = true;
        [SerializeField] float emissionRateValue = 10f;

        // Playback: started at startedAt (Time.time), position kept in pausedAt while paused, stoppedAt after Stop.
        bool started;
        bool commanded;
        bool paused;
        float startedAt;
        float pausedAt;
        float stoppedAt = float.PositiveInfinity;
        readonly float createdAt = Time.time;

        public bool loop { get { return looping; } set { looping = value; } }
        public bool playOnAwake { get { return playOnAwakeFlag; } set { playOnAwakeFlag = value; } }
        public float startSize { get { return startSizeValue; } set { startSizeValue = value; } }
        public bool enableEmission { get { return emissionEnabled; } set { emissionEnabled = value; } }
        public float emissionRate { get { return emissionRateValue; } set { emissionRateValue = value; } }

        // Before any Play/Stop/Pause/Simulate call, a playOnAwake system plays from its creation.
        bool Started { get { return commanded ? started : playOnAwakeFlag; } }
        float StartedAt { get { return commanded ? startedAt : createdAt; } }
        float Elapsed { get { return ((paused ? pausedAt : Time.time) - StartedAt) * speed; } }
        float EndOfLife {
            get {
                float end = looping ? float.PositiveInfinity : lengthInSec + startDelayValue + startLifetimeValue;
                if (!float.IsPositiveInfinity(stoppedAt)) end = Mathf.Min(end, (stoppedAt - StartedAt) * speed + startLifetimeValue);
                return end;
            }
        }

        /// <summary>Playback position within the duration.</summary>
        public float time {
            get {
                if (!Started) return 0f;
                float t = Mathf.Max(0f, Elapsed - startDelayValue);
                return looping ? Mathf.Repeat(t, lengthInSec) : Mathf.Min(t, lengthInSec);
            }
            set {
                Command();
                float now = paused ? pausedAt : Time.time;
                startedAt = now - (value + startDelayValue) / (speed != 0f ? speed : 1f);
            }
        }

        public bool isPlaying { get { return Started && !paused && float.IsPositiveInfinity(stoppedAt) && Elapsed < EndOfLife; } }

        void Command() {
            if (!commanded) {
                started = playOnAwakeFlag;
                startedAt = createdAt;
                commanded = true;
            }
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren) {
            if (!withChildren) return new[] { this };
            return GetComponentsInChildren<ParticleSystem>(true);
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren) {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.PlaySelf();
        }
        void PlaySelf() {
            Command();
            if (paused) {
                startedAt = Time.time - (pausedAt - startedAt);
                paused = false;
            } else if (!isPlaying) {
                startedAt = Time.time;
            }
            started = true;
            stoppedAt = float.PositiveInfinity;
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) {
            foreach (ParticleSystem ps in Systems(withChildren)) {
                ps.Command();
                if (ps.started && float.IsPositiveInfinity(ps.stoppedAt)) ps.stoppedAt = ps.paused ? ps.pausedAt : Time.time;
                ps.paused = false;
            }
        }

        /// <summary>Fast-forwards by t seconds and leaves the system paused, as Unity does.</summary>
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
        public void Simulate(float t, bool withChildren, bool restart) {
            foreach (ParticleSystem ps in Systems(withChildren)) {
                ps.Command();
                float position = restart || !ps.started ? 0f : ps.Elapsed;
                ps.started = true;
                ps.stoppedAt = float.PositiveInfinity;
                ps.paused = true;
                ps.pausedAt = Time.time;
                ps.startedAt = Time.time - (position + t) / (ps.speed != 0f ? ps.speed : 1f);
            }
        }

        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { }

        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) {
            foreach (ParticleSystem ps in Systems(withChildren)) {
                if (ps.Started && ps.Elapsed < ps.EndOfLife) return true;
            }
            return false;
        }
    }
}
