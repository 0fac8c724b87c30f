using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A custom handler that derives from VideoBackgroundAbstractBehaviour
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class VideoBackgroundBehaviour : VideoBackgroundAbstractBehaviour {}
}
