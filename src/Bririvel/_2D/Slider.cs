/*
 * A draggable vertical thumb that maps its Y offset within a track to an index from 0 to
 * nbelement-1. SliderMove fires whenever that index changes. Dragging in OnMouseMove turns the
 * pixel offset into an index. SetPosition, the mouse wheel and GoUp move by index and turn it back
 * into a pixel offset. ResetPosition returns the thumb to its start without raising the event.
 */
using System;
using System.Drawing;
using Microsoft.DirectX.Direct3D;
using Bririvel.Core;

namespace Bririvel._2D
{
	class Slider : Button
	{
        /// <summary>
        /// The track height in pixels. The thumb can travel zy-16 pixels.
        /// </summary>
        public int zy;

        protected bool inside;
        protected bool clicked;
        protected int clicked_x;
        protected int clicked_y;
        /// <summary>
        /// zy0 is the starting Y and serves as the index-0 origin. rx and ry store the start
        /// position that ResetPosition restores.
        /// </summary>
        protected int zy0;
        protected int pos;
        /// <summary>
        /// The default of 1 gives a single position until setNbrElement is called.
        /// </summary>
        protected int nbelement = 1;
        protected int rx;
        protected int ry;

        private OnSliderMove sliderMove;

        public delegate void OnSliderMove(int pos);
        public event OnSliderMove SliderMove
        {
            add
            {
                sliderMove += value;
            }
            remove
            {
                sliderMove -= value;
            }
        }

        public Slider(String image, int x, int y, int zy)
        {
            this.image = image;
            this.zy = zy;
            this.zy0 = y;
            X = x;
            Y = y;
            rx = x;
            ry = y;
            SX = 64;
            SY = 64;
            cur_alpha = off_alpha;
            dest_alpha = off_alpha;

        }

        public override void OnFrameRender()
        {
            if (texture != null)
            {
                Global.g_sprite.Draw2D(texture, new PointF(0, 0), 0, new PointF(X, Y), Color.White);
            }
        }

        public override bool OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            bool handled = false;
            if (!Actif)
            {
                return false;
            }

            if (e.X > X && e.X < X + SX && e.Y > Y && e.Y < Y + SY)
            {
                // c'est dans le bouton
                inside = true;
                handled = true;

            }
            else
            {
                // c'est en dehors du bouton
                inside = (e.Button == System.Windows.Forms.MouseButtons.Left && clicked);

            }

            // The grab offset is recorded only when a press begins, so the thumb keeps its
            // distance from the cursor instead of jumping to it.
            if (inside && e.Button == System.Windows.Forms.MouseButtons.Left && !clicked)
            {
                clicked_x = X - e.X;
                clicked_y = Y - e.Y;
            }

            clicked = inside && e.Button == System.Windows.Forms.MouseButtons.Left;

            if (clicked && inside)
            {
                handled = true;
                int az = zy - 16;

                Y = e.Y + clicked_y;
                if (Y < ry)
                {
                    Y = ry;
                }
                if (Y > az + ry)
                {
                    Y = az + ry;
                }

                // With zy=116, az is 100. With nbelement=5 and zy0=0, Y=50 gives 50*5/100-1 = 1,
                // Y=100 gives 4, and Y=0 gives -1, which is clamped to 0.
                int now_pos = (((Y - zy0) * nbelement) / az) - 1;
                if (now_pos < 0)
                {
                    now_pos = 0;
                }

                // Handlers receive the new index while pos still holds the old one.
                if (now_pos != pos)
                {
                    if (sliderMove != null)
                    {
                        sliderMove(now_pos);
                    }
                    pos = now_pos;
                }
            }
            return handled;
        }

        internal void setNbrElement(int p)
        {
            nbelement = p;
        }

        public override bool OnMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A negative delta, meaning the wheel turned down, moves one index further. A positive
            // delta moves one index back. SetPosition clamps the result.
            SetPosition(pos + (e.Delta < 0 ? 1 : -1));
            return true;
        }

        internal void ResetPosition()
        {
            // pos is cleared without raising SliderMove.
            X = rx;
            Y = ry;
            pos = 0;
        }

        internal void SetPosition(int newpos)
        {
            if (newpos < 0)
            {
                newpos = 0;
            }
            // Clamps to the last index.
            if (newpos > (nbelement - 1))
            {
                newpos = (nbelement - 1);
            }
            if (newpos != pos)
            {
                int az = zy - 16;
                // This is the inverse of the drag mapping. With az=100 and nbelement=5, index 2
                // gives Y = zy0+60. Index 0 is forced to the top of the track.
                Y = ((az * (newpos + 1)) / nbelement) + zy0;
                if (newpos == 0)
                {
                    Y = zy0;
                }
                if (sliderMove != null)
                {
                    sliderMove(newpos);
                }
                pos = newpos;
            }
        }

        internal void GoUp()
        {
            // At index 0, nothing happens and no event is raised.
            if (pos > 0)
            {
                SetPosition(pos - 1);
            }
        }
    }
}
