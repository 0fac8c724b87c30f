// Stand-in for the Unity engine: an audio clip holding its samples as floats.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Interleaved float samples (one sample frame holds one value per channel). The samples are kept
    /// in blocks that are only allocated once something other than silence is written to them, so a
    /// long microphone clip costs memory only for what was recorded.
    /// </summary>
    public sealed class AudioClip : Object
    {
        private const int ChunkShift = 16;
        private const int ChunkSize = 1 << ChunkShift;
        private const int ChunkMask = ChunkSize - 1;

        private int m_Samples;
        private int m_Channels;
        private int m_Frequency;
        private bool m_Stream;
        private float[][] m_Chunks;

        /// <summary>
        /// Called before the samples are read; the microphone uses it to write what it heard up to now.
        /// </summary>
        internal Action EngineBeforeRead;

        /// <summary>
        /// A blank clip: no samples, 44100 Hz, one channel (what Resources.Load makes for a missing clip).
        /// </summary>
        internal AudioClip()
        {
            m_Samples = 0;
            m_Channels = 1;
            m_Frequency = 44100;
            m_Chunks = new float[0][];
        }

        private AudioClip(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            this.name = name;
            m_Samples = lengthSamples;
            m_Channels = channels;
            m_Frequency = frequency;
            m_Stream = stream;
            long total = (long)lengthSamples * channels;
            m_Chunks = new float[(int)((total + ChunkSize - 1) >> ChunkShift)][];
        }

        /// <summary>Length of the clip in seconds.</summary>
        public float length
        {
            get { return m_Frequency > 0 ? (float)((double)m_Samples / m_Frequency) : 0f; }
        }

        /// <summary>Length of the clip in sample frames.</summary>
        public int samples
        {
            get { return m_Samples; }
        }

        public int channels
        {
            get { return m_Channels; }
        }

        /// <summary>Sample rate in Hz.</summary>
        public int frequency
        {
            get { return m_Frequency; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0)
            {
                Debug.LogError("Length of the created clip must be larger than 0");
                return null;
            }
            if (channels <= 0)
            {
                Debug.LogError("Number of channels in the created clip must be larger than 0");
                return null;
            }
            if (frequency <= 0)
            {
                Debug.LogError("Frequency in the created clip must be larger than 0");
                return null;
            }
            return new AudioClip(name, lengthSamples, channels, frequency, stream);
        }

        /// <summary>The older form with a 3D flag; the flag does not change the samples.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return Create(name, lengthSamples, channels, frequency, stream);
        }

        /// <summary>
        /// Copies data.Length interleaved values starting at sample frame offsetSamples; a read that runs
        /// past the end of the clip goes on from its start.
        /// </summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            EngineSync();
            if (m_Samples <= 0 || m_Channels <= 0)
            {
                return false;
            }
            if (offsetSamples < 0)
            {
                Debug.LogError("AudioClip.GetData: offsetSamples must not be negative");
                return false;
            }
            long total = (long)m_Samples * m_Channels;
            long index = ((long)offsetSamples % m_Samples) * m_Channels;
            int i = 0;
            while (i < data.Length)
            {
                int within = (int)(index & ChunkMask);
                int run = (int)Math.Min(Math.Min(ChunkSize - within, data.Length - i), total - index);
                float[] chunk = m_Chunks[(int)(index >> ChunkShift)];
                if (chunk == null)
                {
                    Array.Clear(data, i, run);
                }
                else
                {
                    Array.Copy(chunk, within, data, i, run);
                }
                i += run;
                index += run;
                if (index >= total)
                {
                    index = 0;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes data.Length interleaved values starting at sample frame offsetSamples; a write that runs
        /// past the end of the clip goes on at its start.
        /// </summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (m_Samples <= 0 || m_Channels <= 0)
            {
                return false;
            }
            if (offsetSamples < 0)
            {
                Debug.LogError("AudioClip.SetData: offsetSamples must not be negative");
                return false;
            }
            EngineWrite((long)offsetSamples % m_Samples, data, data.Length);
            return true;
        }

        internal bool EngineIsStream
        {
            get { return m_Stream; }
        }

        internal void EngineSync()
        {
            Action sync = EngineBeforeRead;
            if (sync != null)
            {
                sync();
            }
        }

        /// <summary>One value of one sample frame (frame must be inside the clip).</summary>
        internal float EngineValue(long frame, int channel)
        {
            long index = frame * m_Channels + channel;
            float[] chunk = m_Chunks[(int)(index >> ChunkShift)];
            return chunk == null ? 0f : chunk[(int)(index & ChunkMask)];
        }

        /// <summary>
        /// Writes count interleaved values from data starting at sample frame frameOffset, going on at the
        /// start past the end. Silence written into a block never written before allocates nothing.
        /// </summary>
        internal void EngineWrite(long frameOffset, float[] data, int count)
        {
            long total = (long)m_Samples * m_Channels;
            if (total == 0)
            {
                return;
            }
            long index = (frameOffset % m_Samples) * m_Channels;
            int i = 0;
            while (i < count)
            {
                int within = (int)(index & ChunkMask);
                int run = (int)Math.Min(Math.Min(ChunkSize - within, count - i), total - index);
                int chunkIndex = (int)(index >> ChunkShift);
                float[] chunk = m_Chunks[chunkIndex];
                if (chunk == null && !IsSilent(data, i, run))
                {
                    chunk = new float[ChunkSize];
                    m_Chunks[chunkIndex] = chunk;
                }
                if (chunk != null)
                {
                    Array.Copy(data, i, chunk, within, run);
                }
                i += run;
                index += run;
                if (index >= total)
                {
                    index = 0;
                }
            }
        }

        private static bool IsSilent(float[] data, int start, int count)
        {
            for (int i = start; i < start + count; i++)
            {
                if (data[i] != 0f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
