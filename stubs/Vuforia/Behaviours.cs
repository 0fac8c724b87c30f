// Stand-in for the Vuforia SDK: the AR camera's component bases that the game's Vuforia/ scripts derive from.
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// The AR camera. It holds the platform player that the game's VuforiaBehaviour picks; there
    /// is no camera feed here.
    /// </summary>
    public abstract class VuforiaAbstractBehaviour : MonoBehaviour
    {
        IUnityPlayer player;

        protected virtual void Awake()
        {
        }

        public void SetUnityPlayerImplementation(IUnityPlayer implementation)
        {
            player = implementation;
        }
    }

    /// <summary>Set up by the AR camera in its Awake; nothing to start here.</summary>
    public class ComponentFactoryStarterBehaviour : MonoBehaviour
    {
    }

    /// <summary>Draws a model's wireframe over a found target; here a component that is only switched on and off.</summary>
    public class WireframeBehaviour : MonoBehaviour
    {
    }

    /// <summary>Base of the game's BackgroundPlaneBehaviour (the plane showing the camera feed).</summary>
    public abstract class BackgroundPlaneAbstractBehaviour : MonoBehaviour
    {
    }

    /// <summary>Base of the game's CloudRecoBehaviour (cloud recognition, not used here).</summary>
    public abstract class CloudRecoAbstractBehaviour : MonoBehaviour
    {
    }

    /// <summary>Base of the game's VideoBackgroundBehaviour (renders the camera feed).</summary>
    public abstract class VideoBackgroundAbstractBehaviour : MonoBehaviour
    {
    }

    /// <summary>Base of the game's VideoBackgroundManager.</summary>
    public abstract class VideoBackgroundManagerAbstractBehaviour : MonoBehaviour
    {
    }

    /// <summary>Base of the game's WebCamBehaviour (the editor's webcam feed).</summary>
    public abstract class WebCamAbstractBehaviour : MonoBehaviour
    {
    }
}
