// Stand-in for the Unity engine: the host's side of animation (what an animator controller asset and clips do in Unity).
namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>The length in seconds of an Animator state the host gave no length (1, also after Start).</summary>
        internal static float DefaultAnimatorStateLength { get; set; } = 1f;

        /// <summary>Attaches a StateMachineBehaviour (e.g. from ScriptableObject.CreateInstance) to a state of an Animator; returns it.</summary>
        public static T AttachStateBehaviour<T>(Animator animator, string stateName, T behaviour) where T : StateMachineBehaviour
        {
            animator.EngineAttach(stateName, behaviour);
            return behaviour;
        }

        /// <summary>Moves an Animator to a state from its start: OnStateExit on the old state's behaviours, then OnStateEnter on the new one's.</summary>
        public static void SetAnimatorState(Animator animator, string stateName)
        {
            animator.EngineSetState(stateName);
        }

        /// <summary>Gives a state of an Animator its length in seconds (its clip's length; normalizedTime advances by dt * speed / length).</summary>
        public static void SetAnimatorStateLength(Animator animator, string stateName, float seconds)
        {
            animator.EngineSetStateLength(stateName, seconds);
        }

        /// <summary>Gives an AnimationClip its length in seconds, as its curves would in Unity.</summary>
        public static void SetClipLength(AnimationClip clip, float seconds)
        {
            clip.length = seconds;
        }
    }
}
