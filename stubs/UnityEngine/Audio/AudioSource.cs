// Stand-in for the Unity engine: a sound source whose playhead over its AudioClip advances with the frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    /// <summary>
    /// Plays its clip (and PlayOneShot clips) on the stand-in output device. The playhead moves by
    /// unscaled frame time * pitch * clip frequency in the engine's frame step (audio does not follow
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

        private AudioClip m_Clip;
        private float m_Volume = 1f;
        private float m_Pitch = 1f;
        private bool m_Loop;
        private bool m_Mute;
        private bool m_PlayOnAwake = true;
        private int m_Priority = 128;
        private float m_SpatialBlend;
        private AudioRolloffMode m_RolloffMode = AudioRolloffMode.Logarithmic;
        private float m_MinDistance = 1f;
        private float m_MaxDistance = 500f;
        private float m_Spread;
        private Audio.AudioMixerGroup m_OutputGroup;

        // Playback state (not copied by Instantiate).
        private bool m_Active;
        private bool m_Paused;
        private double m_Delay;
        private double m_Playhead;
        private double m_Played;
        private List<Voice> m_OneShots = new List<Voice>();
        private float[] m_Block;
        private int m_BlockFrame = -1;

        public AudioSource()
        {
            EngineAll.Add(this);
        }

        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (!ReferenceEquals(value, m_Clip))
                {
                    // A new clip starts from its beginning; the old clip's voice stops.
                    m_Clip = value;
                    StopMainVoice();
                }
            }
        }

        /// <summary>0 to 1.</summary>
        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        /// <summary>-3 to 3; scales the playback speed.</summary>
        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = Mathf.Clamp(value, -3f, 3f); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        /// <summary>When set, the source plays its clip whenever it is enabled (default true).</summary>
        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        /// <summary>0 (highest) to 256 (lowest), default 128.</summary>
        public int priority
        {
            get { return m_Priority; }
            set { m_Priority = Mathf.Clamp(value, 0, 256); }
        }

        /// <summary>0 = 2D, 1 = 3D.</summary>
        public float spatialBlend
        {
            get { return m_SpatialBlend; }
            set { m_SpatialBlend = Mathf.Clamp01(value); }
        }

        public AudioRolloffMode rolloffMode
        {
            get { return m_RolloffMode; }
            set { m_RolloffMode = value; }
        }

        public float minDistance
        {
            get { return m_MinDistance; }
            set { m_MinDistance = Mathf.Max(0f, value); }
        }

        public float maxDistance
        {
            get { return m_MaxDistance; }
            set { m_MaxDistance = Mathf.Max(0f, value); }
        }

        /// <summary>0 to 360 degrees.</summary>
        public float spread
        {
            get { return m_Spread; }
            set { m_Spread = Mathf.Clamp(value, 0f, 360f); }
        }

        public Audio.AudioMixerGroup outputAudioMixerGroup
        {
            get { return m_OutputGroup; }
            set { m_OutputGroup = value; }
        }

        /// <summary>True while the clip or a one-shot is playing (or waiting out PlayDelayed), not paused, on an enabled source.</summary>
        public bool isPlaying
        {
            get { return !m_Paused && (m_Active || m_OneShots.Count > 0) && isActiveAndEnabled; }
        }

        /// <summary>The playhead in seconds; settable to seek (also before Play, which then starts there).</summary>
        public float time
        {
            get { return m_Clip != null && m_Clip.frequency > 0 ? (float)(m_Playhead / m_Clip.frequency) : 0f; }
            set
            {
                if (m_Clip == null || m_Clip.frequency <= 0)
                {
                    return;
                }
                m_Playhead = Clamp((double)value * m_Clip.frequency, 0, m_Clip.samples);
            }
        }

        /// <summary>The playhead in sample frames.</summary>
        public int timeSamples
        {
            get { return (int)m_Playhead; }
            set
            {
                if (m_Clip == null)
                {
                    return;
                }
                m_Playhead = Clamp(value, 0, m_Clip.samples);
            }
        }

        /// <summary>
        /// Plays the clip from the playhead; a playing source starts again from the beginning, a paused
        /// one goes on where it was.
        /// </summary>
        public void Play()
        {
            StartVoice(0);
        }

        /// <summary>Plays the clip after delay seconds (isPlaying is true while waiting).</summary>
        public void PlayDelayed(float delay)
        {
            StartVoice(Math.Max(0f, delay));
        }

        public void Pause()
        {
            if (m_Active || m_OneShots.Count > 0)
            {
                m_Paused = true;
            }
        }

        public void UnPause()
        {
            m_Paused = false;
        }

        /// <summary>Stops the clip and every one-shot, and rewinds to the start.</summary>
        public void Stop()
        {
            StopMainVoice();
            m_OneShots.Clear();
            m_Paused = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        /// <summary>Plays clip once on top of whatever the source plays, scaled by volumeScale; it ends after its length.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (clip.samples <= 0)
            {
                return;
            }
            Voice voice = new Voice();
            voice.clip = clip;
            voice.position = 0;
            voice.volumeScale = volumeScale;
            m_OneShots.Add(voice);
        }

        /// <summary>
        /// The last samples.Length output samples of the given output channel (0 left, 1 right; a mono
        /// clip is on both), i.e. what was just played up to the playhead. Silence while not playing.
        /// </summary>
        public void GetOutputData(float[] samples, int channel)
        {
            if (samples == null)
            {
                throw new ArgumentNullException("samples");
            }
            Array.Clear(samples, 0, samples.Length);
            if (!isPlaying || m_Mute || channel < 0 || channel >= AudioOutput.Channels)
            {
                return;
            }
            double rate = AudioOutput.Rate;
            if (m_Active && m_Delay <= 0 && m_Clip != null && m_Clip.samples > 0)
            {
                AddHistory(samples, channel, m_Clip, m_Playhead, m_Played, m_Loop, m_Volume, rate);
            }
            foreach (Voice voice in m_OneShots)
            {
                AddHistory(samples, channel, voice.clip, voice.position, voice.position, false, m_Volume * voice.volumeScale, rate);
            }
        }

        /// <summary>
        /// The amplitude spectrum of the last 2 * samples.Length output samples of the channel, windowed
        /// by window; samples.Length must be a power of two from 64 to 8192. Bin k is the frequency
        /// k * outputRate / (2 * samples.Length).
        /// </summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            if (samples == null)
            {
                throw new ArgumentNullException("samples");
            }
            if (!AudioSpectrum.IsValidSize(samples.Length))
            {
                Debug.LogError("Length of spectrum data array must be a power of 2 between 64 and 8192");
                return;
            }
            float[] block = new float[samples.Length * 2];
            GetOutputData(block, channel);
            AudioSpectrum.Compute(block, samples, window);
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
            m_Active = false;
            m_Paused = false;
            m_Delay = 0;
            m_Playhead = 0;
            m_Played = 0;
            m_OneShots = new List<Voice>();
            m_Block = null;
            m_BlockFrame = -1;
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
            if (m_PlayOnAwake && m_Clip != null)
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
            if (m_BlockFrame == frame)
            {
                return m_Block;
            }
            m_BlockFrame = frame;
            m_Block = null;
            if (!isPlaying || m_Mute)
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
            if (m_Active && m_Delay <= 0 && m_Clip != null && m_Clip.samples > 0)
            {
                AddAhead(block, frames, m_Clip, m_Playhead, m_Loop, m_Volume, rate);
            }
            foreach (Voice voice in m_OneShots)
            {
                AddAhead(block, frames, voice.clip, voice.position, false, m_Volume * voice.volumeScale, rate);
            }
            m_Block = block;
            return block;
        }

        private void StartVoice(double delay)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (m_Clip == null)
            {
                return;
            }
            if (m_Paused && m_Active && delay <= 0)
            {
                m_Paused = false;
                return;
            }
            if (m_Active && !m_Paused && m_Delay <= 0)
            {
                m_Playhead = 0;
            }
            if (!m_Active)
            {
                m_Played = 0;
            }
            m_Paused = false;
            m_Active = true;
            m_Delay = delay;
        }

        private void StopMainVoice()
        {
            m_Active = false;
            m_Delay = 0;
            m_Playhead = 0;
            m_Played = 0;
        }

        private void Advance(double dt)
        {
            if (m_Paused || dt <= 0)
            {
                return;
            }
            if (m_Active)
            {
                double left = dt;
                if (m_Delay > 0)
                {
                    m_Delay -= left;
                    left = m_Delay < 0 ? -m_Delay : 0;
                    if (m_Delay < 0)
                    {
                        m_Delay = 0;
                    }
                }
                if (m_Delay <= 0 && left > 0)
                {
                    if (m_Clip == null || m_Clip.samples <= 0 || m_Clip.frequency <= 0)
                    {
                        StopMainVoice();
                    }
                    else
                    {
                        double step = left * m_Pitch * m_Clip.frequency;
                        m_Playhead += step;
                        m_Played += Math.Abs(step);
                        double length = m_Clip.samples;
                        if (m_Playhead >= length || m_Playhead < 0)
                        {
                            if (m_Loop)
                            {
                                m_Playhead = Wrap(m_Playhead, length);
                            }
                            else
                            {
                                StopMainVoice();
                            }
                        }
                    }
                }
            }
            for (int i = m_OneShots.Count - 1; i >= 0; i--)
            {
                Voice voice = m_OneShots[i];
                voice.position += dt * Math.Abs(m_Pitch) * voice.clip.frequency;
                if (voice.position >= voice.clip.samples)
                {
                    m_OneShots.RemoveAt(i);
                }
            }
        }

        private void AddHistory(float[] dest, int channel, AudioClip clip, double playhead, double played, bool loop, float gain, double rate)
        {
            clip.EngineSync();
            double step = m_Pitch * clip.frequency / rate;
            int n = dest.Length;
            for (int k = 0; k < n; k++)
            {
                double back = (n - k) * step;
                if (Math.Abs(back) > played)
                {
                    continue;
                }
                dest[k] += ValueAt(clip, playhead - back, channel, loop) * gain;
            }
        }

        private void AddAhead(float[] block, int frames, AudioClip clip, double playhead, bool loop, float gain, double rate)
        {
            clip.EngineSync();
            double step = m_Pitch * clip.frequency / rate;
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
            if (length <= 0)
            {
                return 0f;
            }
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
