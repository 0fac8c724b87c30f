// Stand-in for the Unity engine: what an Animator reports about its state (AnimatorStateInfo, AnimatorClipInfo).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private int stateHash;
        private float progress;
        private float seconds;

        internal AnimatorStateInfo(int stateHash, float normalizedTime, float length)
        {
            this.stateHash = stateHash;
            progress = normalizedTime;
            seconds = length;
        }

        /// <summary>
        /// True for the state's name.
        /// </summary>
        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == stateHash;
        }

        public int shortNameHash
        {
            get { return stateHash; }
        }

        /// <summary>
        /// The time in the state, in lengths: the whole part counts the loops done.
        /// </summary>
        public float normalizedTime
        {
            get { return progress; }
        }

        /// <summary>
        /// In seconds.
        /// </summary>
        public float length
        {
            get { return seconds; }
        }
    }

    public struct AnimatorClipInfo
    {
        private AnimationClip playedClip;

        internal AnimatorClipInfo(AnimationClip clip)
        {
            playedClip = clip;
        }

        public AnimationClip clip
        {
            get { return playedClip; }
        }
    }
}
