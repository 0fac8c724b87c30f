// Stand-in for the Unity engine: the PNG encoder and decoder behind Texture2D.EncodeToPNG and LoadImage.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Writes 8-bit RGBA (or RGB) PNG files and reads any standard PNG (grey, RGB, palette, grey+alpha,
    /// RGBA; 1 to 16 bits; interlaced or not). Pixels are handed over in Unity's order: the first row is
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

        public static byte[] Encode(int width, int height, Color[] pixels, bool withAlpha)
        {
            int channels = withAlpha ? 4 : 3;
            int stride = width * channels;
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
                    if (withAlpha)
                    {
                        raw[o++] = ToByte(c.a);
                    }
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
                ihdr[8] = 8;
                ihdr[9] = (byte)(withAlpha ? 6 : 2);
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

        private static uint ReadUInt32(byte[] b, int offset)
        {
            return ((uint)b[offset] << 24) | ((uint)b[offset + 1] << 16) | ((uint)b[offset + 2] << 8) | b[offset + 3];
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

        /// <summary>
        /// Decodes a PNG file. Returns false (and leaves the outputs null) when the data is not a valid
        /// PNG.
        /// </summary>
        public static bool TryDecode(byte[] data, out int width, out int height, out Color[] pixels)
        {
            width = 0;
            height = 0;
            pixels = null;
            try
            {
                return Decode(data, out width, out height, out pixels);
            }
            catch (Exception e) when (e is InvalidDataException || e is IndexOutOfRangeException
                || e is ArgumentException || e is OverflowException || e is EndOfStreamException)
            {
                width = 0;
                height = 0;
                pixels = null;
                return false;
            }
        }

        private static bool Decode(byte[] data, out int width, out int height, out Color[] pixels)
        {
            width = 0;
            height = 0;
            pixels = null;
            if (data == null || data.Length < s_Signature.Length)
            {
                return false;
            }
            for (int i = 0; i < s_Signature.Length; i++)
            {
                if (data[i] != s_Signature[i])
                {
                    return false;
                }
            }

            int w = 0, h = 0, bitDepth = 0, colorType = -1, interlace = 0;
            byte[] palette = null;
            byte[] trns = null;
            var idat = new MemoryStream();
            bool sawHeader = false, sawEnd = false;
            int pos = s_Signature.Length;
            while (pos + 12 <= data.Length && !sawEnd)
            {
                int length = checked((int)ReadUInt32(data, pos));
                string type = Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (length < 0 || start + length + 4 > data.Length)
                {
                    return false;
                }
                uint crc = Crc32.Update(0, data, pos + 4, length + 4);
                if (crc != ReadUInt32(data, start + length))
                {
                    return false;
                }
                switch (type)
                {
                    case "IHDR":
                        if (length < 13)
                        {
                            return false;
                        }
                        w = checked((int)ReadUInt32(data, start));
                        h = checked((int)ReadUInt32(data, start + 4));
                        bitDepth = data[start + 8];
                        colorType = data[start + 9];
                        interlace = data[start + 12];
                        sawHeader = true;
                        break;
                    case "PLTE":
                        palette = new byte[length];
                        Array.Copy(data, start, palette, 0, length);
                        break;
                    case "tRNS":
                        trns = new byte[length];
                        Array.Copy(data, start, trns, 0, length);
                        break;
                    case "IDAT":
                        idat.Write(data, start, length);
                        break;
                    case "IEND":
                        sawEnd = true;
                        break;
                }
                pos = start + length + 4;
            }
            if (!sawHeader || w <= 0 || h <= 0 || idat.Length == 0)
            {
                return false;
            }

            int channels;
            switch (colorType)
            {
                case 0: channels = 1; break;
                case 2: channels = 3; break;
                case 3: channels = 1; break;
                case 4: channels = 2; break;
                case 6: channels = 4; break;
                default: return false;
            }
            bool depthOk = colorType == 0 ? (bitDepth == 1 || bitDepth == 2 || bitDepth == 4 || bitDepth == 8 || bitDepth == 16)
                : colorType == 3 ? (bitDepth == 1 || bitDepth == 2 || bitDepth == 4 || bitDepth == 8)
                : (bitDepth == 8 || bitDepth == 16);
            if (!depthOk || (colorType == 3 && palette == null) || interlace > 1)
            {
                return false;
            }

            byte[] raw;
            idat.Position = 0;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress))
            using (var ms = new MemoryStream())
            {
                z.CopyTo(ms);
                raw = ms.ToArray();
            }

            var result = new Color[w * h];
            int bitsPerPixel = channels * bitDepth;
            int bytesPerPixel = Math.Max(1, bitsPerPixel / 8);
            int offset = 0;
            if (interlace == 0)
            {
                offset = DecodePass(raw, offset, w, h, bitsPerPixel, bytesPerPixel, colorType, bitDepth, palette, trns,
                    result, w, h, 0, 0, 1, 1);
            }
            else
            {
                int[] startX = { 0, 4, 0, 2, 0, 1, 0 };
                int[] startY = { 0, 0, 4, 0, 2, 0, 1 };
                int[] stepX = { 8, 8, 4, 4, 2, 2, 1 };
                int[] stepY = { 8, 8, 8, 4, 4, 2, 2 };
                for (int p = 0; p < 7; p++)
                {
                    int pw = (w - startX[p] + stepX[p] - 1) / stepX[p];
                    int ph = (h - startY[p] + stepY[p] - 1) / stepY[p];
                    if (pw <= 0 || ph <= 0)
                    {
                        continue;
                    }
                    offset = DecodePass(raw, offset, pw, ph, bitsPerPixel, bytesPerPixel, colorType, bitDepth, palette,
                        trns, result, w, h, startX[p], startY[p], stepX[p], stepY[p]);
                }
            }
            if (offset < 0)
            {
                return false;
            }

            width = w;
            height = h;
            pixels = result;
            return true;
        }

        /// <summary>
        /// Unfilters one (sub)image of pw x ph pixels starting at raw[offset] and writes its pixels into
        /// the result at (x0 + i * dx, y0 + j * dy), counted from the top. Returns the offset after it,
        /// or -1 when the data is short or a filter type is unknown.
        /// </summary>
        private static int DecodePass(byte[] raw, int offset, int pw, int ph, int bitsPerPixel, int bpp, int colorType,
            int bitDepth, byte[] palette, byte[] trns, Color[] result, int w, int h, int x0, int y0, int dx, int dy)
        {
            int stride = (pw * bitsPerPixel + 7) / 8;
            var prev = new byte[stride];
            var line = new byte[stride];
            for (int j = 0; j < ph; j++)
            {
                if (offset + 1 + stride > raw.Length)
                {
                    return -1;
                }
                int filter = raw[offset];
                Array.Copy(raw, offset + 1, line, 0, stride);
                offset += 1 + stride;
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? line[i - bpp] : 0;
                    int b = prev[i];
                    int c = i >= bpp ? prev[i - bpp] : 0;
                    int add;
                    switch (filter)
                    {
                        case 0: add = 0; break;
                        case 1: add = a; break;
                        case 2: add = b; break;
                        case 3: add = (a + b) >> 1; break;
                        case 4: add = Paeth(a, b, c); break;
                        default: return -1;
                    }
                    line[i] = (byte)(line[i] + add);
                }

                int y = y0 + j * dy;
                int unityRow = h - 1 - y;
                for (int i = 0; i < pw; i++)
                {
                    int x = x0 + i * dx;
                    result[unityRow * w + x] = ReadPixel(line, i, colorType, bitDepth, palette, trns);
                }

                byte[] t = prev;
                prev = line;
                line = t;
            }
            return offset;
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            if (pa <= pb && pa <= pc)
            {
                return a;
            }
            return pb <= pc ? b : c;
        }

        /// <summary>
        /// Reads sample number index (counted in samples of bitDepth bits) from a line.
        /// </summary>
        private static int Sample(byte[] line, int index, int bitDepth)
        {
            switch (bitDepth)
            {
                case 8:
                    return line[index];
                case 16:
                    return (line[index * 2] << 8) | line[index * 2 + 1];
                default:
                    int bit = index * bitDepth;
                    int shift = 8 - bitDepth - (bit & 7);
                    return (line[bit >> 3] >> shift) & ((1 << bitDepth) - 1);
            }
        }

        private static Color ReadPixel(byte[] line, int i, int colorType, int bitDepth, byte[] palette, byte[] trns)
        {
            float max = (1 << bitDepth) - 1;
            switch (colorType)
            {
                case 0:
                {
                    int v = Sample(line, i, bitDepth);
                    float a = trns != null && trns.Length >= 2 && v == ((trns[0] << 8) | trns[1]) ? 0f : 1f;
                    float g = v / max;
                    return new Color(g, g, g, a);
                }
                case 2:
                {
                    int r = Sample(line, i * 3, bitDepth);
                    int g = Sample(line, i * 3 + 1, bitDepth);
                    int b = Sample(line, i * 3 + 2, bitDepth);
                    float a = trns != null && trns.Length >= 6
                        && r == ((trns[0] << 8) | trns[1])
                        && g == ((trns[2] << 8) | trns[3])
                        && b == ((trns[4] << 8) | trns[5]) ? 0f : 1f;
                    return new Color(r / max, g / max, b / max, a);
                }
                case 3:
                {
                    int index = Sample(line, i, bitDepth);
                    if (index * 3 + 2 >= palette.Length)
                    {
                        return new Color(0f, 0f, 0f, 1f);
                    }
                    float a = trns != null && index < trns.Length ? trns[index] / 255f : 1f;
                    return new Color(palette[index * 3] / 255f, palette[index * 3 + 1] / 255f, palette[index * 3 + 2] / 255f, a);
                }
                case 4:
                {
                    float g = Sample(line, i * 2, bitDepth) / max;
                    return new Color(g, g, g, Sample(line, i * 2 + 1, bitDepth) / max);
                }
                default:
                    return new Color(
                        Sample(line, i * 4, bitDepth) / max,
                        Sample(line, i * 4 + 1, bitDepth) / max,
                        Sample(line, i * 4 + 2, bitDepth) / max,
                        Sample(line, i * 4 + 3, bitDepth) / max);
            }
        }
    }
}
