// Stand-in for the Unity engine: a sound source whose playhead over its AudioClip advances with the frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic
    }

    /// <summary>
    /// Plays its clip (and PlayOneShot clips) on the stand-in output device. The playhead moves by
    /// unscaled frame time * clip frequency in the engine's frame step (audio does not follow
    /// Time.timeScale, as in Unity) and stops at the end of the clip unless looping. GetOutputData and
    /// GetSpectrumData are computed from the clip samples just behind the playhead, resampled to the
    /// output rate, times the volume.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private sealed class Voice
        {
            public AudioClip clip;
            public double position;
            public float volumeScale;
        }

        /// <summary>Every live AudioSource, in creation order (the AudioListener mixes them).</summary>
        internal static readonly List<AudioSource> EngineAll = new List<AudioSource>();

        private AudioClip assigned;
        private float level = 1f;

        // Playback state (not copied by Instantiate).
        private bool active;
        private bool paused;
        private double playhead;
        private double played;
        private List<Voice> oneShots = new List<Voice>();
        private float[] frameBlock;
        private int blockFrame = -1;

        public AudioSource()
        {
            EngineAll.Add(this);
        }

        public AudioClip clip
        {
            get { return assigned; }
            set
            {
                if (!ReferenceEquals(value, assigned))
                {
                    // A new clip starts from its beginning; the old clip's voice stops.
                    assigned = value;
                    StopMainVoice();
                }
            }
        }

        /// <summary>0 to 1.</summary>
        public float volume
        {
            get { return level; }
            set { level = Mathf.Clamp01(value); }
        }

        public bool loop { get; set; }

        /// <summary>When set, the source plays its clip whenever it is enabled (default true).</summary>
        public bool playOnAwake { get; set; } = true;

        // Kept for the scripts that copy them from one source to another; they change nothing heard.
        public float spatialBlend { get; set; }

        public AudioRolloffMode rolloffMode { get; set; }

        public float minDistance { get; set; }

        public float maxDistance { get; set; }

        public float spread { get; set; }

        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        /// <summary>True while the clip or a one-shot is playing, not paused, on an enabled source.</summary>
        public bool isPlaying
        {
            get { return !paused && (active || oneShots.Count > 0) && isActiveAndEnabled; }
        }

        /// <summary>The playhead in seconds; settable to seek (also before Play, which then starts there).</summary>
        public float time
        {
            get { return assigned != null ? (float)(playhead / assigned.frequency) : 0f; }
            set
            {
                if (assigned != null)
                {
                    playhead = Clamp((double)value * assigned.frequency, 0, assigned.samples);
                }
            }
        }

        /// <summary>
        /// Plays the clip from the playhead; a playing source starts again from the beginning, a paused
        /// one goes on where it was.
        /// </summary>
        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("The AudioSource on " + name + " is disabled and does not play");
                return;
            }
            if (assigned == null)
            {
                return;
            }
            if (paused && active)
            {
                paused = false;
                return;
            }
            if (active)
            {
                playhead = 0;
            }
            else
            {
                played = 0;
            }
            paused = false;
            active = true;
        }

        public void Pause()
        {
            if (active || oneShots.Count > 0)
            {
                paused = true;
            }
        }

        public void UnPause()
        {
            paused = false;
        }

        /// <summary>Stops the clip and every one-shot, and rewinds to the start.</summary>
        public void Stop()
        {
            StopMainVoice();
            oneShots.Clear();
            paused = false;
        }

        /// <summary>Plays clip once on top of whatever the source plays, scaled by volumeScale; it ends after its length.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                Debug.LogWarning("PlayOneShot on " + name + " was given no clip");
                return;
            }
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("The AudioSource on " + name + " is disabled and does not play");
                return;
            }
            Voice voice = new Voice();
            voice.clip = clip;
            voice.position = 0;
            voice.volumeScale = volumeScale;
            oneShots.Add(voice);
        }

        /// <summary>
        /// The last samples.Length output samples of the given output channel (0 left, 1 right; a mono
        /// clip is on both), i.e. what was just played up to the playhead. Silence while not playing.
        /// </summary>
        public void GetOutputData(float[] samples, int channel)
        {
            Array.Clear(samples, 0, samples.Length);
            if (!isPlaying || channel < 0 || channel >= AudioOutput.Channels)
            {
                return;
            }
            double rate = AudioOutput.Rate;
            if (active && assigned != null)
            {
                AddHistory(samples, channel, assigned, playhead, played, loop, level, rate);
            }
            foreach (Voice voice in oneShots)
            {
                AddHistory(samples, channel, voice.clip, voice.position, voice.position, false, level * voice.volumeScale, rate);
            }
        }

        /// <summary>
        /// The amplitude spectrum of the last 2 * samples.Length output samples of the channel, windowed
        /// by window; samples.Length is a power of two. Bin k is the frequency
        /// k * outputRate / (2 * samples.Length).
        /// </summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            float[] block = new float[samples.Length * 2];
            GetOutputData(block, channel);
            AudioSpectrum.Compute(block, samples);
        }

        internal override void EngineFrame(float dt)
        {
            if (isPlaying && (AudioOutput.MixWanted || AudioOutput.HasFilter(gameObject)))
            {
                float[] block = EngineBlock();
                if (block != null && AudioOutput.HasFilter(gameObject))
                {
                    AudioOutput.DeliverFilter(gameObject, (float[])block.Clone(), AudioOutput.Channels);
                }
            }
            Advance(Time.unscaledDeltaTime);
        }

        internal override void EngineCloned()
        {
            // A copy starts silent; its playOnAwake decides when it wakes.
            active = false;
            paused = false;
            playhead = 0;
            played = 0;
            oneShots = new List<Voice>();
            frameBlock = null;
            blockFrame = -1;
            if (!EngineAll.Exists(s => ReferenceEquals(s, this)))
            {
                EngineAll.Add(this);
            }
        }

        internal override void EngineDestroyed()
        {
            Stop();
            EngineAll.RemoveAll(s => ReferenceEquals(s, this));
        }

        /// <summary>Unity plays a playOnAwake source each time it is enabled.</summary>
        internal override void EngineEnabled()
        {
            if (playOnAwake && assigned != null)
            {
                Play();
            }
        }

        /// <summary>Disabling a source stops it.</summary>
        internal override void EngineDisabled()
        {
            Stop();
        }

        /// <summary>
        /// The interleaved stereo block this source plays during the current frame (null when silent);
        /// worked out once per frame from the playhead at the frame's start.
        /// </summary>
        internal float[] EngineBlock()
        {
            int frame = Time.frameCount;
            if (blockFrame == frame)
            {
                return frameBlock;
            }
            blockFrame = frame;
            frameBlock = null;
            if (!isPlaying)
            {
                return null;
            }
            int frames = AudioOutput.FramesThisFrame();
            if (frames <= 0)
            {
                return null;
            }
            float[] block = new float[frames * AudioOutput.Channels];
            double rate = AudioOutput.Rate;
            if (active && assigned != null)
            {
                AddAhead(block, frames, assigned, playhead, loop, level, rate);
            }
            foreach (Voice voice in oneShots)
            {
                AddAhead(block, frames, voice.clip, voice.position, false, level * voice.volumeScale, rate);
            }
            frameBlock = block;
            return block;
        }

        private void StopMainVoice()
        {
            active = false;
            playhead = 0;
            played = 0;
        }

        private void Advance(double dt)
        {
            if (paused || dt <= 0)
            {
                return;
            }
            if (active)
            {
                if (assigned == null)
                {
                    StopMainVoice();
                }
                else
                {
                    double step = dt * assigned.frequency;
                    playhead += step;
                    played += step;
                    double length = assigned.samples;
                    if (playhead >= length)
                    {
                        if (loop)
                        {
                            playhead = Wrap(playhead, length);
                        }
                        else
                        {
                            StopMainVoice();
                        }
                    }
                }
            }
            for (int i = oneShots.Count - 1; i >= 0; i--)
            {
                Voice voice = oneShots[i];
                voice.position += dt * voice.clip.frequency;
                if (voice.position >= voice.clip.samples)
                {
                    oneShots.RemoveAt(i);
                }
            }
        }

        private void AddHistory(float[] dest, int channel, AudioClip clip, double playhead, double played, bool loop, float gain, double rate)
        {
            clip.EngineSync();
            double step = clip.frequency / rate;
            int n = dest.Length;
            for (int k = 0; k < n; k++)
            {
                double back = (n - k) * step;
                if (back > played)
                {
                    continue;
                }
                dest[k] += ValueAt(clip, playhead - back, channel, loop) * gain;
            }
        }

        private void AddAhead(float[] block, int frames, AudioClip clip, double playhead, bool loop, float gain, double rate)
        {
            clip.EngineSync();
            double step = clip.frequency / rate;
            for (int j = 0; j < frames; j++)
            {
                double position = playhead + j * step;
                for (int c = 0; c < AudioOutput.Channels; c++)
                {
                    block[j * AudioOutput.Channels + c] += ValueAt(clip, position, c, loop) * gain;
                }
            }
        }

        /// <summary>The clip's value at a fractional frame position, linearly interpolated; a mono clip feeds every output channel.</summary>
        private static float ValueAt(AudioClip clip, double position, int outputChannel, bool loop)
        {
            int length = clip.samples;
            int channel = clip.channels == 1 ? 0 : outputChannel;
            if (channel >= clip.channels)
            {
                return 0f;
            }
            if (loop)
            {
                position = Wrap(position, length);
            }
            else if (position < 0 || position >= length)
            {
                return 0f;
            }
            long i0 = (long)Math.Floor(position);
            if (i0 >= length)
            {
                i0 = length - 1;
            }
            double frac = position - i0;
            float v0 = clip.EngineValue(i0, channel);
            if (frac <= 0)
            {
                return v0;
            }
            long i1 = i0 + 1;
            float v1;
            if (i1 < length)
            {
                v1 = clip.EngineValue(i1, channel);
            }
            else
            {
                v1 = loop ? clip.EngineValue(0, channel) : 0f;
            }
            return (float)(v0 + (v1 - v0) * frac);
        }

        private static double Wrap(double value, double length)
        {
            double r = value % length;
            return r < 0 ? r + length : r;
        }

        private static double Clamp(double value, double min, double max)
        {
            return value < min ? min : (value > max ? max : value);
        }
    }
}
