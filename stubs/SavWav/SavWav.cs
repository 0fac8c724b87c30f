// Stand-in for the SavWav script: writes an AudioClip's samples as a 16-bit PCM WAV file.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class SavWav
{
    const int HeaderSize = 44;

    /// <summary>
    /// Writes <paramref name="clip"/> to <paramref name="filename"/> (".wav" is added when missing)
    /// in <paramref name="directory"/>, creating the folder. Samples are clamped to -1..1 and
    /// stored as 16-bit little-endian PCM at the clip's frequency and channel count.
    /// </summary>
    public static void Save(string directory, string filename, AudioClip clip)
    {
        if (!filename.EndsWith(".wav", StringComparison.OrdinalIgnoreCase))
        {
            filename += ".wav";
        }
        string filepath = Path.Combine(directory, filename);
        string folder = Path.GetDirectoryName(filepath);
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }

        int channels = Math.Max(1, clip.channels);
        int frequency = clip.frequency;
        float[] samples = new float[clip.samples * channels];
        if (samples.Length > 0)
        {
            clip.GetData(samples, 0);
        }

        int dataSize = samples.Length * 2;
        using (FileStream stream = new FileStream(filepath, FileMode.Create, FileAccess.Write))
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            writer.Write(HeaderSize - 8 + dataSize);
            writer.Write(Encoding.ASCII.GetBytes("WAVE"));
            writer.Write(Encoding.ASCII.GetBytes("fmt "));
            writer.Write(16);
            writer.Write((ushort)1);
            writer.Write((ushort)channels);
            writer.Write(frequency);
            writer.Write(frequency * channels * 2);
            writer.Write((ushort)(channels * 2));
            writer.Write((ushort)16);
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(dataSize);
            for (int i = 0; i < samples.Length; i++)
            {
                float s = samples[i];
                if (s > 1f)
                {
                    s = 1f;
                }
                else if (s < -1f)
                {
                    s = -1f;
                }
                writer.Write((short)MathF.Round(s * short.MaxValue));
            }
        }
    }
}
