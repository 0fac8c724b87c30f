// Stand-in for the Unity engine: the base of scripts attached to animator states.
namespace UnityEngine
{
    /// <summary>
    /// The host attaches instances to an Animator's states (EngineHost.AttachStateBehaviour); the
    /// Animator calls OnStateEnter and OnStateExit when the state changes and OnStateUpdate every frame
    /// it is in the state.
    /// </summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        /// <summary>
        /// A copy for a cloned Animator (each Animator has its own behaviours, as in Unity).
        /// </summary>
        internal StateMachineBehaviour EngineClone()
        {
            var copy = (StateMachineBehaviour)MemberwiseClone();
            copy.NewInstanceId();
            return copy;
        }
    }
}
