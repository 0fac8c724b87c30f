// Stand-in for the Unity engine: an audio mixer group (only as the type of AudioSource.outputAudioMixerGroup).
namespace UnityEngine.Audio
{
    /// <summary>There is no mixer asset; a source's group is only held.</summary>
    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup()
        {
        }
    }
}
