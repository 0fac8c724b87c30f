// Stand-in for the Unity engine: the PNG encoder behind Texture2D.EncodeToPNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Writes 8-bit RGBA PNG files. Pixels are handed over in Unity's order: the first row is
    /// the bottom of the image.
    /// </summary>
    internal static class PngCodec
    {
        private static readonly byte[] s_Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        private static byte ToByte(float v)
        {
            if (!(v > 0f))
            {
                return 0;
            }
            if (v >= 1f)
            {
                return 255;
            }
            return (byte)Math.Round(v * 255f);
        }

        public static byte[] Encode(int width, int height, Color[] pixels)
        {
            int stride = width * 4;
            var raw = new byte[(stride + 1) * height];
            int o = 0;
            for (int row = 0; row < height; row++)
            {
                // PNG rows go from the top down; Unity's row 0 is the bottom.
                int y = height - 1 - row;
                raw[o++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    raw[o++] = ToByte(c.r);
                    raw[o++] = ToByte(c.g);
                    raw[o++] = ToByte(c.b);
                    raw[o++] = ToByte(c.a);
                }
            }

            byte[] compressed;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true))
                {
                    z.Write(raw, 0, raw.Length);
                }
                compressed = ms.ToArray();
            }

            using (var file = new MemoryStream())
            {
                file.Write(s_Signature, 0, s_Signature.Length);
                var ihdr = new byte[13];
                WriteUInt32(ihdr, 0, (uint)width);
                WriteUInt32(ihdr, 4, (uint)height);
                // This stub always writes 8-bit RGBA, whatever the texture's format. Unity's
                // EncodeToPNG writes RGB24 textures without alpha and 16-bit formats at 16 bits
                // per channel.
                ihdr[8] = 8;
                ihdr[9] = 6;
                ihdr[10] = 0;
                ihdr[11] = 0;
                ihdr[12] = 0;
                WriteChunk(file, "IHDR", ihdr);
                WriteChunk(file, "IDAT", compressed);
                WriteChunk(file, "IEND", new byte[0]);
                return file.ToArray();
            }
        }

        private static void WriteUInt32(byte[] b, int offset, uint v)
        {
            b[offset] = (byte)(v >> 24);
            b[offset + 1] = (byte)(v >> 16);
            b[offset + 2] = (byte)(v >> 8);
            b[offset + 3] = (byte)v;
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var header = new byte[8];
            WriteUInt32(header, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, header, 4);
            s.Write(header, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc32.Update(0, header, 4, 4);
            crc = Crc32.Update(crc, data, 0, data.Length);
            var crcBytes = new byte[4];
            WriteUInt32(crcBytes, 0, crc);
            s.Write(crcBytes, 0, 4);
        }
    }
}
