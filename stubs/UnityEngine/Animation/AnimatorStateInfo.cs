// Stand-in for the Unity engine: what an Animator reports about a layer's state (AnimatorStateInfo, AnimatorClipInfo).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private int m_FullPathHash;
        private int m_ShortNameHash;
        private float m_NormalizedTime;
        private float m_Length;

        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, float normalizedTime, float length)
        {
            m_FullPathHash = fullPathHash;
            m_ShortNameHash = shortNameHash;
            m_NormalizedTime = normalizedTime;
            m_Length = length;
        }

        /// <summary>
        /// True for the state's own name or its "Layer.State" path.
        /// </summary>
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == m_FullPathHash || hash == m_ShortNameHash;
        }

        public int fullPathHash
        {
            get { return m_FullPathHash; }
        }

        public int shortNameHash
        {
            get { return m_ShortNameHash; }
        }

        public int nameHash
        {
            get { return m_FullPathHash; }
        }

        /// <summary>
        /// The time in the state, in lengths: the whole part counts the loops done.
        /// </summary>
        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }

        /// <summary>
        /// In seconds.
        /// </summary>
        public float length
        {
            get { return m_Length; }
        }
    }

    public struct AnimatorClipInfo
    {
        private AnimationClip m_Clip;
        private float m_Weight;

        internal AnimatorClipInfo(AnimationClip clip, float weight)
        {
            m_Clip = clip;
            m_Weight = weight;
        }

        public AnimationClip clip
        {
            get { return m_Clip; }
        }

        public float weight
        {
            get { return m_Weight; }
        }
    }
}
