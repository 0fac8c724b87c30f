// Stand-in for the Unity engine: the raw JNI helpers on Android (recorded like every Java call).
namespace UnityEngine
{
    public static class AndroidJNI
    {
        /// <summary>Recorded as a call of class "AndroidJNI"; answers 0 (success).</summary>
        public static int AttachCurrentThread()
        {
            EngineHost.RecordAndroidCall("AndroidJNI", "JNI", "AttachCurrentThread", new object[0]);
            return 0;
        }
    }
}
