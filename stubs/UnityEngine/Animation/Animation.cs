// Stand-in for the Unity engine: the legacy Animation component and its AnimationStates (named clips played over time).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds a state per added clip. Nothing is drawn or sampled: a playing state's time advances each
    /// frame by deltaTime while the component is enabled on an active object, and weights fade as Blend
    /// asked. A state stops and rewinds when it reaches the clip's length. The default clip starts on
    /// the first frame unless something was played before.
    /// </summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        private const float BlendSeconds = 0.3f;

        private List<AnimationState> states = new List<AnimationState>();
        private bool started;

        public AnimationClip clip { get; set; }

        /// <summary>
        /// The state of that name, or null.
        /// </summary>
        public AnimationState this[string name]
        {
            get { return states.Find(s => s.name == name); }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(clip, newName));
        }

        public int GetClipCount()
        {
            return states.Count;
        }

        /// <summary>
        /// Plays the default clip at full weight (adding a state for it when it has none) and stops the
        /// others; a state already playing is not rewound.
        /// </summary>
        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            AnimationState state = states.Find(s => s.clip == clip);
            if (state == null)
            {
                AddClip(clip, clip.name);
                state = this[clip.name];
            }
            started = true;
            foreach (AnimationState s in states)
            {
                if (s != state && s.enabled)
                {
                    s.StopAndRewind();
                }
            }
            state.enabled = true;
            state.weight = 1f;
            return true;
        }

        /// <summary>
        /// Plays the named state (from weight 0 when it was not playing) and moves its weight to 1 over
        /// 0.3 seconds; the other states are left as they are.
        /// </summary>
        public void Blend(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                return;
            }
            started = true;
            if (!state.enabled)
            {
                state.enabled = true;
                state.weight = 0f;
            }
            state.FadeTo(1f, BlendSeconds);
        }

        /// <summary>
        /// Applies the states' current times and weights to the object; there are no curves to apply.
        /// </summary>
        public void Sample()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(states).GetEnumerator();
        }

        internal override void EngineFrame(float dt)
        {
            if (!started)
            {
                started = true;
                Play();
            }
            foreach (AnimationState s in states.ToArray())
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
            states = states.ConvertAll(s => s.Copy());
        }
    }

    /// <summary>
    /// One clip in an Animation component: whether it plays, its time and weight.
    /// </summary>
    public sealed class AnimationState
    {
        private float currentWeight;
        private bool fading;
        private float fadeTarget;
        private float fadeRate;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        public AnimationClip clip { get; private set; }

        public string name { get; set; }

        /// <summary>
        /// Whether the state plays.
        /// </summary>
        internal bool enabled;

        /// <summary>
        /// Seconds into the clip.
        /// </summary>
        internal float time;

        /// <summary>
        /// The blend weight; setting it ends a fade started by Blend.
        /// </summary>
        public float weight
        {
            get { return currentWeight; }
            set
            {
                currentWeight = value;
                fading = false;
            }
        }

        /// <summary>
        /// time / length (0 for an empty clip).
        /// </summary>
        public float normalizedTime
        {
            get { return clip.length > 0f ? time / clip.length : 0f; }
            set { time = value * clip.length; }
        }

        internal void StopAndRewind()
        {
            enabled = false;
            time = 0f;
            fading = false;
        }

        internal void FadeTo(float target, float fadeLength)
        {
            fading = true;
            fadeTarget = target;
            fadeRate = Math.Abs(target - currentWeight) / fadeLength;
        }

        internal void Advance(float dt)
        {
            if (fading)
            {
                float step = fadeRate * dt;
                currentWeight = currentWeight < fadeTarget ? Math.Min(currentWeight + step, fadeTarget) : Math.Max(currentWeight - step, fadeTarget);
                fading = currentWeight != fadeTarget;
            }
            time += dt;
            if (time >= clip.length)
            {
                StopAndRewind();
            }
        }

        internal AnimationState Copy()
        {
            return new AnimationState(clip, name)
            {
                enabled = enabled,
                weight = weight,
                time = time
            };
        }
    }
}
