// Stand-in for the Unity engine: animation clips (a name, a length and a frame rate; no curves are kept).
namespace UnityEngine
{
    /// <summary>
    /// A new clip is empty (length 0, 60 frames a second). The host gives a clip its length with
    /// EngineHost.SetClipLength, as the clip's curves would in Unity.
    /// </summary>
    public sealed class AnimationClip : Object
    {
        public AnimationClip()
        {
            frameRate = 60f;
        }

        /// <summary>
        /// In seconds.
        /// </summary>
        public float length { get; internal set; }

        public float frameRate { get; set; }
    }
}
