/*
 * Selects the Vuforia Unity player implementation for the current platform before the base Vuforia
 * behaviour initializes, and gives access to the scene's instance. Awake checks Android, then iOS,
 * then play mode, then the WSA runtime, and keeps a null player if none of these match.
 */
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This component provides a holder for a VuforiaBehaviour
    /// </summary>
    public class VuforiaBehaviour : VuforiaAbstractBehaviour
    {
        // Make VuforiaBehaviour an singleton
        private static VuforiaBehaviour mVuforiaBehaviour = null;

        /// <summary>
        /// The player is set and the factory starter component is added before base.Awake, so both
        /// steps come before the base class's own initialization.
        /// </summary>
        protected override void Awake()
        {
            // Setup appropriate support Unity Player
            IUnityPlayer unityPlayer = new NullUnityPlayer();

            if (Application.platform == RuntimePlatform.Android)
            {
                unityPlayer = new AndroidUnityPlayer();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                unityPlayer = new IOSUnityPlayer();
            }
            else if (VuforiaRuntimeUtilities.IsPlayMode())
            {
                unityPlayer = new PlayModeUnityPlayer();
            }
            else if (VuforiaRuntimeUtilities.IsWSARuntime())
            {
                unityPlayer = new WSAUnityPlayer();
            }

            SetUnityPlayerImplementation(unityPlayer);

            gameObject.AddComponent<ComponentFactoryStarterBehaviour>();

            base.Awake();
        }

        public static VuforiaBehaviour Instance
        {
            get
            {
                if (mVuforiaBehaviour == null)
                {
                    // The search runs only while the cached reference is null, so it repeats when
                    // no instance exists or after the cached one is destroyed, because Unity
                    // compares destroyed objects as equal to null.
                    mVuforiaBehaviour = FindObjectOfType<VuforiaBehaviour>();
                }
                return mVuforiaBehaviour;
            }
        }
    }
}
