// Stand-in for the FFT of the BASS audio library (Un4seen.Bass): a small windowed radix-2 FFT.
using System;

namespace Un4seen.Bass
{
    internal static class Fft
    {
        // Hann-windowed FFT of n samples (n a power of two); returns n/2 magnitudes,
        // scaled so a full-scale sine peaks near 1.
        public static float[] Magnitudes(float[] samples)
        {
            int n = samples.Length;
            double[] re = new double[n];
            double[] im = new double[n];
            double windowSum = 0;
            for (int i = 0; i < n; i++)
            {
                double w = 0.5 - 0.5 * Math.Cos(2 * Math.PI * i / n);
                re[i] = samples[i] * w;
                windowSum += w;
            }

            Transform(re, im);

            float[] mags = new float[n / 2];
            for (int k = 0; k < mags.Length; k++)
                mags[k] = (float)(2 * Math.Sqrt(re[k] * re[k] + im[k] * im[k]) / windowSum);
            return mags;
        }

        // In-place iterative radix-2 transform
        private static void Transform(double[] re, double[] im)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                    j ^= bit;
                j |= bit;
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
                int half = len / 2;
                double step = -2 * Math.PI / len;
                for (int k = 0; k < half; k++)
                {
                    double wr = Math.Cos(step * k);
                    double wi = Math.Sin(step * k);
                    for (int i = k; i < n; i += len)
                    {
                        int b = i + half;
                        double tr = re[b] * wr - im[b] * wi;
                        double ti = re[b] * wi + im[b] * wr;
                        re[b] = re[i] - tr;
                        im[b] = im[i] - ti;
                        re[i] += tr;
                        im[i] += ti;
                    }
                }
            }
        }
    }
}
