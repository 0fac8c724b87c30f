// Stand-in for the Unity engine: a 2D texture as a real pixel buffer (get/set pixels, PNG encode).
using System;

namespace UnityEngine
{
    /// <summary>
    /// The pixels are kept as Colors, row 0 at the bottom as in Unity, each channel rounded to 1/255
    /// steps as the 8-bit RGBA32 format stores it. The buffer is allocated on the first pixel access,
    /// so a large blank placeholder costs nothing until used. Apply has nothing to upload to; the
    /// pixels are always what the last Set call left.
    /// </summary>
    public class Texture2D : Texture
    {
        private const int PlaceholderSize = 100;

        private readonly int columns;
        private readonly int rows;
        private Color[] buffer;

        /// <summary>
        /// A blank 100 x 100 texture of transparent pixels (what Resources.Load makes for a missing
        /// texture; a blank Sprite uses one too).
        /// </summary>
        internal Texture2D() : this(PlaceholderSize, PlaceholderSize)
        {
        }

        public Texture2D(int width, int height)
        {
            columns = width;
            rows = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        public int width
        {
            get { return columns; }
        }

        public int height
        {
            get { return rows; }
        }

        private Color[] Pixels
        {
            get
            {
                if (buffer == null)
                {
                    buffer = new Color[columns * rows];
                }
                return buffer;
            }
        }

        private static float Quantize(float v)
        {
            if (!(v > 0f))
            {
                return 0f;
            }
            if (v >= 1f)
            {
                return 1f;
            }
            return (float)Math.Round(v * 255f) / 255f;
        }

        /// <summary>
        /// What the 8-bit format keeps of a color.
        /// </summary>
        private static Color Store(Color c)
        {
            return new Color(Quantize(c.r), Quantize(c.g), Quantize(c.b), Quantize(c.a));
        }

        private static int Wrap(int v, int size)
        {
            int m = v % size;
            return m < 0 ? m + size : m;
        }

        /// <summary>
        /// Outside the texture the coordinates repeat.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            if (columns == 0 || rows == 0)
            {
                return Color.clear;
            }
            return Pixels[Wrap(y, rows) * columns + Wrap(x, columns)];
        }

        /// <summary>
        /// A write outside the texture is ignored.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= columns || y >= rows)
            {
                return;
            }
            Pixels[y * columns + x] = Store(color);
        }

        /// <summary>
        /// Sets every pixel, row by row from the bottom.
        /// </summary>
        public void SetPixels(Color[] colors)
        {
            Color[] pixels = Pixels;
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Store(colors[i]);
            }
        }

        public void Apply()
        {
        }

        /// <summary>
        /// The pixels as the contents of a PNG file: 8-bit RGBA, top row first.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            return PngCodec.Encode(columns, rows, Pixels);
        }
    }
}
