// Stand-in for the Vuforia SDK: the platform players the AR camera picks from, and VuforiaRuntimeUtilities.
using UnityEngine;

namespace Vuforia
{
    /// <summary>The platform glue the AR camera runs on.</summary>
    public interface IUnityPlayer
    {
    }

    public class NullUnityPlayer : IUnityPlayer
    {
    }

    public class AndroidUnityPlayer : IUnityPlayer
    {
    }

    public class IOSUnityPlayer : IUnityPlayer
    {
    }

    public class PlayModeUnityPlayer : IUnityPlayer
    {
    }

    public class WSAUnityPlayer : IUnityPlayer
    {
    }

    public static class VuforiaRuntimeUtilities
    {
        /// <summary>True in the Unity editor's play mode: Application.isEditor (false, as the stand-in runs as a player).</summary>
        public static bool IsPlayMode()
        {
            return Application.isEditor;
        }

        /// <summary>True on Windows Store apps; false here.</summary>
        public static bool IsWSARuntime()
        {
            return false;
        }
    }
}
