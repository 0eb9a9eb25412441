/*
 * Renders one row of a song list (a background bar, the song title, and play/add/remove buttons)
 * and handles hover, double-click play and drag-to-reorder for that row. setSong binds an album, a
 * song and a row index. It also places the buttons and picks add or remove depending on whether
 * the album is the global playlist. Select and Unselect set colour targets that OnFrameMove eases
 * toward, and OnFrameRender draws with the eased values. A drag starts in OnMouseDown and
 * OnMouseMove, is shown by OnFrameRender and RenderDragLine through the shared Global.g_cover, and
 * ends in OnMouseUp.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Bririvel.Core;
using Bririvel.Core.SongType;
using Microsoft.DirectX.Direct3D;

namespace Bririvel._2D
{
    /// <summary>
    /// Enclosing class for displaying a song.
    /// </summary>
    class SongDisplayer : Objet
    {
        /// <summary>
        /// Vertical offset of the list. Every row's top edge is index * Global.g_space_y + delta_y,
        /// and it is read once from Global when the type initialises.
        /// </summary>
        private static int delta_y = Global.g_delta_y;

        /// <summary>
        /// Row background alpha when not hovered. It is 50 or 30 so that neighbouring rows
        /// alternate shades.
        /// </summary>
        private int unselected_alpha;
        private int selected_alpha;
        /// <summary>
        /// Names of this length or longer are cut to max_char - 3 characters plus "...". For
        /// example, a 70-character name becomes its first 57 characters followed by "...".
        /// </summary>
        private static int max_char = 60;
        /// <summary>
        /// cur_time wraps back to 0 once it exceeds this value.
        /// </summary>
        private static float delta_x = 400;

        private Album album;
        private Song song;
        private int index;
        /// <summary>
        /// Start offset into the name used when truncating. setSong resets it to 0.
        /// </summary>
        int cur_index;
        private string cur_string;

        /// <summary>
        /// The cur_ values are what gets drawn. OnFrameMove moves them toward the matching dest_
        /// values each frame.
        /// </summary>
        private float cur_redcolor;
        private float cur_alpha;
        private float dest_alpha;
        private float dest_redcolor;
        private float cur_time;
        bool selected;
        /// <summary>
        /// Clickable row width: 512 without a slider, or 492 with one. Hit tests need 0 &lt; x &lt;
        /// sizex.
        /// </summary>
        private float sizex;

        Button playButton;
        Button addButton;
        Button removeButton;

        /// dragdrop
        protected bool lclicked_inside;
        /// <summary>
        /// Mouse position at the press inside this row. A later move with a different y turns the
        /// press into a drag.
        /// </summary>
        protected int clickx; protected int clicky;
        /// <summary>
        /// Last mouse y. It places the drag ghost and the drop line, and triggers auto-scroll.
        /// </summary>
        protected int deltaY;


        /// <summary>
        /// Default constructor, which name
        /// </summary>
        /// <param name="i"></param>
        public SongDisplayer(int i)
        {
                // The buttons are created once per displayer and reused, because setSong only
                // repositions and enables them.
                playButton = new GlowingButton("control_play", 0, 0, 255, 255, "Play");
                addButton = new GlowingButton("add", 0, 0, 255, 255, "Add to playlist");
                removeButton = new GlowingButton("delete", 0, 0, 255, 255, "Remove from playlist");

                playButton.Click += new Button.OnClick(OnPlay);
                addButton.Click += new Button.OnClick(OnAdd);
                removeButton.Click += new Button.OnClick(OnRemove);
                
                objets.Add(playButton);
                objets.Add(addButton);
                objets.Add(removeButton);

            selected_alpha = 99;
            if (i % 2 == 0)
                unselected_alpha = 50;
            else
                unselected_alpha = 30;
            
            cur_alpha = unselected_alpha;
            // Unselect only sets targets, so cur_redcolor starts at 0 and is eased toward 220 by
            // OnFrameMove.
            Unselect();
        }

        /// <summary>
        /// Play now this song! 
        /// </summary>
        public void OnPlay()
        {
            song.ActionPlay(Bririvel.Core.Global.GetCurrentAlbum());
        }

        /// <summary>
        /// Add this song to the current playlist
        /// </summary>
        public void OnAdd()
        {
            // The song always goes to the global playlist, whichever album the row belongs to.
            Bririvel.Core.Global.Add(song, Bririvel.Core.Global.g_albumPlaylist );
        }

        /// <summary>
        /// Remove this song from the current playlist
        /// </summary>
        public void OnRemove()
        {
            Bririvel.Core.Global.Remove(song);
        }

        /// <summary>
        /// Format string according to the song
        /// </summary>
        /// <returns></returns>
        private string ComputeString()
        {
            return ComputeString(song);
        }
        private string ComputeString(Song leSong)
        {
            string str = "";
            if (leSong == null)
                return str;
            if (leSong.Name == null)
                return str;
            if (leSong.Name.Length < max_char)
                str = leSong.Name;
            else
                str = (leSong.Name.Substring(cur_index, max_char - 3)) + "...";
            return str;
        }

        /// <summary>
        /// Select the song
        /// </summary>
        private void Select()
        {
            selected = true;
            dest_redcolor = 150;
            dest_alpha = selected_alpha;
            // Current values snap straight to the targets, so the hover highlight appears at once,
            // while Unselect lets it fade out gradually.
            cur_redcolor = dest_redcolor;
            cur_alpha = dest_alpha;
        }

        /// <summary>
        /// Unselect the song
        /// </summary>
        private void Unselect()
        {
            cur_time = 0;
            selected = false;
            dest_redcolor = 220;
            dest_alpha = unselected_alpha;
        }

        /// <summary>
        /// On double click, play the song.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override bool OnMouseDoubleclick(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            int xpos = e.X;
            int ypos = e.Y;

            // This is the same row hit test used by OnMouseMove and OnMouseDown. For row 2, y must
            // be above 2 * g_space_y + delta_y and at most 3 * g_space_y + delta_y, so each
            // boundary pixel belongs to the upper row.
            if (xpos > 0 && xpos < sizex && ypos > index * Global.g_space_y + delta_y && ypos <= (index + 1) * Global.g_space_y + delta_y)
            {
                if (song != null)
                {
                    song.ActionPlay(Bririvel.Core.Global.GetCurrentAlbum());
                }
                // The double click counts as handled inside the row even when no song is bound.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set the song to display
        /// </summary>
        /// <param name="p"></param>
        /// <param name="i"></param>
        internal void setSong(Core.Album album, Song p, int i, bool slider)
        {
            this.album = album;
            song = p;
            index = i;
            cur_time = 0;
            cur_index = 0;
            // A row without a song has no buttons.
            playButton.Actif = p != null;
            // Add and remove start disabled and are re-enabled below only when a song is bound.
            addButton.Actif = false;
            removeButton.Actif = false;

            if (p != null)
            {
                cur_string = ComputeString();
                // Button x is 475, or 455 when a slider takes the right edge. Add and remove share
                // the slot 18 pixels further right because only one of them is active at a time.
                int pos = 475;

                if (!slider)
                {
                    pos = 475;
                    sizex = 512;
                }
                else
                {
                    pos = 455;
                    sizex = 512-20;
                }
                    
                playButton.SetPosition(pos, delta_y + index * Global.g_space_y + 2);
                pos += 18;
                addButton.SetPosition(pos, delta_y + index * Global.g_space_y + 2);
                removeButton.SetPosition(pos, delta_y + index * Global.g_space_y + 2);

                // This is a reference comparison with the global playlist: rows shown inside it
                // offer remove, and rows anywhere else offer add.
                if (album == Global.g_albumPlaylist)
                {
                    addButton.Actif = false;
                    removeButton.Actif = true;
                }
                else
                {
                    addButton.Actif = true;
                    removeButton.Actif = false;
                }
            }
        }

        public void RenderDragLine()
        {
            // The line is drawn when the mouse is within the row below this one. It appears as a
            // red 2-pixel line at this row's bottom edge, and this song is reported to the cover
            // as the drop destination.
            if (deltaY > (index + 1) * Global.g_space_y + delta_y && deltaY <= (index + 2) * Global.g_space_y + delta_y && song!=null)
            {
                Global.g_sprite.Draw2D(Global.g_blacktexture, new Rectangle(0, 0, 512, 2),
                    new SizeF(512, 2), new PointF(0, (index + 1) * Global.g_space_y + delta_y),
                    Color.FromArgb(200, Color.Red));

                Global.g_cover.SetDestSong(song);
            }
        }

        /// <summary>
        /// Rendering.
        /// </summary>
        public override void OnFrameRender()
        {
            cur_string = ComputeString();

            if (song == null)
                return;

            if (Global.g_currentPlayingSong == song)
            {
                // The playing song's bar uses four times the eased alpha, capped at 255. An
                // unhovered even row gives 50 * 4 = 200, and a hovered row gives 99 * 4 = 396,
                // which is clamped to 255.
                float coef = cur_alpha * 4;
                if (coef > 255)
                    coef = 255;
                Global.g_sprite.Draw2D(Global.g_blacktexture, new Rectangle(0, 0, 512, Global.g_space_y),
                  new SizeF(512, Global.g_space_y), new PointF(0, index * Global.g_space_y + delta_y),
                  Color.FromArgb((int)coef,7,43,68));
            }
            else
            {
                Global.g_sprite.Draw2D(Global.g_blacktexture, new Rectangle(0, 0, 512, Global.g_space_y),
                    new SizeF(512, Global.g_space_y), new PointF(0, index * Global.g_space_y + delta_y),
                    Color.FromArgb((int)cur_alpha, Color.Black));
            }

            // Ending and restarting the sprite batch flushes the background bar before the text is
            // drawn, so the title appears on top.
            Global.g_sprite.End();
            Global.g_sprite.Begin(SpriteFlags.AlphaBlend);

            // A hovered row gets a full blue channel (255) instead of 220.
            if(selected)
                Global.g_titleFont.DrawText(null, cur_string, 4, index * Global.g_space_y + delta_y, Color.FromArgb((int)cur_redcolor, (int)cur_redcolor, 255));
            else
                Global.g_titleFont.DrawText(null, cur_string, 4, index * Global.g_space_y + delta_y, Color.FromArgb((int)cur_redcolor, (int)cur_redcolor, 220));

            // While a drag started from this row, a translucent copy of the dragged song's title
            // follows the mouse y.
            if (lclicked_inside && deltaY != clicky && Global.g_cover.IsDragging())
            {
                string dragCurString = ComputeString(Global.g_cover.GetDragSong());

                Global.g_sprite.Draw2D(Global.g_blacktexture, new Rectangle(0, 0, 512, Global.g_space_y),
                    new SizeF(512, Global.g_space_y), new PointF(0, deltaY),
                    Color.FromArgb(128, 7, 43, 68));

                Global.g_titleFont.DrawText(null, dragCurString, 4, deltaY, Color.FromArgb((int)cur_redcolor, (int)cur_redcolor, 220));
            }

            if (Global.g_cover.IsDragging())
            {
                // During a drag, the cover scrolls down when the mouse is below y 497 and up when
                // it is within 15 pixels of the list top.
                if(deltaY > 497)
                {
                    Global.g_cover.GoDown();
                }
                if(deltaY < delta_y+15)
                {
                    Global.g_cover.GoUp();
                }
            }
            base.OnFrameRender();/// render buttons if any
        }

        /// <summary>
        /// Mouse management... since it's the easiest way to get the hovered song
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);

            deltaY = e.Y;
            int xpos = e.X;
            int ypos = e.Y;

            // Any vertical movement after a press inside this row starts dragging this row's song.
            // The call repeats on every move while the button is held.
            if (lclicked_inside && deltaY != clicky)
            {
                Global.g_cover.StartDrag(song);
            }

            if (xpos > 0 && xpos < sizex && ypos > index * Global.g_space_y + delta_y && ypos <= (index + 1) * Global.g_space_y+delta_y)
            {
                Select();
                return true;
            }

            Unselect();
            return false;
        }

        public override bool OnMouseDown(object sender, EventArgs e2)
        {
            if (base.OnMouseDown(sender, e2))
                return true;

            System.Windows.Forms.MouseEventArgs e = (System.Windows.Forms.MouseEventArgs)e2;

            int xpos = e.X;
            int ypos = e.Y;

            if (xpos > 0 && xpos < sizex && ypos > index * Global.g_space_y + delta_y && ypos <= (index + 1) * Global.g_space_y + delta_y)
            {
                clickx = e.X;
                clicky = e.Y;
                lclicked_inside = true;
                return true;
            }
            return false;
        }

        public override bool OnMouseUp(object sender, EventArgs e2)
        {
            // The drag ends on every mouse up, wherever it happens and before the buttons see the
            // event.
            Global.g_cover.StopDrag();
            lclicked_inside = false;

            if (base.OnMouseUp(sender, e2))
                return true;
           
            return false;

        }

        /// <summary>
        /// Framemove to update attributes
        /// </summary>
        /// <param name="elapsedTime"></param>
        public override void OnFrameMove(float elapsedTime)
        {
            base.OnFrameMove(elapsedTime);

            if (song == null)
                return;

            // Exponential easing: each frame closes a 5 * elapsedTime share of the gap. For
            // example, with cur 30, dest 99 and elapsed 0.02, diff is 345, so cur rises by 6.9 to
            // 36.9.
            float diff = (dest_alpha - cur_alpha) * 5;
             cur_alpha += diff * elapsedTime;

             diff = (dest_redcolor - cur_redcolor) * 5;
             cur_redcolor += diff * elapsedTime;

    
            // The values are clamped to 0..255 because Color.FromArgb throws for channel values
            // outside that range.
            if (cur_alpha < 0)
                cur_alpha = 0;
            if (cur_redcolor < 0)
                cur_redcolor = 0;
            if (cur_alpha > 255)
                cur_alpha = 255;
            if (cur_redcolor > 255)
                cur_redcolor = 255;

            // cur_time grows by 10 per second and wraps once it passes delta_x (400), which takes
            // about 40 seconds. Unselect and setSong reset it.
            cur_time += elapsedTime*10;
         
            if (cur_time > delta_x)
            {
                cur_time = 0;
            }
        }
    }
}
