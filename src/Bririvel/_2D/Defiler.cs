/*
 * A horizontal seek bar drawn with sprites, made of a left cap, repeated centre tiles, a right cap
 * and a draggable button. Each render reads the playback percent from the audio player while
 * something is playing, otherwise from the theme manager, and turns it into the button's pixel
 * offset v. A mouse down on the button starts a drag, mouse moves keep a clamped drag offset vv,
 * and mouse up turns v + vv back into a percent sent to the same source. Textures are loaded on
 * device reset and released on device loss, and the tile size they give is the divisor that render
 * and mouse code depend on.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;


namespace Bririvel._2D
{
    class Defiler : Bririvel.Core.Objet
    {
        /// <summary>
        /// Pixels taken off the track length, so v maps 0..100 percent onto 0..(SX * tile count -
        /// ADJUST).
        /// </summary>
        private int ADJUST = 27;
        /// <summary>
        /// Size of one centre tile, set in OnResetDevice; SX must be nonzero before render or mouse
        /// handling, because both divide W by it.
        /// </summary>
        public int SX;
        public int SY;
        public int X;
        public int Y;
        public int W;

        protected Microsoft.DirectX.Direct3D.Texture tex_sel_left = null;
        protected Microsoft.DirectX.Direct3D.Texture tex_sel_center = null;
        protected Microsoft.DirectX.Direct3D.Texture tex_sel_right = null;
        protected Microsoft.DirectX.Direct3D.Texture tex_sel_button = null;
        protected float cur_alpha;
        protected float percent;
        /// <summary>
        /// v is the button offset from X, recomputed every render; vv is the drag offset added to v
        /// while the button is held.
        /// </summary>
        protected int v;
        protected int vv;
        /// <summary>
        /// Target opacity that cur_alpha eases towards, switched between off_alpha and on_alpha by
        /// hover.
        /// </summary>
        protected int dest_alpha;
        protected int off_alpha = 64;
        protected int on_alpha = 255;
        protected bool over;
        protected string tooltip = "";
        protected bool lclicked_inside = false;
        /// <summary>
        /// Mouse X at the moment the drag started; vv is measured from it.
        /// </summary>
        protected int clickx;

        public Defiler()
        {
            this.cur_alpha = 64;
            // Replaces the field's initial 64, so the resting opacity is 200 and cur_alpha rises
            // from 64 towards it.
            this.off_alpha = 200;
            this.percent = 0;

            this.dest_alpha = this.off_alpha;
        }

        public override void OnLostDevice()
        {
            // Each texture is nulled after disposal, so render skips drawing it until
            // OnResetDevice reloads it.
            if (tex_sel_left != null) { tex_sel_left.Dispose(); tex_sel_left = null; }
            if (tex_sel_center != null) { tex_sel_center.Dispose(); tex_sel_center = null; }
            if (tex_sel_right != null) { tex_sel_right.Dispose(); tex_sel_right = null; }
            if (tex_sel_button != null) { tex_sel_button.Dispose(); tex_sel_button = null; }
        }

        public override void OnResetDevice()
        {
            tex_sel_left = TextureLoader.FromFile(Bririvel.Core.Global.g_device, Bririvel.Core.Global.g_basepath + @"\content\" + @"sel_left.png");
            tex_sel_center = TextureLoader.FromFile(Bririvel.Core.Global.g_device, Bririvel.Core.Global.g_basepath + @"\content\" + @"sel_center.png");
            tex_sel_right = TextureLoader.FromFile(Bririvel.Core.Global.g_device, Bririvel.Core.Global.g_basepath + @"\content\" + @"sel_right.png");
            tex_sel_button = TextureLoader.FromFile(Bririvel.Core.Global.g_device, Bririvel.Core.Global.g_basepath + @"\content\" + @"sel_button.png");

            // Only the centre texture sets the tile size; the caps are placed from it.
            SX = tex_sel_center.GetLevelDescription(0).Width;
            SY = tex_sel_center.GetLevelDescription(0).Height;
        }

        public override void OnCreateDevice(Device dev)
        {
            base.OnCreateDevice(dev);
        }

        public override void OnDestroyDevice()
        {
            base.OnDestroyDevice();
        }

        public override void OnFrameMove(float elapsedTime)
        {
            if (Actif == false)
                return;

            // Animation d'opacité
            float res = (dest_alpha - cur_alpha) * 5f;
            // Moves five times the remaining gap per second, so the opacity closes in gradually:
            // from 64 towards 255 with 0.02 s elapsed, it becomes 64 + 191 * 5 * 0.02 = 83.1.
            cur_alpha += res * elapsedTime;

            // A long frame can overshoot, so the value is clamped to the 0..255 colour range.
            if (cur_alpha < 0)
                cur_alpha = 0;
            if (cur_alpha > 255)
                cur_alpha = 255;
        }

        public override void OnFrameRender()
        {
            //caluler l'avancement du son.
            float fs = Bririvel.Core.Audio.Player.getCurrentPercent();
            // The percent and v are updated before the Actif check, so they stay current even
            // while the bar is hidden.
            if (Bririvel.Core.Global.g_now_playing)
            {
                this.percent = fs;
            }
            else
            {
                if (Bririvel.Core.Global.g_themeManager != null)
                {
                    this.percent = Bririvel.Core.Global.g_themeManager.getCurrentPercent();
                }
                else
                {
                    this.percent = 0;
                }
            }

            int nbl = this.W / SX;

            // With SX = 16 and W = 200, nbl is 12 and the track is 192 - 27 = 165 pixels; at 50
            // percent, v = 96 - 13.5 = 82.5, truncated to 82.
            this.v = (int)(SX * nbl * this.percent / 100 - this.percent / 100 * this.ADJUST);


            if (Actif == false)
                return;

            // Ends the current sprite batch and starts a new alpha-blended one, so the button goes
            // in its own batch ahead of the track.
            Bririvel.Core.Global.g_sprite.End();
            Bririvel.Core.Global.g_sprite.Begin(SpriteFlags.AlphaBlend);


            // Bouton sur le slider.
            if (tex_sel_button != null)
            {
                if (!this.lclicked_inside)
                    Bririvel.Core.Global.g_sprite.Draw2D(tex_sel_button, new PointF(0, 0), 0f, new PointF(X + this.v, Y), Color.FromArgb((int)(cur_alpha * Bririvel.Core.Global.g_alpha), Color.White));
                // While dragging, two half-opacity buttons are drawn: one at the current playback
                // position and one where it would be dropped.
                if (this.lclicked_inside)
                {
                    Bririvel.Core.Global.g_sprite.Draw2D(tex_sel_button, new PointF(0, 0), 0f, new PointF(X + this.v, Y), Color.FromArgb((int)(cur_alpha / 2 * Bririvel.Core.Global.g_alpha), Color.White));
                    Bririvel.Core.Global.g_sprite.Draw2D(tex_sel_button, new PointF(0, 0), 0f, new PointF(X + this.v + vv, Y), Color.FromArgb((int)(cur_alpha / 2 * Bririvel.Core.Global.g_alpha), Color.White));
                }
            }

            Bririvel.Core.Global.g_sprite.End();
            Bririvel.Core.Global.g_sprite.Begin(SpriteFlags.AlphaBlend);

            // Défilement
            // Bord gauche
            if (this.tex_sel_left != null)
            {
                // The track is always drawn at full opacity times the global alpha, unlike the
                // button, which uses the eased cur_alpha.
                Bririvel.Core.Global.g_sprite.Draw2D(tex_sel_left, new PointF(0, 0), 0f, new PointF(X, Y), Color.FromArgb((int)(255 * Bririvel.Core.Global.g_alpha), Color.White));
            }

            // Milieu
            if (this.tex_sel_center != null)
            {
                for (int ii = 0; ii < nbl; ii++)
                {
                    // Tiles begin 8 pixels right of X, and the right cap sits just after the last
                    // one: with SX = 16 and nbl = 12, tiles span X + 8 to X + 199 and the cap sits
                    // at X + 200.
                    Bririvel.Core.Global.g_sprite.Draw2D(tex_sel_center, new PointF(0, 0), 0f, new PointF(X + SX * ii + 8, Y), Color.FromArgb((int)(255 * Bririvel.Core.Global.g_alpha), Color.White));
                }
            }
            // Bord droit
            if (this.tex_sel_right != null)
            {
                Bririvel.Core.Global.g_sprite.Draw2D(tex_sel_right, new PointF(0, 0), 0f, new PointF(X + SX * nbl + 8, Y), Color.FromArgb((int)(255 * Bririvel.Core.Global.g_alpha), Color.White));
            }

            Bririvel.Core.Global.g_sprite.End();
            Bririvel.Core.Global.g_sprite.Begin(SpriteFlags.AlphaBlend);
        }

        /// <summary>
        /// Float position and width are truncated to whole pixels.
        /// </summary>
        internal void SetPosition(float x, int y, float sx)
        {
            this.X = (int)x;
            this.Y = y;
            this.W = (int)sx;
        }

        public override bool OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (Actif == false)
                return false;

            // logique du slider.
            if (e.X > (X + this.v) && e.X < (X + this.v + 32))
            {
                if (e.Y > Y && e.Y < Y + 18)
                {
                    this.dest_alpha = this.on_alpha;
                    this.over = true;
                }
                else
                {
                    // During a drag, the button keeps its bright opacity even when the pointer
                    // leaves it.
                    if (lclicked_inside == false)
                    {
                        this.dest_alpha = this.off_alpha;
                    }
                    this.over = false;
                }
            }
            else
            {
                if (lclicked_inside == false)
                {
                    this.dest_alpha = this.off_alpha;
                }
                this.over = false;
            }

            if (lclicked_inside)
            {
                int nbl = this.W / SX;

                // vv is clamped so that v + vv stays within 0..track length: with v = 82 and maxv
                // = 165, a 100-pixel drag gives vv = 83.
                vv = e.X - clickx;
                int minv = -0;
                int maxv = SX * nbl * 100 / 100 - this.ADJUST;
                if ((vv + this.v) < minv)
                {
                    vv = (minv - this.v);
                }
                if ((vv + this.v) > maxv)
                {
                    vv = (maxv - this.v);
                }
            }

            // Returns true only while dragging, so the move is reported as handled.
            return lclicked_inside;
        }


        public override bool OnMouseDown(object sender, EventArgs e2)
        {
            // The event argument must be a MouseEventArgs; unlike the other handlers, this one
            // does not check Actif.
            System.Windows.Forms.MouseEventArgs e = (System.Windows.Forms.MouseEventArgs)e2;

            // logique du slider.
            if (e.X > (X + this.v) && e.X < (X + this.v + 32))
            {
                if (e.Y > Y && e.Y < Y + 18)
                {
                    clickx = e.X;
                    this.vv = 0;
                    this.lclicked_inside = true;
                    return true;
                }
            }

            return false;
        }


        public override bool OnMouseUp(object sender, EventArgs e2)
        {
            if (Actif == false)
                return false;

            System.Windows.Forms.MouseEventArgs e = (System.Windows.Forms.MouseEventArgs)e2;

            if (lclicked_inside)
            {
                // logique du slider.
                int nbl = this.W / SX;

                // Turns the dropped position back into a percent with the same track length as
                // render: (82 + 83) / 165 gives 100.
                float j = ((float)this.v + vv) / (SX * nbl - this.ADJUST);
                float f = 100 * j;

                // Sends the seek to the same source render reads from; if neither applies, the
                // drop does nothing.
                if (Bririvel.Core.Global.g_now_playing)
                {
                    Bririvel.Core.Audio.Player.setCurrentPercent(f);
                }
                else if (Bririvel.Core.Global.g_themeManager != null)
                {
                    Bririvel.Core.Global.g_themeManager.setCurrentPercent(f, false);
                }

                this.lclicked_inside = false;
                return true;
            }

            if (e.X > (X + this.v) && e.X < (X + this.v + 32))
            {
                if (e.Y > Y && e.Y < Y + 18)
                {
                    this.lclicked_inside = false;
                }
            }
            // Any release outside a drag clears the flag and leaves the event unhandled.
            lclicked_inside = false;
            return false;
        }
    }
}
