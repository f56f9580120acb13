// Stand-in for UnityEngine: ParticleSystem (Unity 5 API). Nothing is simulated: playback is timed on Time.time
// (alive while playing, for duration + startLifetime when not looping, and startLifetime after Stop); particles
// exist only as emitted or set.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum ParticleSystemSimulationSpace {
        Local = 0,
        World = 1,
        Custom = 2
    }

    public class ParticleSystem : Component {
        public struct Particle {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 axisOfRotation { get; set; }
            public float rotation { get; set; }
            public float angularVelocity { get; set; }
            public float startSize { get; set; }
            public float size { get { return startSize; } set { startSize = value; } }
            public Color32 startColor { get; set; }
            public Color32 color { get { return startColor; } set { startColor = value; } }
            public float remainingLifetime { get; set; }
            public float lifetime { get { return remainingLifetime; } set { remainingLifetime = value; } }
            public float startLifetime { get; set; }
            public uint randomSeed { get; set; }
            public Color32 GetCurrentColor(ParticleSystem system) { return startColor; }
            public float GetCurrentSize(ParticleSystem system) { return startSize; }
        }

        public struct MinMaxCurve {
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public MinMaxCurve(float constant) : this() { this.constant = constant; constantMin = constant; constantMax = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient {
            public Color color { get; set; }
            public MinMaxGradient(Color color) : this() { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct MainModule {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float duration { get { return system.duration; } set { system.duration = value; } }
            public bool loop { get { return system.loop; } set { system.loop = value; } }
            public bool playOnAwake { get { return system.playOnAwake; } set { system.playOnAwake = value; } }
            public MinMaxCurve startDelay { get { return system.startDelay; } set { system.startDelay = value.constant; } }
            public MinMaxCurve startLifetime { get { return system.startLifetime; } set { system.startLifetime = value.constant; } }
            public MinMaxCurve startSpeed { get { return system.startSpeed; } set { system.startSpeed = value.constant; } }
            public MinMaxCurve startSize { get { return system.startSize; } set { system.startSize = value.constant; } }
            public MinMaxCurve startRotation { get { return system.startRotation; } set { system.startRotation = value.constant; } }
            public MinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value.color; } }
            public MinMaxCurve gravityModifier { get { return system.gravityModifier; } set { system.gravityModifier = value.constant; } }
            public float simulationSpeed { get { return system.playbackSpeed; } set { system.playbackSpeed = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return system.simulationSpace; } set { system.simulationSpace = value; } }
            public int maxParticles { get { return system.maxParticles; } set { system.maxParticles = value; } }
        }

        public struct EmissionModule {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get { return system.enableEmission; } set { system.enableEmission = value; } }
            public MinMaxCurve rate { get { return system.emissionRate; } set { system.emissionRate = value.constant; } }
            public MinMaxCurve rateOverTime { get { return system.emissionRate; } set { system.emissionRate = value.constant; } }
        }

        [SerializeField] float lengthInSec = 5f;
        [SerializeField] bool looping = true;
        [SerializeField] bool playOnAwakeFlag = true;
        [SerializeField] float startDelayValue;
        [SerializeField] float startLifetimeValue = 5f;
        [SerializeField] float startSpeedValue = 5f;
        [SerializeField] float startSizeValue = 1f;
        [SerializeField] float startRotationValue;
        [SerializeField] Color startColorValue = Color.white;
        [SerializeField] float gravityModifierValue;
        [SerializeField] float speed = 1f;
        [SerializeField] int maxNumParticles = 1000;
        [SerializeField] ParticleSystemSimulationSpace moveWithTransform = ParticleSystemSimulationSpace.Local;
        [SerializeField] bool emissionEnabled = true;
        [SerializeField] float emissionRateValue = 10f;
        [SerializeField] uint randomSeedValue;

        // Playback: started at startedAt (Time.time), position kept in pausedAt while paused, stoppedAt after Stop.
        bool started;
        bool commanded;
        bool paused;
        float startedAt;
        float pausedAt;
        float stoppedAt = float.PositiveInfinity;
        readonly float createdAt = Time.time;
        List<Particle> particles = new List<Particle>();

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public float duration { get { return lengthInSec; } set { lengthInSec = value; } }
        public bool loop { get { return looping; } set { looping = value; } }
        public bool playOnAwake { get { return playOnAwakeFlag; } set { playOnAwakeFlag = value; } }
        public float startDelay { get { return startDelayValue; } set { startDelayValue = value; } }
        public float startLifetime { get { return startLifetimeValue; } set { startLifetimeValue = value; } }
        public float startSpeed { get { return startSpeedValue; } set { startSpeedValue = value; } }
        public float startSize { get { return startSizeValue; } set { startSizeValue = value; } }
        public float startRotation { get { return startRotationValue; } set { startRotationValue = value; } }
        public Color startColor { get { return startColorValue; } set { startColorValue = value; } }
        public float gravityModifier { get { return gravityModifierValue; } set { gravityModifierValue = value; } }
        public float playbackSpeed { get { return speed; } set { speed = value; } }
        public int maxParticles { get { return maxNumParticles; } set { maxNumParticles = value; } }
        public ParticleSystemSimulationSpace simulationSpace { get { return moveWithTransform; } set { moveWithTransform = value; } }
        public bool enableEmission { get { return emissionEnabled; } set { emissionEnabled = value; } }
        public float emissionRate { get { return emissionRateValue; } set { emissionRateValue = value; } }
        public uint randomSeed { get { return randomSeedValue; } set { randomSeedValue = value; } }
        public int particleCount { get { return particles.Count; } }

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
        public bool isPaused { get { return Started && paused; } }
        public bool isStopped { get { return !IsAlive(false); } }
        public bool isEmitting { get { return isPlaying && emissionEnabled && (looping || Elapsed < lengthInSec + startDelayValue); } }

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

        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) {
            foreach (ParticleSystem ps in Systems(withChildren)) {
                ps.Command();
                if (ps.started && !ps.paused) {
                    ps.paused = true;
                    ps.pausedAt = Time.time;
                }
            }
        }

        /// <summary>Fast-forwards by t seconds and leaves the system paused, as Unity does.</summary>
        public void Simulate(float t) { Simulate(t, true, true); }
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
        public void Clear(bool withChildren) {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.particles.Clear();
        }

        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) {
            foreach (ParticleSystem ps in Systems(withChildren)) {
                if (ps.Started && ps.Elapsed < ps.EndOfLife) return true;
            }
            return false;
        }

        public void Emit(int count) {
            for (int i = 0; i < count && particles.Count < maxNumParticles; i++) {
                Particle p = new Particle();
                p.position = moveWithTransform == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero;
                p.startSize = startSizeValue;
                p.startColor = startColorValue;
                p.rotation = startRotationValue;
                p.startLifetime = startLifetimeValue;
                p.remainingLifetime = startLifetimeValue;
                particles.Add(p);
            }
        }

        public int GetParticles(Particle[] particles) {
            int count = Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size) {
            this.particles = new List<Particle>();
            for (int i = 0; i < size && i < particles.Length; i++) {
                if (particles[i].remainingLifetime > 0f) this.particles.Add(particles[i]);
            }
        }
    }
}
