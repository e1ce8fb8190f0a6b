// Stand-in for the Unity engine (UnityEngine): Light and ParticleSystem (with its main and emission modules).
// Nothing is drawn; the particle count follows Play/Stop/Emit, the emission rate and the start lifetime.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public enum LightType { Spot, Directional, Point, Area }
    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = new Color(1f, 1f, 1f, 1f);
        public float intensity = 1f, range = 10f, spotAngle = 30f, shadowStrength = 1f, bounceIntensity = 1f;
        public LightShadows shadows;
        public int cullingMask = -1;
    }

    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constant, constantMin, constantMax, curveMultiplier;
            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; this.constant = constantMin = constantMax = curveMultiplier = constant; }
            public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constant = curveMultiplier = max; constantMin = min; constantMax = max; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
            internal float Max => mode == ParticleSystemCurveMode.TwoConstants ? constantMax : constant;
        }
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color color, colorMin, colorMax;
            public MinMaxGradient(Color color) { mode = ParticleSystemGradientMode.Color; this.color = colorMin = colorMax = color; }
            public MinMaxGradient(Color min, Color max) { mode = ParticleSystemGradientMode.TwoColors; color = colorMax = max; colorMin = min; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
        // Modules are views that write through to their system, as in Unity.
        public struct MainModule
        {
            readonly ParticleSystem s;
            internal MainModule(ParticleSystem s) { this.s = s; }
            public float duration { get => s.m_duration; set => s.m_duration = value; }
            public bool loop { get => s.m_loop; set => s.m_loop = value; }
            public bool playOnAwake { get => s.m_playOnAwake; set => s.m_playOnAwake = value; }
            public MinMaxCurve startLifetime { get => s.m_lifetime; set => s.m_lifetime = value; }
            public MinMaxCurve startSpeed { get => s.m_speed; set => s.m_speed = value; }
            public MinMaxCurve startSize { get => s.m_size; set => s.m_size = value; }
            public MinMaxCurve startDelay { get => s.m_delay; set => s.m_delay = value; }
            public MinMaxGradient startColor { get => s.m_color; set => s.m_color = value; }
            public int maxParticles { get => s.m_max; set => s.m_max = value; }
            public float simulationSpeed { get => s.m_simSpeed; set => s.m_simSpeed = value; }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem s;
            internal EmissionModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get => s.m_emit; set => s.m_emit = value; }
            public MinMaxCurve rateOverTime { get => s.m_rate; set => s.m_rate = value; }
        }

        float m_duration = 5f, m_simSpeed = 1f;
        bool m_loop = true, m_playOnAwake = true, m_emit = true;
        MinMaxCurve m_lifetime = 5f, m_speed = 5f, m_size = 1f, m_delay = 0f, m_rate = 10f;
        MinMaxGradient m_color = new Color(1f, 1f, 1f, 1f);
        int m_max = 1000;
        bool playing, paused, stopped = true;
        float playStart, stopTime, clearTime = float.NegativeInfinity;
        List<float> deaths = new List<float>(); // end times of particles made by Emit

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public float startSize { get => m_size.constant; set => m_size = value; }
        public float startLifetime { get => m_lifetime.constant; set => m_lifetime = value; }
        public float startSpeed { get => m_speed.constant; set => m_speed = value; }
        public Color startColor { get => m_color.color; set => m_color = value; }
        public float emissionRate { get => m_rate.constant; set => m_rate = value; }
        public bool enableEmission { get => m_emit; set => m_emit = value; }
        public int maxParticles { get => m_max; set => m_max = value; }
        public bool loop { get => m_loop; set => m_loop = value; }
        public bool playOnAwake { get => m_playOnAwake; set => m_playOnAwake = value; }
        public float duration => m_duration;
        public float playbackSpeed { get => m_simSpeed; set => m_simSpeed = value; }

        static float Now => Time.time;
        /// <summary>
        /// startDelay and simulationSpeed are stored but never read: emission starts at Play and
        /// runs at the pace of Time.time, whereas Unity delays emission by startDelay and scales it
        /// by simulationSpeed.
        /// </summary>
        float EmitEnd => stopped ? stopTime : m_loop ? float.PositiveInfinity : playStart + m_duration;
        public float time => playing || paused ? Math.Min(Now - playStart, m_loop ? float.MaxValue : m_duration) : 0f;
        public int particleCount
        {
            get
            {
                float now = Now, life = m_lifetime.Max, n = 0f;
                float from = Math.Max(Math.Max(playStart, now - life), clearTime), to = Math.Min(now, EmitEnd);
                // The count is the rate times the emission window, using the maximum of a
                // two-constant rate and lifetime and capped by maxParticles; Unity simulates each
                // particle, so its counts differ.
                if (m_emit && to > from) n = m_rate.Max * (to - from);
                foreach (float d in deaths) if (d > now) n++;
                return (int)Math.Min(n, m_max);
            }
        }
        public bool isEmitting => playing && !paused && Now < EmitEnd;
        public bool isPlaying => playing && !paused && (Now < EmitEnd || particleCount > 0);
        public bool isPaused => paused;
        public bool isStopped => !isPlaying && !paused && particleCount == 0;
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren)
        {
            foreach (var p in Family(withChildren)) if (p.isEmitting || p.particleCount > 0) return true;
            return false;
        }

        IEnumerable<ParticleSystem> Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var p in Family(withChildren))
            {
                if (p.paused) { p.paused = false; continue; }
                if (p.playing && !p.stopped) continue;
                p.playing = true; p.stopped = false; p.playStart = Now;
            }
        }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var p in Family(withChildren))
            {
                if (!p.stopped) { p.stopped = true; p.stopTime = Math.Min(Now, p.EmitEnd); }
                p.playing = p.paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.Clear(false);
            }
        }
        public void Pause() => Pause(true);
        /// <summary>
        /// Pausing only sets a flag here: particleCount keeps advancing with Time.time while
        /// paused, whereas Unity freezes the particles.
        /// </summary>
        public void Pause(bool withChildren) { foreach (var p in Family(withChildren)) if (p.playing) p.paused = true; }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (var p in Family(withChildren)) { p.deaths.Clear(); p.clearTime = Now; } }
        public void Emit(int count)
        {
            float now = Now;
            deaths.RemoveAll(d => d <= now);
            for (int i = 0; i < count; i++) deaths.Add(now + m_lifetime.Max);
        }
        public void Simulate(float t) => Simulate(t, true, true);
        public void Simulate(float t, bool withChildren, bool restart = true)
        {
            foreach (var p in Family(withChildren))
            {
                p.playing = p.paused = true; p.stopped = false;
                p.playStart = restart ? Now - t : p.playStart - t;
            }
        }
    }
}
