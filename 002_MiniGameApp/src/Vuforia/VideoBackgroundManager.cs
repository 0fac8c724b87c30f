using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This object manages the native video background rendering.
    /// </summary>
    /// <remarks>
    /// You may use this instead of the VideoBackgroundBehaviour script.
    /// This object contains no rendering components and should be
    /// present exactly once per scene.\n\n
    /// This component has been implemented as a singleton.
    /// Access it like this: VideoBackgroundManager.Instance
    /// </remarks>
    public class VideoBackgroundManager : VideoBackgroundManagerAbstractBehaviour
    {
        private static VideoBackgroundManager mInstance = null;

        public static VideoBackgroundManager Instance
        {   
            get 
            {
                if (mInstance == null)
                {
                    // Found on first access and then cached. While the scene has no
                    // VideoBackgroundManager this returns null, and the search repeats on every
                    // access.
                    mInstance = FindObjectOfType<VideoBackgroundManager>();
                }
                return mInstance;
            }
        }
    }
}
