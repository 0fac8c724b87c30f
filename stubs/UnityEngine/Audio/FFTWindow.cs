// Stand-in for the Unity engine: the window functions for AudioSource.GetSpectrumData, and the FFT behind it.
using System;

namespace UnityEngine
{
    public enum FFTWindow
    {
        BlackmanHarris
    }

    /// <summary>
    /// The spectrum maths: a window over a block of output samples, a radix-2 FFT, and the magnitudes.
    /// The one window the game asks for is the four-term Blackman-Harris.
    /// </summary>
    internal static class AudioSpectrum
    {
        /// <summary>
        /// Fills spectrum (n bins, n a power of two) from the 2n samples of block: the
        /// block is windowed, transformed, and bin k gets the amplitude of the frequency k * rate / (2n),
        /// scaled so that a sine of amplitude A centred on a bin reads A there (DC reads its mean).
        /// </summary>
        internal static void Compute(float[] block, float[] spectrum)
        {
            int m = block.Length;
            double[] re = new double[m];
            double[] im = new double[m];
            double windowSum = 0;
            for (int i = 0; i < m; i++)
            {
                double w = Window(i, m);
                windowSum += w;
                re[i] = block[i] * w;
            }
            Transform(re, im);
            if (windowSum <= 0)
            {
                windowSum = 1;
            }
            for (int k = 0; k < spectrum.Length; k++)
            {
                double magnitude = Math.Sqrt(re[k] * re[k] + im[k] * im[k]);
                spectrum[k] = (float)(magnitude * (k == 0 ? 1.0 : 2.0) / windowSum);
            }
        }

        private static double Window(int i, int m)
        {
            double a = 2.0 * Math.PI * (m > 1 ? (double)i / (m - 1) : 0.0);
            return 0.35875 - 0.48829 * Math.Cos(a) + 0.14128 * Math.Cos(2 * a) - 0.01168 * Math.Cos(3 * a);
        }

        /// <summary>In-place iterative radix-2 FFT; the length must be a power of two.</summary>
        private static void Transform(double[] re, double[] im)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                {
                    j ^= bit;
                }
                j ^= bit;
                if (i < j)
                {
                    double t = re[i];
                    re[i] = re[j];
                    re[j] = t;
                    t = im[i];
                    im[i] = im[j];
                    im[j] = t;
                }
            }
            for (int len = 2; len <= n; len <<= 1)
            {
                double angle = -2.0 * Math.PI / len;
                double wRe = Math.Cos(angle);
                double wIm = Math.Sin(angle);
                int half = len >> 1;
                for (int start = 0; start < n; start += len)
                {
                    double cRe = 1.0;
                    double cIm = 0.0;
                    for (int k = 0; k < half; k++)
                    {
                        int a = start + k;
                        int b = a + half;
                        double tRe = re[b] * cRe - im[b] * cIm;
                        double tIm = re[b] * cIm + im[b] * cRe;
                        re[b] = re[a] - tRe;
                        im[b] = im[a] - tIm;
                        re[a] += tRe;
                        im[a] += tIm;
                        double nRe = cRe * wRe - cIm * wIm;
                        cIm = cRe * wIm + cIm * wRe;
                        cRe = nRe;
                    }
                }
            }
        }
    }
}
