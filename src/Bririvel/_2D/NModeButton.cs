/*
 * Extends Button into a multi-state toggle that owns n textures, one per mode, and a tooltip per
 * mode. Each qualifying click advances to the next mode, wraps to 0 after the last, updates the
 * tooltip and raises ModeClick with the new mode. Rendering draws the current mode's texture with
 * two enlarged, tinted glow copies whose opacity follows the hover fade, scaled by Global.g_alpha.
 * Textures are loaded per mode on device reset and disposed on device loss.
 */
using System;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using System.Windows.Forms;


namespace Bririvel._2D
{
    class NModeButton : Button
    {
        public delegate void OnModeClick(int mode);
        protected string[] tooltips;
        private OnModeClick modeClick;
        public event OnModeClick ModeClick
        {
            add
            {
                lock (this)
                {
                    modeClick += value;
                }
            }
            remove
            {
                lock (this)
                {
                    modeClick -= value;
                }
            }
        }
        /// <summary>
        /// One slot per mode, indexed by cur_mode; the slots stay null until OnResetDevice.
        /// </summary>
        protected Microsoft.DirectX.Direct3D.Texture[] textures;
        int n;
        protected int cur_mode;
        /// <summary>
        /// cur_mode must be a valid index into tooltips, or the constructor throws. cur_alpha and
        /// dest_alpha are not set here and start at 0.
        /// </summary>
        public NModeButton(int cur_mode, string image, int n, int x, int y, int off_alpha, int on_alpha, string[] tooltips)
		{
            this.n = n;
            this.tooltips = tooltips;
            this.tooltip = tooltips[cur_mode];
            this.image = image;
            X = x;
            Y = y;
			textures = new Microsoft.DirectX.Direct3D.Texture[n];
			for(int i = 0 ; i < n ; i++)
			{
				textures[i] = null;
			}
			
            this.cur_mode = cur_mode;
			this.off_alpha = off_alpha;
			this.on_alpha=on_alpha;
			
		}
        public override void OnLostDevice()
        {
            for (int i = 0; i < n; i++)
            {
                if (textures[i] != null)
                {
                    textures[i].Dispose();
                    textures[i] = null;
                }
            }
        }
        public override void OnFrameMove(float elapsedTime)
        {
            if (!Actif)
            {
                return;
            }
            // Same time-based fade as Button but with a rate factor of 4 instead of 5.
            float ds=(dest_alpha-cur_alpha)*4;	
			cur_alpha += ds*elapsedTime;
			if(cur_alpha<0) { cur_alpha = 0; }
			if(cur_alpha>255) { cur_alpha = 255; }
		}
        public override void OnResetDevice()
        {
            int i=0;
            // Writing to array elements inside foreach over the same array is allowed. The loop
            // variable t is not used. Files are named image plus the index: for image "m" and n =
            // 3, it loads m0.png, m1.png and m2.png. SX and SY end up holding the last texture's
            // size.
            foreach (Microsoft.DirectX.Direct3D.Texture t in textures)
            {
                textures[i] = TextureLoader.FromFile(Bririvel.Core.Global.g_device, Bririvel.Core.Global.g_basepath + "\\content\\" + image + i + ".png");
                SX = textures[i].GetLevelDescription(0).Width;
                SY = textures[i].GetLevelDescription(0).Height;
                i++;
            }
        }
        public override void OnFrameRender()
        {
            if (!Actif)
            {
                return;
            }
            if (textures[cur_mode] != null)
            {
                Texture tex = textures[cur_mode];
                if(Enabled)
                {
                    // Glow copies scaled about the button centre. For SX = 32 and 1.3, the width
                    // is 41.6 and the left edge is X + 16 − 20.8 = X − 4.8. SX / 2 is integer
                    // division.
                    float lexpand = 1.3f;
                    Bririvel.Core.Global.g_sprite.Draw2D(tex, Rectangle.Empty, new SizeF(SX * lexpand, SY * lexpand), new PointF(SX / 2 + X - SX * lexpand / 2, SY / 2 + Y - SY * lexpand / 2), Color.FromArgb((int)(cur_alpha / 3 * Bririvel.Core.Global.g_alpha), 0xB0, 0xD5, 0xF3));
                    lexpand = 1.15f;
                    Bririvel.Core.Global.g_sprite.Draw2D(tex, Rectangle.Empty, new SizeF(SX * lexpand, SY * lexpand), new PointF(SX / 2 + X - SX * lexpand / 2, SY / 2 + Y - SY * lexpand / 2), Color.FromArgb((int)(cur_alpha * Bririvel.Core.Global.g_alpha), 0xB0, 0xD5, 0xF3));
                    // The base image uses the fixed off_alpha, so only the glow copies respond to
                    // hover.
                    Bririvel.Core.Global.g_sprite.Draw2D(tex, new PointF(0, 0), 0, new PointF(X, Y), Color.FromArgb((int)(off_alpha*Bririvel.Core.Global.g_alpha), Color.White));
                }
                else
                {
                    Bririvel.Core.Global.g_sprite.Draw2D(tex, new PointF(0, 0), 0, new PointF(X, Y), Color.FromArgb((int)(off_alpha * Bririvel.Core.Global.g_alpha), Color.Green));
                }
            }
        }

        public override bool OnMouseUp(object sender, System.EventArgs e2)
        {
            if (!Enabled)
            {
                return false;
            }
            if (!Actif)
            {
                return false;
            }

            MouseEventArgs e = (MouseEventArgs)e2;
            
            // Unlike Button, this needs a ModeClick subscriber; without one the mode never
            // advances. The base Click event is not raised here.
            if (e.X > X && e.X < X + SX && e.Y > Y && e.Y < Y + SY && lclicked_inside && modeClick!=null)
            {
                lclicked_inside=false;
                // Cyclic advance: with n = 3, mode 2 becomes 3 and then wraps to 0.
                cur_mode++;
                if (cur_mode >= n)
                {
                    cur_mode = 0;
                }
                tooltip = tooltips[cur_mode];
                Bririvel.Core.Global.g_tooltip = tooltip;
                modeClick(cur_mode);
				return true;
			}
			lclicked_inside=false;
			return false;
		}
    }
}
