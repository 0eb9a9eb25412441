/*
 * A 64×64 button that draws a coloured glow behind its image. OnFrameMove eases cur_alpha toward
 * dest_alpha and clamps it to 0–255. When enabled, OnFrameRender draws two enlarged copies tinted
 * with the glow colour, then the image in white on top. When disabled, it draws the image in gray
 * only. Every alpha is scaled by the shared Global.g_alpha, so the button fades along with the
 * rest of the scene.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.DirectX.Direct3D;

namespace Bririvel._2D
{
    class GlowingButton : Button
    {
        /// <summary>
        /// Default glow colour, used when the six-argument constructor is called directly.
        /// </summary>
        private Color glowingColor = Color.FromArgb(210, 28, 95);

        /// <summary>
        /// Runs the six-argument constructor first and then replaces the glow colour.
        /// </summary>
        public GlowingButton(string image, int x, int y, int off_alpha, int on_alpha, string tooltip, Color glowingColor):
            this(image, x, y, off_alpha, on_alpha, tooltip)
        {
            this.glowingColor = glowingColor;
        }

        public GlowingButton(string image, int x, int y, int off_alpha, int on_alpha, string tooltip)
        {
            this.image = image;
            X = x;
            Y = y;
            SX = 64;
            SY = 64;
            // Starts fully faded, with no glow until dest_alpha is raised.
            cur_alpha = 0;
            dest_alpha = 0;
            this.off_alpha = off_alpha;
            this.on_alpha = on_alpha;
            this.tooltip = tooltip;
        }

        public override void OnFrameMove(float elapsedTime)
        {
            if (!Actif)
                return;
            // Each frame closes 4 × elapsed of the gap. The clamp keeps the value a legal alpha
            // for Color.FromArgb, which throws on values outside 0–255.
            float diff = (dest_alpha - cur_alpha) * 4;

            cur_alpha += diff * elapsedTime;
            if (cur_alpha < 0) cur_alpha = 0;
            if (cur_alpha > 255)
                cur_alpha = 255;
        }

        public override void OnFrameRender()
        {
            if (!Actif)
                return;
            if (texture != null)
            {
                if (Enabled)
                {
                    // Centering example: with SX 64 and a factor of 1.3 the copy is 83.2 wide, and
                    // its left edge is 32 + X − 41.6 = X − 9.6, so it stays centred on the button.
                    float lexpand = 1.3f;
                    // The outer, larger copy uses half of cur_alpha and the inner 1.15× copy uses
                    // all of it, giving a glow that gets stronger toward the image.
                    Core.Global.g_sprite.Draw2D(
                      texture,
                      Rectangle.Empty,
                      new SizeF(SX * lexpand, SY * lexpand),
                      new System.Drawing.PointF(SX / 2 + X - SX * lexpand / 2, SY / 2 + Y - SY * lexpand / 2),
                      Color.FromArgb((int)(cur_alpha / 2.0f * Bririvel.Core.Global.g_alpha), glowingColor));
                    lexpand = 1.15f;
                    Core.Global.g_sprite.Draw2D(
                      texture,
                      Rectangle.Empty,
                      new SizeF(SX * lexpand, SY * lexpand),
                      new System.Drawing.PointF(SX / 2 + X - SX * lexpand / 2, SY / 2 + Y - SY * lexpand / 2),
                      Color.FromArgb((int)(cur_alpha * Bririvel.Core.Global.g_alpha), glowingColor));
                    Bririvel.Core.Global.g_sprite.Draw2D(texture,
                        new System.Drawing.PointF(0, 0), 0, new System.Drawing.PointF(X, Y),
                        Color.FromArgb((int)(off_alpha * Bririvel.Core.Global.g_alpha), Color.White));
                }
                else
                {
                    Bririvel.Core.Global.g_sprite.Draw2D(texture,
                        new System.Drawing.PointF(0, 0), 0, new System.Drawing.PointF(X, Y),
                        Color.FromArgb((int)(off_alpha * Bririvel.Core.Global.g_alpha), Color.Gray));
                }
            }
        }
    }
}
