// Stand-in for the Unity engine: particle systems (Unity 5 API), counting particles over time; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Simulates only how many particles are alive: while playing it emits emissionRate particles a
    /// second, Emit adds particles at once, and each particle lives five seconds (at most a thousand
    /// alive). Time advances with the frames while the object is active. A system with playOnAwake
    /// starts playing on its first frame unless it was played, stopped or paused before. Play, Stop and
    /// Pause act on the child systems too.
    /// </summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        private const float Lifetime = 5f;
        private const int MaxParticles = 1000;

        private bool playing;
        private bool paused;
        private bool begun;
        private float emitCarry;
        private List<float> lifeLeft = new List<float>();

        public bool playOnAwake { get; set; } = true;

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
            get { return playing; }
        }

        public int particleCount
        {
            get { return lifeLeft.Count; }
        }

        /// <summary>
        /// Starts playing, or carries on after a pause.
        /// </summary>
        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.PlayOne();
            }
        }

        private void PlayOne()
        {
            begun = true;
            if (!playing && !paused)
            {
                emitCarry = 0f;
            }
            paused = false;
            playing = true;
        }

        /// <summary>
        /// Stops emitting; the particles alive live out their lifetime.
        /// </summary>
        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.begun = true;
                ps.playing = false;
                ps.paused = false;
            }
        }

        /// <summary>
        /// Freezes the system, its particles too, until Play.
        /// </summary>
        public void Pause()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.begun = true;
                if (ps.playing || ps.lifeLeft.Count > 0)
                {
                    ps.paused = true;
                    ps.playing = false;
                }
            }
        }

        /// <summary>
        /// Adds count particles now (up to the most alive), playing or not.
        /// </summary>
        public void Emit(int count)
        {
            for (int i = 0; i < count && lifeLeft.Count < MaxParticles; i++)
            {
                lifeLeft.Add(Lifetime);
            }
        }

        internal override void EngineFrame(float dt)
        {
            if (!begun)
            {
                begun = true;
                if (playOnAwake)
                {
                    PlayOne();
                }
            }
            if (paused || dt <= 0f)
            {
                return;
            }
            for (int i = lifeLeft.Count - 1; i >= 0; i--)
            {
                lifeLeft[i] -= dt;
                if (lifeLeft[i] <= 0f)
                {
                    lifeLeft.RemoveAt(i);
                }
            }
            if (playing && enableEmission && emissionRate > 0f)
            {
                emitCarry += emissionRate * dt;
                int whole = (int)Math.Floor(emitCarry);
                emitCarry -= whole;
                Emit(whole);
            }
        }

        internal override void EngineCloned()
        {
            base.EngineCloned();
            lifeLeft = new List<float>(lifeLeft);
        }
    }

    /// <summary>
    /// The renderer that comes with every particle system (its sorting and materials are kept).
    /// </summary>
    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
