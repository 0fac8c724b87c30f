// Stand-in for the Unity engine: the host's side of audio (microphone input, reset).
namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>Queues mono samples for the stand-in microphone; a recording takes them in order as time passes, then silence.</summary>
        public static void FeedMicrophone(float[] samples)
        {
            Microphone.Feed(samples);
        }

        static partial void ResetAudio()
        {
            Microphone.Reset();
            AudioOutput.Reset();
            AudioSource.EngineAll.Clear();
            ResetAndroid();
        }
    }
}
