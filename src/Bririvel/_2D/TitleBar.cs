/*
 * Draws a title strip across the top YY pixels of the window, with the version text, minimize,
 * maximize and quit buttons, and, when the window is sizable and not maximized, a 2-pixel border
 * and eight resize controls added as child objects. The strip's opacity eases each frame toward
 * dest_alpha, which mouse hover raises and leaving lowers. Pressing inside the strip starts a drag
 * that shifts the form by the mouse delta on every move until release. The base handlers are asked
 * first on move, press and release, and when sizing is enabled and they claim the event, the strip
 * does nothing more.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Reflection;
using Bririvel.Core;
using Bririvel;

namespace Bririvel._2D
{
    class TitleBar : Objet
    {
        protected float cur_alpha;
        protected int off_alpha = 14;
        protected int on_alpha = 255;
        protected float percent;
        protected int vv;
        protected int dest_alpha;
        protected float YY = 13;
        protected string tooltip = "Move Bririvel";
        protected bool lclicked_inside;
        protected bool over;
        protected int clickx;
        protected int clicky;
        private static Version ver = Assembly.GetExecutingAssembly().GetName().Version;

        private OFont titleFont;
        private Button[] mbut_son;

        public TitleBar()
        {
            // cur_alpha takes off_alpha's initial 14 before off_alpha becomes 150, so the strip
            // fades in from almost transparent to 150 at startup.
            cur_alpha = off_alpha;
            off_alpha = 150;
            percent = 0;
            dest_alpha = off_alpha;

            // Eight resize controls, one for each argument from 1 to 9 except 5.
            objets.Add(new ResizeControl(8));
            objets.Add(new ResizeControl(2));
            objets.Add(new ResizeControl(4));
            objets.Add(new ResizeControl(6));
            objets.Add(new ResizeControl(1));
            objets.Add(new ResizeControl(7));
            objets.Add(new ResizeControl(9));
            objets.Add(new ResizeControl(3));

            titleFont = new OFont(12, FontWeight.Normal, "tahoma");
            objets.Add(titleFont);

            // n is post-incremented on each Click line, so each button is created and wired at the
            // same index, 0, 1 and 2 in turn.
            int n = 0;
            mbut_son = new Button[3];
            mbut_son[n] = new GlowingButton("mbt_min", 15, 15, 192, 192, "Minimize Bririvel");
            mbut_son[n++].Click += new Button.OnClick(Global.Minimize);
            mbut_son[n] = new GlowingButton("mbt_max", 15, 15, 192, 192, "Maximize Bririvel");
            mbut_son[n++].Click += new Button.OnClick(Global.Maximize);
            mbut_son[n] = new GlowingButton("mbt_quit", 15, 15, 192, 192, "Quit Bririvel");
            mbut_son[n++].Click += new Button.OnClick(Global.Quit);

            foreach (Button b in mbut_son)
            {
                objets.Add(b);
            }
        }

        public override void OnFrameRender()
        {
            // Both colours use the strip's current alpha scaled by the global alpha.
            Color fr = Color.FromArgb((int)(cur_alpha * Global.g_alpha), Color.FromArgb(192, 192, 192));
            Color f = Color.FromArgb((int)(cur_alpha * Global.g_alpha), Color.FromArgb(192, 192, 192));
            Global.g_sprite.Draw2D(Global.g_blacktexture, Rectangle.Empty, new SizeF(Global.g_window_sx, YY), new PointF(0, 0), Color.FromArgb((int)(cur_alpha * Global.g_alpha), Color.FromArgb(95, 95, 118)));

            // The sprite transform is reset so the text rectangle at (4,1) is not shifted by any
            // transform left on the sprite.
            Global.g_sprite.Transform = Matrix.Identity;
            // ToString(2) keeps only major and minor, e.g. "Bririvel v1.4".
            titleFont.DrawText(Global.g_sprite, "Bririvel v" + ver.ToString(2), new Rectangle(4, 1, 640, 20), DrawTextFormat.None, f);
            if (Properties.Settings.Default.window_sizable && Global.g_form.WindowState != FormWindowState.Maximized)
            {
                // Border thickness: four lines along the top, bottom, left and right edges.
                int rs = 2;

                Global.g_sprite.Draw2D(Global.g_blacktexture, Rectangle.Empty, new SizeF(Global.g_window_sx, rs), new PointF(0, 0), fr);
                Global.g_sprite.Draw2D(Global.g_blacktexture, Rectangle.Empty, new SizeF(Global.g_window_sx, rs), new PointF(0, Global.g_window_sy - rs), fr);
                Global.g_sprite.Draw2D(Global.g_blacktexture, Rectangle.Empty, new SizeF(rs, Global.g_window_sy), new PointF(0, 0), fr);
                Global.g_sprite.Draw2D(Global.g_blacktexture, Rectangle.Empty, new SizeF(rs, Global.g_window_sy), new PointF(Global.g_window_sx - rs, 0), fr);
            }

            base.OnFrameRender();
        }

        public override void OnFrameMove(float elapsedTime)
        {
            if (!Actif)
                return;

            // Moves a fixed fraction of the remaining gap at a rate of 5 per second. From 150
            // toward 255 with elapsedTime 0.02, dca is 525 and cur_alpha becomes 160.5. The clamp
            // guards against overshoot from long frames.
            float dca = (dest_alpha - cur_alpha) * 5;
            cur_alpha += dca * elapsedTime;
            if (cur_alpha < 0.0f)
                cur_alpha = 0;
            if (cur_alpha > 255.0f)
                cur_alpha = 255;
        }
        public override bool OnMouseDoubleclick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Y < YY)
            {
                Global.Maximize();
                return true;
            }
            return false;
        }

        public override bool OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Unless a drag is under way, a move claimed by the base handler while sizing is
            // enabled only brightens the strip.
            if (!lclicked_inside && base.OnMouseMove(sender, e) && Properties.Settings.Default.window_sizable)
            {
                dest_alpha = on_alpha;
                return true;
            }
            if (!Actif)
                return false;
            if (e.Y < YY)
            {
                dest_alpha = on_alpha;
                Global.g_tooltip = tooltip;
                over = true;
            }
            else
            {
                if (!lclicked_inside)
                    dest_alpha = off_alpha;
                over = false;
            }
            // Hold the press point fixed and move the form by the offset. Pressing at (100,5) and
            // moving to (110,7) shifts the form by (10,2), which puts the cursor back at (100,5)
            // relative to the form.
            if (lclicked_inside)
            {
                int dx, dy;
                dx = e.X - clickx;
                dy = e.Y - clicky;

                Global.g_form.Location = new Point(dx + Global.g_form.Location.X, dy + Global.g_form.Location.Y);
            }

            // Only a drag consumes the move; hovering alone lets it pass on.
            return lclicked_inside;
        }

        public override bool OnMouseDown(object sender, EventArgs e2)
        {
            if (base.OnMouseDown(sender, e2) && Properties.Settings.Default.window_sizable)
                return true;
            // e2 must be a MouseEventArgs, or the cast throws InvalidCastException.
            MouseEventArgs e = ((MouseEventArgs)e2);
            if (e.Y < YY)
            {
                clickx = e.X;
                clicky = e.Y;
                vv = 0;
                lclicked_inside = true;
                return true;
            }
            return false;
        }

        public override bool OnMouseUp(object sender, EventArgs e2)
        {
            if (base.OnMouseUp(sender, e2) && Properties.Settings.Default.window_sizable)
                return true;
            if (!Actif)
                return false;
            MouseEventArgs e = ((MouseEventArgs)e2);
            // A release that ends a drag is consumed. lclicked_inside is cleared on every path
            // that reaches this point.
            if (lclicked_inside)
            {
                lclicked_inside = false;
                return true;
            }
            if (e.Y < YY)
                lclicked_inside = false;

            lclicked_inside = false;
            return false;
        }

        public override void OnResetDevice()
        {
            base.OnResetDevice();
            // Recomputed on each device reset so the buttons stay right-aligned in 15-pixel steps.
            // With a window width of 800 they sit at x 755, 770 and 785.
            mbut_son[0].SX = 14;
            mbut_son[0].SY = 10;
            mbut_son[1].SX = 14;
            mbut_son[1].SY = 10;
            this.mbut_son[2].SX = 14;
            this.mbut_son[2].SY = 10;
            this.mbut_son[0].SetPosition(Global.g_window_sx - 45, 2);
            this.mbut_son[1].SetPosition(Global.g_window_sx - 30, 2);
            this.mbut_son[2].SetPosition(Global.g_window_sx - 15, 2);
        }

    }
}
