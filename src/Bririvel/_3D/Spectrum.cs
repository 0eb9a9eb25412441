using System;
using System.Drawing;
using Microsoft.DirectX.Direct3D;
using Bririvel.Core;
using Bririvel.Core.Audio;

namespace Bririvel._3D
{
    /// <summary>
    /// Bars of the spectrum of what is playing, drawn along the bottom of the window after the
    /// scene.
    /// </summary>
    public class Spectrum : Objet
    {
        private static int NBR_BARS = 32;
        private float[] data;
        public float[] bars = new float[NBR_BARS];

        public void OnFrameRender2()
        {
            if (data == null)
                data = new float[Player.GetDataSize(0)];
            if (!Player.GetData(ref data))
                Array.Clear(data, 0, data.Length);

            // Each bar is the loudest of its share of the first half of the FFT bins.
            int perBar = data.Length / 2 / NBR_BARS;
            for (int i = 0; i < NBR_BARS; i++)
            {
                float max = 0;
                for (int j = 0; j < perBar; j++)
                    max = Math.Max(max, data[i * perBar + j]);
                bars[i] = Math.Min(1.0f, (float)Math.Sqrt(max) * 2.0f);
            }

            if (Global.g_sprite == null || Global.g_blacktexture == null)
                return;
            float w = (float)Global.g_window_sx / NBR_BARS;
            float hmax = Global.g_window_sy / 4;
            Global.g_sprite.Begin(SpriteFlags.AlphaBlend);
            for (int i = 0; i < NBR_BARS; i++)
            {
                float h = bars[i] * hmax;
                Global.g_sprite.Draw2D(Global.g_blacktexture, Rectangle.Empty, new SizeF(w - 2, h),
                    new PointF(i * w, Global.g_window_sy - h), Color.FromArgb((int)(60 * Global.g_alpha), Color.SkyBlue));
            }
            Global.g_sprite.End();
        }
    }
}
