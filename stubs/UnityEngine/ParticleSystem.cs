// Stand-in for UnityEngine.ParticleSystem and the modules the game touches: inert, emits nothing, holds values; own code written from the game's calls.
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public class ParticleSystem : Component
    {
        // Module values live on the system; the module structs forward to them, as in Unity.
        internal float m_Duration = 5f;
        internal bool m_Loop = true;
        internal MinMaxCurve m_StartDelay = 0f;
        internal MinMaxCurve m_StartLifetime = 5f;
        internal MinMaxCurve m_StartSpeed = 5f;
        internal MinMaxCurve m_StartSize = 1f;
        internal MinMaxCurve m_StartRotation = 0f;
        internal MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        internal float m_SimulationSpeed = 1f;
        internal bool m_PlayOnAwake = true;
        internal int m_MaxParticles = 1000;
        internal bool m_EmissionEnabled = true;
        internal MinMaxCurve m_RateOverTime = 10f;
        internal MinMaxCurve m_RateOverDistance = 0f;

        private bool m_Playing;
        private bool m_Paused;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public bool isPlaying { get { return m_Playing; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !m_Playing && !m_Paused; } }
        public bool isEmitting { get { return m_Playing; } }
        /// <summary>
        /// Always 0 in this stub, because nothing is ever emitted; Unity returns the number of live
        /// particles.
        /// </summary>
        public int particleCount { get { return 0; } }
        public float time { get; set; }

        public float duration { get { return m_Duration; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float startDelay { get { return m_StartDelay.constant; } set { m_StartDelay = value; } }
        public float startLifetime { get { return m_StartLifetime.constant; } set { m_StartLifetime = value; } }
        public float startSpeed { get { return m_StartSpeed.constant; } set { m_StartSpeed = value; } }
        public float startSize { get { return m_StartSize.constant; } set { m_StartSize = value; } }
        public float startRotation { get { return m_StartRotation.constant; } set { m_StartRotation = value; } }
        public Color startColor { get { return m_StartColor.color; } set { m_StartColor = value; } }
        public float playbackSpeed { get { return m_SimulationSpeed; } set { m_SimulationSpeed = value; } }

        public void Play() { Play(true); }

        /// <summary>
        /// withChildren is ignored here, so child systems are not played as they are in Unity;
        /// playing also clears the paused flag.
        /// </summary>
        public void Play(bool withChildren)
        {
            m_Playing = true;
            m_Paused = false;
        }

        public void Pause() { Pause(true); }

        /// <summary>
        /// withChildren is ignored here, so child systems are not paused as they are in Unity.
        /// </summary>
        public void Pause(bool withChildren)
        {
            if (m_Playing)
            {
                m_Playing = false;
                m_Paused = true;
            }
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }

        /// <summary>
        /// Both withChildren and stopBehavior are ignored, and isPlaying turns false at once. In
        /// Unity, StopEmitting lets the existing particles finish first, and StopEmittingAndClear
        /// removes them.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            m_Playing = false;
            m_Paused = false;
        }

        /// <summary>
        /// Clear and Emit have empty bodies in this stub. Unity's Emit spawns count particles at
        /// once, and since no particles exist here, Clear has nothing to remove.
        /// </summary>
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }
        public bool IsAlive() { return m_Playing; }
        public bool IsAlive(bool withChildren) { return m_Playing; }

        /// <summary>Advances the clock (restart rewinds it first); leaves the system paused, as Unity does.</summary>
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            if (restart) time = 0f;
            time += t;
            m_Playing = false;
            m_Paused = true;
        }

        /// <summary>
        /// fixedTimeStep is ignored. Like the other overloads, this call only moves time and
        /// simulates no particles.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep) { Simulate(t, withChildren, restart); }

        [Serializable]
        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
                constantMin = constant;
                constantMax = constant;
                curveMultiplier = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                constant = max;
                constantMin = min;
                constantMax = max;
                curveMultiplier = max;
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }

            public MinMaxGradient(Color color)
            {
                this.color = color;
                colorMin = color;
                colorMax = color;
            }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system) { m_System = system; }

            /// <summary>
            /// Setting duration has no check here for a system that is still playing; Unity reports
            /// an error in that case.
            /// </summary>
            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public bool playOnAwake { get { return m_System.m_PlayOnAwake; } set { m_System.m_PlayOnAwake = value; } }
            public int maxParticles { get { return m_System.m_MaxParticles; } set { m_System.m_MaxParticles = value; } }
            public float simulationSpeed { get { return m_System.m_SimulationSpeed; } set { m_System.m_SimulationSpeed = value; } }
            public MinMaxCurve startDelay { get { return m_System.m_StartDelay; } set { m_System.m_StartDelay = value; } }
            public float startDelayMultiplier { get { return m_System.m_StartDelay.constant; } set { m_System.m_StartDelay = value; } }
            public MinMaxCurve startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
            public float startLifetimeMultiplier { get { return m_System.m_StartLifetime.constant; } set { m_System.m_StartLifetime = value; } }
            public MinMaxCurve startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
            public float startSpeedMultiplier { get { return m_System.m_StartSpeed.constant; } set { m_System.m_StartSpeed = value; } }
            public MinMaxCurve startSize { get { return m_System.m_StartSize; } set { m_System.m_StartSize = value; } }
            public float startSizeMultiplier { get { return m_System.m_StartSize.constant; } set { m_System.m_StartSize = value; } }
            public MinMaxCurve startRotation { get { return m_System.m_StartRotation; } set { m_System.m_StartRotation = value; } }
            public float startRotationMultiplier { get { return m_System.m_StartRotation.constant; } set { m_System.m_StartRotation = value; } }
            public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system) { m_System = system; }

            public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return m_System.m_RateOverTime; } set { m_System.m_RateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return m_System.m_RateOverTime.constant; } set { m_System.m_RateOverTime = value; } }
            public MinMaxCurve rateOverDistance { get { return m_System.m_RateOverDistance; } set { m_System.m_RateOverDistance = value; } }
            public float rateOverDistanceMultiplier { get { return m_System.m_RateOverDistance.constant; } set { m_System.m_RateOverDistance = value; } }
        }
    }
}
