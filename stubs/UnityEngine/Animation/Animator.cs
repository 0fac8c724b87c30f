// Stand-in for the Unity engine: the Animator (parameters, a current state, state behaviours).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// There is no controller asset, so nothing moves between states by itself: the state is what Play or
    /// the host (EngineHost.SetAnimatorState) last set, on the one layer the game uses (index 0).
    /// Parameters (triggers, bools, ints, floats) are kept, and a trigger stays set until ResetTrigger.
    /// While the Animator is enabled on an active object, each frame advances the state's normalizedTime
    /// by deltaTime * speed / length (lengths default to EngineHost.DefaultAnimatorStateLength) and calls
    /// OnStateUpdate on the state's behaviours. A state change calls OnStateExit on the old state's
    /// behaviours and OnStateEnter on the new one's at once; nothing is ever in transition.
    /// </summary>
    public class Animator : Behaviour
    {
        private class AttachedBehaviour
        {
            public int stateHash;
            public StateMachineBehaviour behaviour;
        }

        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, int> ints = new Dictionary<string, int>();
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private Dictionary<int, string> names = new Dictionary<int, string>();
        private Dictionary<int, AnimationClip> clips = new Dictionary<int, AnimationClip>();
        private List<AttachedBehaviour> behaviours = new List<AttachedBehaviour>();
        private bool hasState;
        private int stateHash;
        private float normalizedTime;

        public float speed { get; set; } = 1f;

        /// <summary>
        /// A state name's hash: the CRC-32 of its UTF-8 bytes, the same for the same name in every run.
        /// </summary>
        internal static int StringToHash(string name)
        {
            return (int)Crc32.Compute(Encoding.UTF8.GetBytes(name ?? ""));
        }

        // ---- parameters ----

        public void SetTrigger(string name)
        {
            bools[name] = true;
        }

        public void ResetTrigger(string name)
        {
            bools[name] = false;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        /// <summary>
        /// A bool parameter, or whether a trigger is set.
        /// </summary>
        public bool GetBool(string name)
        {
            bool v;
            return bools.TryGetValue(name, out v) && v;
        }

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
        }

        public int GetInteger(string name)
        {
            int v;
            return ints.TryGetValue(name, out v) ? v : 0;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        // ---- states ----

        /// <summary>
        /// Switches to the state from its start, unless it is the current state already.
        /// </summary>
        public void Play(string stateName)
        {
            int hash = RememberName(stateName);
            if (!hasState || stateHash != hash)
            {
                EngineChangeState(hash, 0f);
            }
        }

        /// <summary>
        /// Switches the layer (the game only has layer 0) to the state at normalizedTime.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            EngineChangeState(stateNameHash, normalizedTime);
        }

        /// <summary>
        /// The current state; all zero (no name matches) before any state was set.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return Info();
        }

        /// <summary>
        /// Nothing is ever in transition, so there is no next state: all zero.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        /// <summary>
        /// The current state's clip (named after the state, as long as the state);
        /// empty before any state was set.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (!hasState)
            {
                return new AnimatorClipInfo[0];
            }
            AnimationClip clip;
            if (!clips.TryGetValue(stateHash, out clip))
            {
                clip = new AnimationClip();
                clip.name = names.TryGetValue(stateHash, out string stateName) ? stateName : "";
                clip.length = EngineHost.DefaultAnimatorStateLength;
            }
            return new[] { new AnimatorClipInfo(clip) };
        }

        /// <summary>
        /// The first behaviour of type T attached to any state, or null.
        /// </summary>
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (AttachedBehaviour a in behaviours)
            {
                T t = a.behaviour as T;
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        // ---- engine side ----

        private int RememberName(string stateName)
        {
            int hash = StringToHash(stateName);
            names[hash] = stateName;
            return hash;
        }

        private float Length()
        {
            AnimationClip clip;
            return clips.TryGetValue(stateHash, out clip) ? clip.length : EngineHost.DefaultAnimatorStateLength;
        }

        private AnimatorStateInfo Info()
        {
            return hasState ? new AnimatorStateInfo(stateHash, normalizedTime, Length()) : new AnimatorStateInfo();
        }

        private List<StateMachineBehaviour> BehavioursOf(int hash)
        {
            return behaviours.FindAll(a => a.stateHash == hash).ConvertAll(a => a.behaviour);
        }

        /// <summary>
        /// Leaves the current state (OnStateExit) and enters the given one (OnStateEnter) at normalizedTime.
        /// </summary>
        private void EngineChangeState(int hash, float time)
        {
            if (hasState)
            {
                AnimatorStateInfo oldInfo = Info();
                foreach (StateMachineBehaviour b in BehavioursOf(stateHash))
                {
                    b.OnStateExit(this, oldInfo, 0);
                }
            }
            hasState = true;
            stateHash = hash;
            normalizedTime = time;
            AnimatorStateInfo newInfo = Info();
            foreach (StateMachineBehaviour b in BehavioursOf(hash))
            {
                b.OnStateEnter(this, newInfo, 0);
            }
        }

        internal void EngineSetState(string stateName)
        {
            EngineChangeState(RememberName(stateName), 0f);
        }

        internal void EngineAttach(string stateName, StateMachineBehaviour behaviour)
        {
            behaviours.Add(new AttachedBehaviour { stateHash = RememberName(stateName), behaviour = behaviour });
        }

        internal void EngineSetStateLength(string stateName, float seconds)
        {
            var clip = new AnimationClip();
            clip.name = stateName;
            clip.length = seconds;
            clips[RememberName(stateName)] = clip;
        }

        internal override void EngineFrame(float dt)
        {
            if (!hasState)
            {
                return;
            }
            float length = Length();
            if (length > 0f)
            {
                normalizedTime += dt * speed / length;
            }
            AnimatorStateInfo info = Info();
            foreach (StateMachineBehaviour b in BehavioursOf(stateHash))
            {
                b.OnStateUpdate(this, info, 0);
            }
        }

        internal override void EngineCloned()
        {
            base.EngineCloned();
            floats = new Dictionary<string, float>(floats);
            ints = new Dictionary<string, int>(ints);
            bools = new Dictionary<string, bool>(bools);
            names = new Dictionary<int, string>(names);
            clips = new Dictionary<int, AnimationClip>(clips);
            behaviours = behaviours.ConvertAll(a => new AttachedBehaviour { stateHash = a.stateHash, behaviour = a.behaviour.EngineClone() });
        }
    }
}
