// Stand-in for the Unity engine: a 2D texture as a real pixel buffer (get/set pixels, PNG encode and decode).
using System;

namespace UnityEngine
{
    /// <summary>
    /// The pixels are kept as Colors, row 0 at the bottom as in Unity. Formats with 8 bits per channel
    /// round what is stored to 1/255 steps (RGB24 keeps no alpha, Alpha8 keeps only alpha). The buffer
    /// is allocated on the first pixel access, so a large blank placeholder costs nothing until used.
    /// Apply has nothing to upload to; the pixels are always what the last Set call left.
    /// </summary>
    public class Texture2D : Texture
    {
        private const int PlaceholderSize = 100;

        private int m_Width;
        private int m_Height;
        private TextureFormat m_Format;
        private bool m_MipChain;
        private Color[] m_Pixels;

        /// <summary>
        /// A blank 100 x 100 RGBA32 texture of transparent pixels (what Resources.Load makes for a missing
        /// texture; a blank Sprite uses one too).
        /// </summary>
        internal Texture2D() : this(PlaceholderSize, PlaceholderSize, TextureFormat.RGBA32, false)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            if (width < 0 || height < 0)
            {
                throw new ArgumentException("Texture2D: negative size " + width + " x " + height);
            }
            m_Width = width;
            m_Height = height;
            m_Format = format;
            m_MipChain = mipmap;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
            : this(width, height, format, mipmap)
        {
        }

        public override int width
        {
            get { return m_Width; }
        }

        public override int height
        {
            get { return m_Height; }
        }

        public TextureFormat format
        {
            get { return m_Format; }
        }

        private Color[] Pixels
        {
            get
            {
                if (m_Pixels == null)
                {
                    m_Pixels = new Color[m_Width * m_Height];
                }
                return m_Pixels;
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
        /// What the texture's format keeps of a color.
        /// </summary>
        private Color Store(Color c)
        {
            switch (m_Format)
            {
                case TextureFormat.RGBA32:
                case TextureFormat.ARGB32:
                    return new Color(Quantize(c.r), Quantize(c.g), Quantize(c.b), Quantize(c.a));
                case TextureFormat.RGB24:
                    return new Color(Quantize(c.r), Quantize(c.g), Quantize(c.b), 1f);
                case TextureFormat.Alpha8:
                    return new Color(1f, 1f, 1f, Quantize(c.a));
                default:
                    return c;
            }
        }

        private int WrapCoord(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                int m = v % size;
                return m < 0 ? m + size : m;
            }
            return v < 0 ? 0 : (v >= size ? size - 1 : v);
        }

        /// <summary>
        /// Outside the texture the coordinates repeat or clamp by wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0)
            {
                return Color.clear;
            }
            x = WrapCoord(x, m_Width);
            y = WrapCoord(y, m_Height);
            return Pixels[y * m_Width + x];
        }

        /// <summary>
        /// Samples at normalized coordinates (0..1 across the texture) with bilinear filtering between
        /// texel centers.
        /// </summary>
        public Color GetPixelBilinear(float u, float v)
        {
            if (m_Width == 0 || m_Height == 0)
            {
                return Color.clear;
            }
            float fx = u * m_Width - 0.5f;
            float fy = v * m_Height - 0.5f;
            int x0 = (int)Math.Floor(fx);
            int y0 = (int)Math.Floor(fy);
            float tx = fx - x0;
            float ty = fy - y0;
            Color c00 = GetPixel(x0, y0);
            Color c10 = GetPixel(x0 + 1, y0);
            Color c01 = GetPixel(x0, y0 + 1);
            Color c11 = GetPixel(x0 + 1, y0 + 1);
            return Color.Lerp(Color.Lerp(c00, c10, tx), Color.Lerp(c01, c11, tx), ty);
        }

        /// <summary>
        /// A write outside the texture is ignored.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
            {
                return;
            }
            Pixels[y * m_Width + x] = Store(color);
        }

        public Color[] GetPixels()
        {
            return (Color[])Pixels.Clone();
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            var result = new Color[blockWidth * blockHeight];
            Color[] pixels = Pixels;
            for (int j = 0; j < blockHeight; j++)
            {
                Array.Copy(pixels, (y + j) * m_Width + x, result, j * blockWidth, blockWidth);
            }
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_Width * m_Height)
            {
                throw new ArgumentException("Texture2D.SetPixels: the array must hold width * height colors");
            }
            Color[] pixels = Pixels;
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Store(colors[i]);
            }
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length != blockWidth * blockHeight)
            {
                throw new ArgumentException("Texture2D.SetPixels: the array must hold blockWidth * blockHeight colors");
            }
            Color[] pixels = Pixels;
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    pixels[(y + j) * m_Width + x + i] = Store(colors[j * blockWidth + i]);
                }
            }
        }

        private void CheckBlock(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
            {
                throw new ArgumentException("Texture2D: block " + x + "," + y + " " + blockWidth + " x " + blockHeight
                    + " is outside the " + m_Width + " x " + m_Height + " texture");
            }
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }

        /// <summary>
        /// The pixels as the contents of a PNG file: 8-bit RGBA (RGB for an RGB24 texture), top row first.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            return PngCodec.Encode(m_Width, m_Height, Pixels, m_Format != TextureFormat.RGB24);
        }

        /// <summary>
        /// Replaces the texture with a decoded PNG (size from the file, format RGBA32). Other image
        /// formats are not decoded: it returns false and the texture is left as it was.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            Color[] decoded;
            if (!PngCodec.TryDecode(data, out w, out h, out decoded))
            {
                return false;
            }
            m_Width = w;
            m_Height = h;
            m_Format = TextureFormat.RGBA32;
            m_Pixels = decoded;
            for (int i = 0; i < decoded.Length; i++)
            {
                decoded[i] = Store(decoded[i]);
            }
            return true;
        }
    }
}
