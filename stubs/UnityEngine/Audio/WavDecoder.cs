// Stand-in for the Unity engine: reading a WAV file into an AudioClip (used by WWW.audioClip).
using System;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Reads RIFF/WAVE data of 16-bit integer PCM, the kind the game's recordings are saved as.
    /// </summary>
    internal static class WavDecoder
    {
        private const int FormatPcm = 1;

        /// <summary>The decoded clip, or null with error saying why.</summary>
        internal static AudioClip Decode(byte[] bytes, string name, out string error)
        {
            error = null;
            if (bytes == null || bytes.Length < 12 || Tag(bytes, 0) != "RIFF" || Tag(bytes, 8) != "WAVE")
            {
                error = "not a RIFF/WAVE file";
                return null;
            }
            int format = -1;
            int channels = 0;
            int rate = 0;
            int bits = 0;
            int dataStart = -1;
            int dataLength = 0;
            int pos = 12;
            while (pos + 8 <= bytes.Length)
            {
                string id = Tag(bytes, pos);
                long size = BitConverter.ToUInt32(bytes, pos + 4);
                int body = pos + 8;
                long available = bytes.Length - body;
                if (id == "fmt ")
                {
                    if (size < 16 || available < 16)
                    {
                        error = "fmt chunk too short";
                        return null;
                    }
                    format = BitConverter.ToUInt16(bytes, body);
                    channels = BitConverter.ToUInt16(bytes, body + 2);
                    rate = BitConverter.ToInt32(bytes, body + 4);
                    bits = BitConverter.ToUInt16(bytes, body + 14);
                }
                else if (id == "data")
                {
                    dataStart = body;
                    dataLength = (int)Math.Min(size, available);
                    if (format >= 0)
                    {
                        break;
                    }
                }
                pos = (int)Math.Min((long)body + size + (size & 1), bytes.Length);
            }
            if (format < 0)
            {
                error = "no fmt chunk";
                return null;
            }
            if (dataStart < 0)
            {
                error = "no data chunk";
                return null;
            }
            // Only 16-bit integer PCM gets past here, and 8- or 24-bit files give null with an
            // error. Unity's own WAV loading also reads those other PCM sample sizes.
            if (format != FormatPcm || bits != 16)
            {
                error = "unsupported WAV encoding (format " + format + ", " + bits + " bits)";
                return null;
            }
            if (channels <= 0 || rate <= 0)
            {
                error = "bad channel count or sample rate";
                return null;
            }
            int frames = dataLength / (2 * channels);
            if (frames <= 0)
            {
                error = "no samples";
                return null;
            }
            float[] data = new float[frames * channels];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = BitConverter.ToInt16(bytes, dataStart + i * 2) / 32768f;
            }
            AudioClip clip = AudioClip.Create(name, frames, channels, rate, false);
            clip.SetData(data, 0);
            return clip;
        }

        private static string Tag(byte[] b, int at)
        {
            return Encoding.ASCII.GetString(b, at, 4);
        }
    }
}
