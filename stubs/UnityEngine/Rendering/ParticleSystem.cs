// Stand-in for the Unity engine: particle systems (Unity 5 API), counting particles over time; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps its settings and simulates only how many particles are alive: while playing it emits
    /// emissionRate particles a second (after startDelay, for duration seconds, again and again when
    /// looping), Emit adds particles at once, and each particle lives startLifetime seconds. Time
    /// advances with the frames (scaled by playbackSpeed) while the object is active. A system with
    /// playOnAwake starts playing on its first frame unless it was played, stopped or paused before.
    /// Play, Stop, Pause and Clear act on the child systems too unless told otherwise.
    /// </summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        private bool m_Playing;
        private bool m_Paused;
        private bool m_Started;
        private bool m_EmittingDone;
        private float m_Time;
        private float m_DelayLeft;
        private float m_EmitCarry;
        private List<float> m_LifeLeft = new List<float>();

        public float duration { get; set; } = 5f;

        public bool loop { get; set; } = true;

        public bool playOnAwake { get; set; } = true;

        public float startDelay { get; set; }

        public float startLifetime { get; set; } = 5f;

        public float startSpeed { get; set; } = 5f;

        public float startSize { get; set; } = 1f;

        public Color startColor { get; set; } = Color.white;

        public int maxParticles { get; set; } = 1000;

        public float playbackSpeed { get; set; } = 1f;

        /// <summary>
        /// Particles emitted per second while playing (Unity 5).
        /// </summary>
        public float emissionRate { get; set; } = 10f;

        /// <summary>
        /// Whether the system emits over time while playing (Unity 5); Emit works either way.
        /// </summary>
        public bool enableEmission { get; set; } = true;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public bool isPaused
        {
            get { return m_Paused; }
        }

        public bool isStopped
        {
            get { return !m_Playing && !m_Paused; }
        }

        public int particleCount
        {
            get { return m_LifeLeft.Count; }
        }

        /// <summary>
        /// Seconds into the current cycle of duration.
        /// </summary>
        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren)
            {
                return new[] { this };
            }
            return GetComponentsInChildren<ParticleSystem>(true);
        }

        public void Play()
        {
            Play(true);
        }

        /// <summary>
        /// Starts playing from the beginning, or carries on after a pause; playing on goes on.
        /// </summary>
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.PlayOne();
            }
        }

        private void PlayOne()
        {
            m_Started = true;
            if (m_Paused)
            {
                m_Paused = false;
                m_Playing = true;
                return;
            }
            if (m_Playing)
            {
                return;
            }
            m_Playing = true;
            m_EmittingDone = false;
            m_Time = 0f;
            m_DelayLeft = startDelay;
            m_EmitCarry = 0f;
        }

        public void Stop()
        {
            Stop(true);
        }

        /// <summary>
        /// Stops emitting; the particles alive live out their lifetime.
        /// </summary>
        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_Started = true;
                ps.m_Playing = false;
                ps.m_Paused = false;
                ps.m_Time = 0f;
            }
        }

        public void Pause()
        {
            Pause(true);
        }

        /// <summary>
        /// Freezes the system, its particles too, until Play.
        /// </summary>
        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_Started = true;
                if (ps.m_Playing || ps.m_LifeLeft.Count > 0)
                {
                    ps.m_Paused = true;
                    ps.m_Playing = false;
                }
            }
        }

        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Removes all particles alive.
        /// </summary>
        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_LifeLeft.Clear();
            }
        }

        /// <summary>
        /// Adds count particles now (up to maxParticles alive), playing or not.
        /// </summary>
        public void Emit(int count)
        {
            for (int i = 0; i < count && m_LifeLeft.Count < maxParticles; i++)
            {
                m_LifeLeft.Add(startLifetime);
            }
        }

        internal override void EngineFrame(float dt)
        {
            if (!m_Started)
            {
                m_Started = true;
                if (playOnAwake)
                {
                    PlayOne();
                }
            }
            if (m_Paused)
            {
                return;
            }
            Advance(dt * playbackSpeed);
        }

        private void Advance(float dt)
        {
            if (dt <= 0f)
            {
                return;
            }
            for (int i = m_LifeLeft.Count - 1; i >= 0; i--)
            {
                float left = m_LifeLeft[i] - dt;
                if (left <= 0f)
                {
                    m_LifeLeft.RemoveAt(i);
                }
                else
                {
                    m_LifeLeft[i] = left;
                }
            }
            if (!m_Playing)
            {
                return;
            }

            float run = dt;
            if (m_DelayLeft > 0f)
            {
                float used = Math.Min(m_DelayLeft, run);
                m_DelayLeft -= used;
                run -= used;
            }
            while (run > 0f && !m_EmittingDone)
            {
                float untilEnd = duration - m_Time;
                float step = Math.Min(run, Math.Max(untilEnd, 0f));
                if (enableEmission && emissionRate > 0f)
                {
                    m_EmitCarry += emissionRate * step;
                    int whole = (int)Math.Floor(m_EmitCarry);
                    m_EmitCarry -= whole;
                    Emit(whole);
                }
                m_Time += step;
                run -= step;
                if (m_Time >= duration)
                {
                    if (loop && duration > 0f)
                    {
                        m_Time -= duration;
                    }
                    else
                    {
                        m_Time = duration;
                        m_EmittingDone = true;
                    }
                }
            }
            if (m_EmittingDone && m_LifeLeft.Count == 0)
            {
                m_Playing = false;
                m_Time = 0f;
            }
        }

        internal override void EngineCloned()
        {
            base.EngineCloned();
            m_LifeLeft = new List<float>(m_LifeLeft);
        }
    }

    /// <summary>
    /// The renderer that comes with every particle system (its sorting and materials are kept).
    /// </summary>
    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
