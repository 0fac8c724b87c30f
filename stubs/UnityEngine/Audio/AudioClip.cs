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

        private readonly int sampleFrames;
        private readonly int channelCount;
        private readonly int rate;
        private readonly float[][] blocks;

        /// <summary>
        /// Called before the samples are read; the microphone uses it to write what it heard up to now.
        /// </summary>
        internal Action EngineBeforeRead;

        private AudioClip(string name, int lengthSamples, int channels, int frequency)
        {
            this.name = name;
            sampleFrames = lengthSamples;
            channelCount = channels;
            rate = frequency;
            long total = (long)lengthSamples * channels;
            blocks = new float[(int)((total + ChunkSize - 1) >> ChunkShift)][];
        }

        /// <summary>Length of the clip in seconds.</summary>
        public float length
        {
            get { return rate > 0 ? (float)((double)sampleFrames / rate) : 0f; }
        }

        /// <summary>Length of the clip in sample frames.</summary>
        public int samples
        {
            get { return sampleFrames; }
        }

        public int channels
        {
            get { return channelCount; }
        }

        /// <summary>Sample rate in Hz.</summary>
        public int frequency
        {
            get { return rate; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0)
            {
                Debug.LogError("No clip \"" + name + "\": it needs sample frames, channels and a rate above zero");
                return null;
            }
            return new AudioClip(name, lengthSamples, channels, frequency);
        }

        /// <summary>The older form with a 3D flag; neither flag changes the samples.</summary>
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
            EngineSync();
            long total = (long)sampleFrames * channelCount;
            long index = ((long)offsetSamples % sampleFrames) * channelCount;
            int i = 0;
            while (i < data.Length)
            {
                int within = (int)(index & ChunkMask);
                int run = (int)Math.Min(Math.Min(ChunkSize - within, data.Length - i), total - index);
                float[] chunk = blocks[(int)(index >> ChunkShift)];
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
            EngineWrite(offsetSamples, data, data.Length);
            return true;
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
            long index = frame * channelCount + channel;
            float[] chunk = blocks[(int)(index >> ChunkShift)];
            return chunk == null ? 0f : chunk[(int)(index & ChunkMask)];
        }

        /// <summary>
        /// Writes count interleaved values from data starting at sample frame frameOffset, going on at the
        /// start past the end. Silence written into a block never written before allocates nothing.
        /// </summary>
        internal void EngineWrite(long frameOffset, float[] data, int count)
        {
            long total = (long)sampleFrames * channelCount;
            long index = (frameOffset % sampleFrames) * channelCount;
            int i = 0;
            while (i < count)
            {
                int within = (int)(index & ChunkMask);
                int run = (int)Math.Min(Math.Min(ChunkSize - within, count - i), total - index);
                int chunkIndex = (int)(index >> ChunkShift);
                float[] chunk = blocks[chunkIndex];
                if (chunk == null && !IsSilent(data, i, run))
                {
                    chunk = new float[ChunkSize];
                    blocks[chunkIndex] = chunk;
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
