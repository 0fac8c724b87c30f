// Stand-in for the Unity engine: the legacy Animation component and its AnimationStates (named clips played over time).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds a state per added clip. Nothing is drawn or sampled: a playing state's time advances each
    /// frame by deltaTime * speed while the component is enabled on an active object, and weights fade
    /// as Blend and CrossFade asked. A state whose wrap mode is Once (or Default) stops and rewinds
    /// when it reaches the clip's length; Loop, PingPong and ClampForever play on. With playAutomatically, the default clip starts on the first
    /// frame unless something was played before.
    /// </summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> m_States = new List<AnimationState>();
        private bool m_Started;

        public AnimationClip clip { get; set; }

        public bool playAutomatically { get; set; } = true;

        public WrapMode wrapMode { get; set; }

        /// <summary>
        /// The state of that name, or null.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in m_States)
                {
                    if (s.name == name)
                    {
                        return s;
                    }
                }
                return null;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_States)
                {
                    if (s.enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
            {
                throw new ArgumentNullException("clip");
            }
            AnimationState existing = this[newName];
            if (existing != null)
            {
                m_States.Remove(existing);
            }
            m_States.Add(new AnimationState(this, clip, newName));
        }

        public int GetClipCount()
        {
            return m_States.Count;
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.enabled;
        }

        /// <summary>
        /// Plays the default clip (adding a state for it when it has none).
        /// </summary>
        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            AnimationState state = StateOf(clip);
            if (state == null)
            {
                AddClip(clip, clip.name);
                state = this[clip.name];
            }
            PlayState(state);
            return true;
        }

        /// <summary>
        /// Plays the named state at full weight and stops the others; a state already playing is not
        /// rewound. False when there is no state of that name.
        /// </summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                return false;
            }
            PlayState(state);
            return true;
        }

        public void CrossFade(string animation)
        {
            CrossFade(animation, 0.3f);
        }

        /// <summary>
        /// Plays the named state and fades its weight to 1 over fadeLength seconds while the other
        /// playing states fade to 0 and then stop.
        /// </summary>
        public void CrossFade(string animation, float fadeLength)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                return;
            }
            m_Started = true;
            foreach (AnimationState s in m_States)
            {
                if (s != state && s.enabled)
                {
                    s.FadeTo(0f, fadeLength, true);
                }
            }
            if (!state.enabled)
            {
                state.enabled = true;
                state.weight = 0f;
            }
            state.FadeTo(1f, fadeLength, false);
        }

        public void Blend(string animation)
        {
            Blend(animation, 1f, 0.3f);
        }

        public void Blend(string animation, float targetWeight)
        {
            Blend(animation, targetWeight, 0.3f);
        }

        /// <summary>
        /// Plays the named state (from weight 0 when it was not playing) and moves its weight to
        /// targetWeight over fadeLength seconds; the other states are left as they are.
        /// </summary>
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                return;
            }
            m_Started = true;
            if (!state.enabled)
            {
                state.enabled = true;
                state.weight = 0f;
            }
            state.FadeTo(targetWeight, fadeLength, false);
        }

        private AnimationState StateOf(AnimationClip c)
        {
            foreach (AnimationState s in m_States)
            {
                if (s.clip == c)
                {
                    return s;
                }
            }
            return null;
        }

        private void PlayState(AnimationState state)
        {
            m_Started = true;
            foreach (AnimationState s in m_States)
            {
                if (s != state && s.enabled)
                {
                    s.StopAndRewind();
                }
            }
            state.enabled = true;
            state.weight = 1f;
        }

        /// <summary>
        /// Stops and rewinds every state.
        /// </summary>
        public void Stop()
        {
            m_Started = true;
            foreach (AnimationState s in m_States)
            {
                s.StopAndRewind();
            }
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null)
            {
                s.StopAndRewind();
            }
        }

        /// <summary>
        /// Applies the states' current times and weights to the object; there are no curves to apply.
        /// </summary>
        public void Sample()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(m_States).GetEnumerator();
        }

        internal override void EngineFrame(float dt)
        {
            if (!m_Started)
            {
                m_Started = true;
                if (playAutomatically && clip != null)
                {
                    Play();
                }
            }
            foreach (AnimationState s in m_States.ToArray())
            {
                if (s.enabled)
                {
                    s.Advance(dt);
                }
            }
        }

        internal override void EngineCloned()
        {
            base.EngineCloned();
            var states = new List<AnimationState>();
            foreach (AnimationState s in m_States)
            {
                states.Add(s.CopyFor(this));
            }
            m_States = states;
        }
    }

    /// <summary>
    /// One clip in an Animation component: whether it plays, its time, speed, weight and wrap mode.
    /// </summary>
    public sealed class AnimationState
    {
        private readonly Animation m_Owner;
        private float m_Weight;
        private bool m_Fading;
        private float m_FadeTarget;
        private float m_FadeRate;
        private bool m_StopAfterFade;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            m_Owner = owner;
            this.clip = clip;
            this.name = name;
            speed = 1f;
            wrapMode = clip.wrapMode;
        }

        public AnimationClip clip { get; private set; }

        public string name { get; set; }

        /// <summary>
        /// Whether the state plays.
        /// </summary>
        public bool enabled { get; set; }

        /// <summary>
        /// The blend weight; setting it ends a fade started by Blend or CrossFade.
        /// </summary>
        public float weight
        {
            get { return m_Weight; }
            set
            {
                m_Weight = value;
                m_Fading = false;
            }
        }

        public float speed { get; set; }

        /// <summary>
        /// Seconds into the clip.
        /// </summary>
        public float time { get; set; }

        public float length
        {
            get { return clip.length; }
        }

        /// <summary>
        /// time / length (0 for an empty clip).
        /// </summary>
        public float normalizedTime
        {
            get { return clip.length > 0f ? time / clip.length : 0f; }
            set { time = value * clip.length; }
        }

        public WrapMode wrapMode { get; set; }

        internal void StopAndRewind()
        {
            enabled = false;
            time = 0f;
            m_Fading = false;
        }

        internal void FadeTo(float target, float fadeLength, bool stopWhenDone)
        {
            if (fadeLength <= 0f)
            {
                weight = target;
                if (stopWhenDone && target <= 0f)
                {
                    StopAndRewind();
                }
                return;
            }
            m_Fading = true;
            m_FadeTarget = target;
            m_FadeRate = Math.Abs(target - m_Weight) / fadeLength;
            m_StopAfterFade = stopWhenDone;
        }

        internal void Advance(float dt)
        {
            if (m_Fading)
            {
                float step = m_FadeRate * dt;
                m_Weight = m_Weight < m_FadeTarget ? Math.Min(m_Weight + step, m_FadeTarget) : Math.Max(m_Weight - step, m_FadeTarget);
                if (m_Weight == m_FadeTarget)
                {
                    m_Fading = false;
                    if (m_StopAfterFade && m_FadeTarget <= 0f)
                    {
                        StopAndRewind();
                        return;
                    }
                }
            }
            time += dt * speed;
            WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : m_Owner.wrapMode;
            bool once = mode == WrapMode.Default || mode == WrapMode.Once;
            if (once && (speed >= 0f ? time >= clip.length : time <= 0f))
            {
                StopAndRewind();
            }
        }

        internal AnimationState CopyFor(Animation owner)
        {
            return new AnimationState(owner, clip, name)
            {
                enabled = enabled,
                weight = weight,
                speed = speed,
                time = time,
                wrapMode = wrapMode
            };
        }
    }
}
