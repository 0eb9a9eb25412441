/*
 * Draws a textured sprite button that fades its opacity toward a target value each frame and
 * raises Click when the mouse is pressed and released inside it. Mouse moves set the target alpha,
 * and the tooltip and cursor in Global. OnMouseDown records a press inside the bounds, and
 * OnMouseUp fires Click only if that press happened and the release is also inside. The texture is
 * released on device loss and reloaded on reset, and the reload also replaces SX and SY with the
 * image size.
 */
using System;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using System.Windows.Forms;
using Bririvel.Core;

namespace Bririvel._2D
{
public class Button : Bririvel.Core.Objet
{
        /// <summary>
        /// OnLeftDoubleClick is declared but not used in this class.
        /// </summary>
        public delegate void OnClick();
        public delegate void OnLeftDoubleClick();
        protected Texture texture;
		protected int X;
		protected int Y;
		public int SX;
		public int SY;
		protected string image;
		protected float cur_alpha;
		/// <summary>
		/// Rest and hover opacities on a 0–255 scale; dest_alpha holds the value cur_alpha is
		/// fading toward.
		/// </summary>
		protected int off_alpha = 64;
		protected int on_alpha = 255;
		protected int dest_alpha;
		protected string tooltip;
		/// <summary>
		/// Set by a press inside the bounds; a release counts as a click only while this is true.
		/// </summary>
		protected bool lclicked_inside=false;
		public bool Enabled=true;
        private OnClick al=null;
        protected bool over;
        /// <summary>
        /// Custom accessors take a lock on the instance while combining or removing the handler
        /// delegate.
        /// </summary>
        public event OnClick Click
        {
            add
            {
                lock (this)
                    al+=value;
            }
            remove
            {
                lock (this)
                    al-=value;
            }
        }
        public Button()
        {
            
        }
		/// <summary>
		/// SX and SY start at 32 and are replaced by the real texture size in OnResetDevice.
		/// Opacity starts at the rest level.
		/// </summary>
		public Button(string image,int x,int y,string tooltip)
		{
			this.image=image;
			X=x;
			Y=y;
			SX=32;
			SY=32;
			cur_alpha=off_alpha;
			dest_alpha=off_alpha;
			this.tooltip=tooltip;

		}

        	/// <summary>
        	/// Here the off_alpha parameter shadows the field, so cur_alpha and dest_alpha receive
        	/// the caller's value before the field is assigned.
        	/// </summary>
        	public Button(string image, int x, int y, int off_alpha, int on_alpha, string tooltip)
		{
			this.image=image;
			X=x;
			Y=y;
			SX=32;
			SY=32;
			cur_alpha=off_alpha;
			dest_alpha=off_alpha;
			this.off_alpha = off_alpha;
			this.on_alpha = on_alpha;
			this.tooltip=tooltip;
		}
        public override void OnLostDevice()
        {
            if(texture != null) 
			{
				texture.Dispose();
				texture=null;
			}
        }
        public override void OnResetDevice()
        {
            base.OnResetDevice();
            // Loads "<basepath>\content\<image>.png"; the width and height of mip level 0 then
            // become the hit-test size.
            texture = TextureLoader.FromFile(Bririvel.Core.Global.g_device, Bririvel.Core.Global.g_basepath + "\\content\\" + image + ".png");
      
            SX = texture.GetLevelDescription(0).Width;
            SY = texture.GetLevelDescription(0).Height;
        }
        public override void OnCreateDevice(Device dev)
        {
            base.OnCreateDevice(dev);
        }
        public override void OnDestroyDevice()
        {
            base.OnDestroyDevice();
        }
		public override void  OnFrameMove(float elapsedTime)
		{
            if (!Actif)
            {
                return;
            }
            // Moves cur_alpha a fraction of the way to its target, proportional to elapsed time.
            // For example, cur 64, dest 255 and 0.1 s give ds = 955, so cur becomes 159.5. The
            // result is then clamped to 0–255.
            float ds=(dest_alpha-cur_alpha)*5;	
			cur_alpha += ds*elapsedTime;
			if(cur_alpha<0) { cur_alpha = 0; }
			if(cur_alpha>255) { cur_alpha = 255; }
		}
		public override void  OnFrameRender()
		{
            if (!Actif)
            {
                return;
            }
            if(texture!=null) 
			{
				if(Enabled)
				{
                    // The tint is white when enabled and green when disabled. cur_alpha is
                    // truncated to an int for the colour alpha.
                    Bririvel.Core.Global.g_sprite.Draw2D(texture, new PointF(0, 0), 0, new PointF(X, Y), Color.FromArgb((int)cur_alpha,Color.White));
				}
				else
				{
                    Bririvel.Core.Global.g_sprite.Draw2D(texture, new PointF(0, 0), 0, new PointF(X, Y), Color.FromArgb((int)cur_alpha, Color.Green));
				}
			}
		}

        public override bool OnMouseMove(object sender, MouseEventArgs e)
		{
            if (!Actif)
            {
                return false;
            }
			if(!Enabled)
			{
				return false;
			}
			// The edge test is strict, so the border pixels at X, Y, X+SX and Y+SY count as
			// outside.
			if(e.X>X && e.X<X+SX && e.Y>Y && e.Y<Y+SY)
			{
				dest_alpha=on_alpha;
				Bririvel.Core.Global.g_tooltip=tooltip;
                over = true;
                Bririvel.Core.Global.g_Cursor = Cursors.Hand;
				return true;
			}
			else
			{
				// Outside the bounds the target is 0, not off_alpha, so the button fades out
				// fully.
				dest_alpha=0;
                over = false;
				return false;
			}
		}
        public override bool OnMouseDown(object sender, System.EventArgs e2)
		{
			if(!Enabled)
			{
				return false;
			}
            // The cast assumes the caller passes MouseEventArgs; any other EventArgs type throws
            // InvalidCastException.
            MouseEventArgs e = (MouseEventArgs)e2;
			if(e.X>X && e.X<X+SX && e.Y>Y && e.Y<Y+SY)
			{
				lclicked_inside=true;
				return true;
			}
			return false;
		}
        public override bool OnMouseUp(object sender, System.EventArgs e2)
		{
			if(!Enabled)
			{
				return false;
			}
            if (!Actif)
            {
                return false;
            }

            MouseEventArgs e = (MouseEventArgs)e2;
            
			// Requires a press inside, a release inside and at least one subscriber. The flag is
			// cleared on both paths, so each press yields at most one click.
			if(e.X>X && e.X<X+SX && e.Y>Y && e.Y<Y+SY && lclicked_inside && al!=null)
			{
                lclicked_inside=false;
                al();
				return true;
			}
			lclicked_inside=false;
			return false;
		}
		public void SetPosition(int x,int y)
		{
			X=x;
			Y=y;
		}

        /// <summary>
        /// Only hit-tests; returning true claims the double-click without running any action.
        /// </summary>
        public override bool OnMouseDoubleclick(object sender, MouseEventArgs e)
        {
            if (e.X > X && e.X < X + SX && e.Y > Y && e.Y < Y + SY)
            {
                return true;
            }
            return false;
        }
}
}
