/*
 * Hit-tests the pointer against one edge or corner zone of the main form and resizes the form
 * while a left-button drag that began in that zone lasts. OnMouseDown saves the screen cursor
 * position and the form bounds. Each OnMouseMove then recomputes the bounds from those saved
 * values plus the total cursor offset, held at Framework.MinWindowSize, and OnMouseUp ends the
 * drag. Presses and moves are ignored while the form is maximised or the setting is off.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Bririvel.Core;
using Microsoft.Samples.DirectX.UtilityToolkit;

namespace Bririvel._2D
{
    /// <summary>
    /// One edge or corner of the window, numbered as on a numeric keypad (8 is the top edge, 1 the
    /// bottom left corner); dragging it sizes the window while window_sizable is set.
    /// </summary>
    class ResizeControl : Objet
    {
        /// <summary>
        /// Thickness in pixels of an edge zone; CORNER is the side of a corner square and also the
        /// inset that keeps edge strips clear of the corners.
        /// </summary>
        private static int BORDER = 3;
        private static int CORNER = 6;

        private int side;
        private bool dragging = false;
        /// <summary>
        /// Every move is measured against these saved values, not against the previous move, so
        /// rounding never accumulates.
        /// </summary>
        private Point start;
        private Rectangle startBounds;

        public ResizeControl(int side)
        {
            this.side = side;
        }

        private bool Enabled()
        {
            return Properties.Settings.Default.window_sizable && Global.g_form.WindowState != FormWindowState.Maximized;
        }

        private bool Left() { return side == 7 || side == 4 || side == 1; }
        private bool Right() { return side == 9 || side == 6 || side == 3; }
        private bool Top() { return side == 7 || side == 8 || side == 9; }
        private bool Bottom() { return side == 1 || side == 2 || side == 3; }

        private bool IsOver(int x, int y)
        {
            int sx = Global.g_window_sx;
            int sy = Global.g_window_sy;
            // A corner owns a small square, an edge the strip between two corners.
            int zx = (side == 8 || side == 2) ? -1 : (side == 4 || side == 6 ? BORDER : CORNER);
            int zy = (side == 4 || side == 6) ? -1 : (side == 8 || side == 2 ? BORDER : CORNER);
            // With an 800-pixel-wide window, side 6 gives zx = 3, so h needs x >= 797; side 9
            // gives zx = 6, so x >= 794; side 8 gives zx = -1, so x must lie in 6..793.
            bool h = zx < 0 ? (x >= CORNER && x < sx - CORNER) : (Left() ? x < zx : x >= sx - zx);
            bool v = zy < 0 ? (y >= CORNER && y < sy - CORNER) : (Top() ? y < zy : y >= sy - zy);
            return h && v;
        }

        private Cursor SizeCursor()
        {
            if (side == 8 || side == 2)
                return Cursors.SizeNS;
            if (side == 4 || side == 6)
                return Cursors.SizeWE;
            return (side == 7 || side == 3) ? Cursors.SizeNWSE : Cursors.SizeNESW;
        }

        public override bool OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!Enabled())
                return false;
            if (dragging)
            {
                // Cursor.Position is in screen coordinates, so the offset stays correct while
                // moving the left or top edge shifts the form under the pointer.
                int dx = Cursor.Position.X - start.X;
                int dy = Cursor.Position.Y - start.Y;
                Rectangle r = startBounds;
                Size min = Framework.MinWindowSize;
                if (Left())
                {
                    // Clamping dx keeps the right edge where it started: with width 400 and
                    // minimum 200, a 300-pixel drag to the right moves X by only 200 and leaves
                    // width 200.
                    dx = Math.Min(dx, r.Width - min.Width);
                    r.X += dx;
                    r.Width -= dx;
                }
                if (Right())
                    r.Width = Math.Max(min.Width, r.Width + dx);
                if (Top())
                {
                    dy = Math.Min(dy, r.Height - min.Height);
                    r.Y += dy;
                    r.Height -= dy;
                }
                if (Bottom())
                    r.Height = Math.Max(min.Height, r.Height + dy);
                Global.g_form.Bounds = r;
            }
            else if (!IsOver(e.X, e.Y))
            {
                return false;
            }
            // Also reached while dragging with the pointer outside the zone, so the size cursor
            // stays until release.
            Global.g_Cursor = SizeCursor();
            return true;
        }

        public override bool OnMouseDown(object sender, EventArgs e2)
        {
            MouseEventArgs e = (MouseEventArgs)e2;
            if (!Enabled() || e.Button != MouseButtons.Left || !IsOver(e.X, e.Y))
                return false;
            dragging = true;
            start = Cursor.Position;
            startBounds = Global.g_form.Bounds;
            return true;
        }

        public override bool OnMouseUp(object sender, EventArgs e)
        {
            // Clears the drag even when resizing is disabled, and reports true only for the
            // release that ends one.
            bool wasDragging = dragging;
            dragging = false;
            return wasDragging;
        }
    }
}
