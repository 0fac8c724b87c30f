// Stand-in for the Unity engine: the listener that hears the mix of all audio sources.
namespace UnityEngine
{
    /// <summary>
    /// Holds no sound of its own; scripts on its object that declare OnAudioFilterRead get the mix of
    /// every playing, enabled AudioSource for each frame (interleaved stereo at the output rate).
    /// </summary>
    public class AudioListener : Behaviour
    {
        internal override void EngineFrame(float dt)
        {
            if (!AudioOutput.HasFilter(gameObject))
            {
                return;
            }
            AudioOutput.MixWanted = true;
            int frames = AudioOutput.FramesThisFrame();
            float[] mix = new float[frames * AudioOutput.Channels];
            foreach (AudioSource source in AudioSource.EngineAll.ToArray())
            {
                if (source == null || !source.isActiveAndEnabled)
                {
                    continue;
                }
                float[] block = source.EngineBlock();
                if (block == null)
                {
                    continue;
                }
                for (int i = 0; i < mix.Length && i < block.Length; i++)
                {
                    mix[i] += block[i];
                }
            }
            AudioOutput.DeliverFilter(gameObject, mix, AudioOutput.Channels);
        }
    }
}
