// Stand-in for the Unity engine: the Animator (parameters, a current state per layer, state behaviours).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// There is no controller asset, so nothing moves between states by itself: the state of a layer is
    /// what Play/CrossFade or the host (EngineHost.SetAnimatorState) last set. Parameters (triggers,
    /// bools, ints, floats) are kept, and a trigger stays set until ResetTrigger. While the Animator is
    /// enabled on an active object, each frame advances every layer's normalizedTime by
    /// deltaTime * speed / length (lengths default to EngineHost.DefaultAnimatorStateLength) and calls
    /// OnStateUpdate on the current states' behaviours. A state change calls OnStateExit on the old
    /// state's behaviours and OnStateEnter on the new one's at once. CrossFade switches at once, like
    /// Play; nothing is ever in transition.
    /// </summary>
    public class Animator : Behaviour
    {
        private class LayerState
        {
            public bool hasState;
            public string stateName;
            public int shortNameHash;
            public int fullPathHash;
            public float normalizedTime;
        }

        private class AttachedBehaviour
        {
            public int layer;
            public int shortNameHash;
            public StateMachineBehaviour behaviour;
        }

        private Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        private Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private Dictionary<int, string> m_Names = new Dictionary<int, string>();
        private Dictionary<int, AnimationClip> m_Clips = new Dictionary<int, AnimationClip>();
        private List<LayerState> m_Layers = new List<LayerState> { new LayerState() };
        private List<AttachedBehaviour> m_Behaviours = new List<AttachedBehaviour>();

        public float speed { get; set; } = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>
        /// Unity's name hash (CRC-32 of the UTF-8 name), the same for the same name in every run.
        /// </summary>
        public static int StringToHash(string name)
        {
            return (int)Crc32.Compute(Encoding.UTF8.GetBytes(name ?? ""));
        }

        // ---- parameters ----

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void SetTrigger(int id)
        {
            m_Bools[id] = true;
        }

        public void ResetTrigger(string name)
        {
            ResetTrigger(StringToHash(name));
        }

        public void ResetTrigger(int id)
        {
            m_Bools[id] = false;
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            m_Bools[id] = value;
        }

        /// <summary>
        /// A bool parameter, or whether a trigger is set.
        /// </summary>
        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }

        public bool GetBool(int id)
        {
            bool v;
            return m_Bools.TryGetValue(id, out v) && v;
        }

        public void SetInteger(string name, int value)
        {
            SetInteger(StringToHash(name), value);
        }

        public void SetInteger(int id, int value)
        {
            m_Ints[id] = value;
        }

        public int GetInteger(string name)
        {
            return GetInteger(StringToHash(name));
        }

        public int GetInteger(int id)
        {
            int v;
            return m_Ints.TryGetValue(id, out v) ? v : 0;
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(StringToHash(name), value);
        }

        public void SetFloat(int id, float value)
        {
            m_Floats[id] = value;
        }

        public float GetFloat(string name)
        {
            return GetFloat(StringToHash(name));
        }

        public float GetFloat(int id)
        {
            float v;
            return m_Floats.TryGetValue(id, out v) ? v : 0f;
        }

        // ---- states ----

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        /// <summary>
        /// Switches the layer (0 for -1) to the state at normalizedTime (0 when not given). Without a
        /// time, playing the current state again leaves it running.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            RememberName(stateName);
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        public void Play(int stateNameHash)
        {
            Play(stateNameHash, -1, float.NegativeInfinity);
        }

        public void Play(int stateNameHash, int layer)
        {
            Play(stateNameHash, layer, float.NegativeInfinity);
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            int index = layer < 0 ? 0 : layer;
            LayerState current = Layer(index);
            bool timeGiven = !float.IsNegativeInfinity(normalizedTime);
            if (!timeGiven && current.hasState
                && (current.shortNameHash == stateNameHash || current.fullPathHash == stateNameHash))
            {
                return;
            }
            EngineChangeState(index, stateNameHash, timeGiven ? normalizedTime : 0f);
        }

        public void CrossFade(string stateName, float transitionDuration)
        {
            CrossFade(stateName, transitionDuration, -1, float.NegativeInfinity);
        }

        public void CrossFade(string stateName, float transitionDuration, int layer)
        {
            CrossFade(stateName, transitionDuration, layer, float.NegativeInfinity);
        }

        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
        {
            Play(stateName, layer, normalizedTime);
        }

        public void CrossFade(int stateNameHash, float transitionDuration)
        {
            CrossFade(stateNameHash, transitionDuration, -1, float.NegativeInfinity);
        }

        public void CrossFade(int stateNameHash, float transitionDuration, int layer)
        {
            CrossFade(stateNameHash, transitionDuration, layer, float.NegativeInfinity);
        }

        public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime)
        {
            Play(stateNameHash, layer, normalizedTime);
        }

        /// <summary>
        /// The layer's current state; all zero (no name matches) before any state was set.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            CheckLayer(layerIndex);
            return Info(Layer(layerIndex));
        }

        /// <summary>
        /// Nothing is ever in transition, so there is no next state: all zero.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            CheckLayer(layerIndex);
            return new AnimatorStateInfo();
        }

        public bool IsInTransition(int layerIndex)
        {
            CheckLayer(layerIndex);
            return false;
        }

        /// <summary>
        /// The current state's clip (named after the state, as long as the state), at full weight;
        /// empty before any state was set.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            CheckLayer(layerIndex);
            LayerState s = Layer(layerIndex);
            if (!s.hasState)
            {
                return new AnimatorClipInfo[0];
            }
            return new[] { new AnimatorClipInfo(Clip(s.shortNameHash, s.stateName), 1f) };
        }

        /// <summary>
        /// The first behaviour of type T attached to any state, or null.
        /// </summary>
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (AttachedBehaviour a in m_Behaviours)
            {
                T t = a.behaviour as T;
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            var result = new List<T>();
            foreach (AttachedBehaviour a in m_Behaviours)
            {
                T t = a.behaviour as T;
                if (t != null)
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }

        // ---- engine side ----

        private void CheckLayer(int layerIndex)
        {
            if (layerIndex < 0)
            {
                throw new ArgumentOutOfRangeException("layerIndex", "Animator: layer " + layerIndex + " does not exist");
            }
        }

        private LayerState Layer(int index)
        {
            while (m_Layers.Count <= index)
            {
                m_Layers.Add(new LayerState());
            }
            return m_Layers[index];
        }

        private static string LayerName(int layer)
        {
            return layer == 0 ? "Base Layer" : "Layer " + layer;
        }

        private void RememberName(string stateName)
        {
            if (stateName != null)
            {
                m_Names[StringToHash(stateName)] = stateName;
            }
        }

        private AnimationClip Clip(int shortNameHash, string stateName)
        {
            AnimationClip clip;
            if (!m_Clips.TryGetValue(shortNameHash, out clip))
            {
                clip = new AnimationClip();
                clip.name = stateName ?? "";
                clip.length = EngineHost.DefaultAnimatorStateLength;
            }
            return clip;
        }

        private float Length(LayerState s)
        {
            AnimationClip clip;
            return m_Clips.TryGetValue(s.shortNameHash, out clip) ? clip.length : EngineHost.DefaultAnimatorStateLength;
        }

        private AnimatorStateInfo Info(LayerState s)
        {
            if (!s.hasState)
            {
                return new AnimatorStateInfo();
            }
            return new AnimatorStateInfo(s.fullPathHash, s.shortNameHash, s.normalizedTime, Length(s));
        }

        private List<StateMachineBehaviour> BehavioursOf(int layer, int shortNameHash)
        {
            var result = new List<StateMachineBehaviour>();
            foreach (AttachedBehaviour a in m_Behaviours)
            {
                if (a.layer == layer && a.shortNameHash == shortNameHash)
                {
                    result.Add(a.behaviour);
                }
            }
            return result;
        }

        /// <summary>
        /// Leaves the layer's state (OnStateExit) and enters the given one (OnStateEnter) at
        /// normalizedTime. The hash may be a state's short name hash or its full path hash.
        /// </summary>
        internal void EngineChangeState(int layer, int stateHash, float normalizedTime)
        {
            LayerState s = Layer(layer);
            if (s.hasState)
            {
                AnimatorStateInfo oldInfo = Info(s);
                foreach (StateMachineBehaviour b in BehavioursOf(layer, s.shortNameHash))
                {
                    b.OnStateExit(this, oldInfo, layer);
                }
            }

            string stateName = FindName(layer, stateHash);
            s.hasState = true;
            s.stateName = stateName;
            if (stateName != null)
            {
                s.shortNameHash = StringToHash(stateName);
                s.fullPathHash = StringToHash(LayerName(layer) + "." + stateName);
            }
            else
            {
                s.shortNameHash = stateHash;
                s.fullPathHash = stateHash;
            }
            s.normalizedTime = normalizedTime;

            AnimatorStateInfo newInfo = Info(s);
            foreach (StateMachineBehaviour b in BehavioursOf(layer, s.shortNameHash))
            {
                b.OnStateEnter(this, newInfo, layer);
            }
        }

        private string FindName(int layer, int hash)
        {
            string n;
            if (m_Names.TryGetValue(hash, out n))
            {
                return n;
            }
            string prefix = LayerName(layer) + ".";
            foreach (string known in m_Names.Values)
            {
                if (StringToHash(prefix + known) == hash)
                {
                    return known;
                }
            }
            return null;
        }

        internal void EngineSetState(string stateName, int layer, float normalizedTime)
        {
            RememberName(stateName);
            EngineChangeState(layer, StringToHash(stateName), normalizedTime);
        }

        internal void EngineUpdateState(int layer)
        {
            LayerState s = Layer(layer);
            if (!s.hasState)
            {
                return;
            }
            AnimatorStateInfo info = Info(s);
            foreach (StateMachineBehaviour b in BehavioursOf(layer, s.shortNameHash))
            {
                b.OnStateUpdate(this, info, layer);
            }
        }

        internal void EngineAttach(string stateName, StateMachineBehaviour behaviour, int layer)
        {
            RememberName(stateName);
            Layer(layer);
            m_Behaviours.Add(new AttachedBehaviour
            {
                layer = layer,
                shortNameHash = StringToHash(stateName),
                behaviour = behaviour
            });
        }

        internal void EngineSetStateLength(string stateName, float seconds)
        {
            RememberName(stateName);
            var clip = new AnimationClip();
            clip.name = stateName;
            clip.length = seconds;
            m_Clips[StringToHash(stateName)] = clip;
        }

        internal override void EngineFrame(float dt)
        {
            for (int layer = 0; layer < m_Layers.Count; layer++)
            {
                LayerState s = m_Layers[layer];
                if (!s.hasState)
                {
                    continue;
                }
                float length = Length(s);
                if (length > 0f)
                {
                    s.normalizedTime += dt * speed / length;
                }
                EngineUpdateState(layer);
            }
        }

        internal override void EngineCloned()
        {
            base.EngineCloned();
            m_Floats = new Dictionary<int, float>(m_Floats);
            m_Ints = new Dictionary<int, int>(m_Ints);
            m_Bools = new Dictionary<int, bool>(m_Bools);
            m_Names = new Dictionary<int, string>(m_Names);
            m_Clips = new Dictionary<int, AnimationClip>(m_Clips);
            var layers = new List<LayerState>();
            foreach (LayerState s in m_Layers)
            {
                layers.Add(new LayerState
                {
                    hasState = s.hasState,
                    stateName = s.stateName,
                    shortNameHash = s.shortNameHash,
                    fullPathHash = s.fullPathHash,
                    normalizedTime = s.normalizedTime
                });
            }
            m_Layers = layers;
            var behaviours = new List<AttachedBehaviour>();
            foreach (AttachedBehaviour a in m_Behaviours)
            {
                behaviours.Add(new AttachedBehaviour
                {
                    layer = a.layer,
                    shortNameHash = a.shortNameHash,
                    behaviour = a.behaviour.EngineClone()
                });
            }
            m_Behaviours = behaviours;
        }
    }
}
