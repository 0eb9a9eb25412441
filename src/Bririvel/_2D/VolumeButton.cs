/*
 * A volume button. The wheel changes the volume in steps, dragging sets it from how far the mouse
 * moved since the press, and a press and release with no movement toggles mute through
 * Global.Mute. OnMouseDown records the start point and volume and sets lclicked_inside. Every
 * mouse move clears willmute, so OnMouseUp mutes only when nothing moved between press and
 * release. Rendering shows a red glow driven by the current volume, and a second image when the
 * volume is at or below zero. That second texture follows the device lifecycle together with the
 * base texture.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using System.Windows.Forms;

namespace Bririvel._2D
{
    public class VolumeButton : Button
    {
        private int origx;
        private int origy;
        private float origvolume;
        /// <summary>
        /// Set on every press and cleared by any mouse move, so it is true only for a press that
        /// has not moved yet.
        /// </summary>
        private bool willmute = true;
        private string image2;

        /// <summary>
        /// Loaded in OnResetDevice and disposed in OnLostDevice, so it is null while the device is
        /// lost.
        /// </summary>
        private Texture texture2;

        public VolumeButton(string image, string image2, int x, int y, int off_alpha, int on_alpha)
        {
            this.image = image;
            this.image2 = image2;
            X = x;
            Y = y;
            SX = 64;
            SY = 64;
            cur_alpha = 0;
            dest_alpha = 0;
            this.off_alpha = off_alpha;
            this.on_alpha = on_alpha;
        }

        public override void OnLostDevice()
        {
            base.OnLostDevice();
            if (texture2 != null)
            {
                texture2.Dispose();
                texture2 = null;
            }
        }
        public override void OnResetDevice()
        {
            base.OnResetDevice();
            // The file is the content folder under the base path, plus image2, plus ".png".
            texture2 = TextureLoader.FromFile(Core.Global.g_device, Core.Global.g_basepath + "\\content\\" + image2 + ".png");
        }

        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            if (!Actif)
                return false;
            if (!Enabled)
                return false;
            // Strict comparisons, so a pointer exactly on an edge counts as outside.
            if (e.X > X && e.X < X + SX && e.Y > Y && e.Y < Y + SY)
            {
                // A backupvolume other than -1 is first restored and then cleared to -1, so
                // wheeling from the muted state continues from the saved volume.
                if (Core.Global.backupvolume != -1)
                {
                    Core.Global.Cur_volume = Core.Global.backupvolume;
                    Core.Global.backupvolume = -1;
                    Core.Global.computeVolumeToolTip();
                }
                // The step is Delta / 50. Steps smaller than 2.55 in size are raised to 2.55, and
                // larger ones are multiplied by 5. For example, a delta of 120 gives 2.4, raised
                // to 2.55, while 240 gives 4.8, which becomes 24. Negative deltas mirror this.
                float f = e.Delta;
                float min = 2.55f;
                if (f < 0)
                {
                    f /= 50f;
                    if (f > -min)
                    {
                        f = -min;
                    }
                    else
                        f *= 5;
                }
                else
                {
                    f /= 50f;
                    if (f < min)
                    {
                        f = +min;
                    }
                    else
                        f *= 5;

                }
                // The step is added with no clamp here.
                Core.Global.Cur_volume += f;
                Core.Global.computeVolumeToolTip();
                return true;
            }
            return false;
        }
        public override bool OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!Actif)
                return false;
            if (!Enabled)
                return false;
            // Any move cancels the pending mute, including moves outside the button.
            willmute = false;
            if (lclicked_inside)
            {
                int dx = -origx + e.X;
                int dy = origy - e.Y;
                float dist = (float)Math.Sqrt(dx * dx + dy * dy);
                // The volume change is 3 × (rightward + upward movement). Screen y grows downward,
                // which is why dy is origy − e.Y. For example, 10 pixels right and 5 up from the
                // press gives +45.
                dist = 3 * (dx + dy);
                Core.Global.Cur_volume = origvolume + dist;
                Core.Global.computeVolumeToolTip();
                return true;
            }
            else
                if (e.X > X && e.X < X + SX && e.Y > Y && e.Y < Y + SY)
                {
                    Core.Global.computeVolumeToolTip();
                    over = true;
                    return true;
                }
            else
                over = false;
            return false;
        }
        public override bool OnMouseDown(object sender, EventArgs e2)
        {
            if (!Enabled)
                return false;
            // Reset on every press, even one outside the button, so a later move still decides
            // whether release mutes.
            willmute = true;
            MouseEventArgs e = (MouseEventArgs)e2;
            if (e.X > X && e.X < X + SX && e.Y > Y && e.Y < Y + SY)
            {
                origx = e.X;
                origy = e.Y;
                origvolume = Core.Global.Cur_volume;
                lclicked_inside = true;
                return true;
            }
            return false;
        }
        public override bool OnMouseUp(object sender, EventArgs e2)
        {
            if (!Enabled)
                return false;
            if (!Actif)
                return false;
            MouseEventArgs e = (MouseEventArgs)e2;
            // Mutes only when the release lands inside the button and willmute survived since the
            // press.
            if (e.X > X && e.X < X + SX && e.Y > Y && e.Y < Y + SY && willmute)
            {
                Core.Global.Mute();
                Core.Global.computeVolumeToolTip();
            }
            // Any release ends the drag, wherever it happens.
            lclicked_inside = false;
            return false;
        }
        public override void OnFrameRender()
        {
            // dest_alpha follows the volume and is set on every render, before the Actif check, so
            // the glow strength tracks loudness.
            dest_alpha = (int)Core.Global.Cur_volume;
            if (!Actif)
                return;
            if (texture != null)
            {
                if (Enabled)
                {
                    // At zero or below, the second image replaces both the glow and the normal
                    // image.
                    if (Core.Global.Cur_volume > 0)
                    {
                        float lexpand = 1.3f;
                        // The outer copy uses a third of cur_alpha in pure red, and the inner
                        // 1.15× copy uses all of it.
                        Core.Global.g_sprite.Draw2D(
                          texture,
                          Rectangle.Empty,
                          new SizeF(SX * lexpand, SY * lexpand),
                          new System.Drawing.PointF(SX / 2 + X - SX * lexpand / 2, SY / 2 + Y - SY * lexpand / 2),
                          Color.FromArgb((int)(cur_alpha / 3.0f * Bririvel.Core.Global.g_alpha), 255, 0, 0));
                        lexpand = 1.15f;
                        Core.Global.g_sprite.Draw2D(
                          texture,
                          Rectangle.Empty,
                          new SizeF(SX * lexpand, SY * lexpand),
                          new System.Drawing.PointF(SX / 2 + X - SX * lexpand / 2, SY / 2 + Y - SY * lexpand / 2),
                          Color.FromArgb((int)(cur_alpha * Bririvel.Core.Global.g_alpha), 255, 0, 0));
                        Bririvel.Core.Global.g_sprite.Draw2D(texture,
                            new System.Drawing.PointF(0, 0), 0, new System.Drawing.PointF(X, Y),
                            Color.FromArgb((int)(off_alpha * Bririvel.Core.Global.g_alpha), Color.White));
                    }
                    else
                    {
                        Bririvel.Core.Global.g_sprite.Draw2D(texture2,
                            new System.Drawing.PointF(0, 0), 0, new System.Drawing.PointF(X, Y),
                            Color.FromArgb((int)(off_alpha * Bririvel.Core.Global.g_alpha), Color.White));
                    }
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
