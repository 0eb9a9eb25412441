/*
 * Builds and lays out the on-screen control bar and its status text. The constructor creates two
 * rows of buttons wired to Global handlers, plus the title bar, scroller and sleepy mode. Every
 * child goes into objets, so the base class forwards device, frame and render calls to all of
 * them. OnResetDevice places the rows and the scroller from the window size. OnFrameRender draws
 * all child sprites in one alpha-blended batch, then writes the status and time lines. OnFrameMove
 * counts down the forced-message timer that OnFrameRender checks. OFont2 only stores a height, an
 * integer and a face name.
 */
using System;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using Bririvel.Core;
using Bririvel.Properties;
using Bririvel.Core.Audio;

namespace Bririvel._2D
{
    public class Gui : Objet
    {
        /// <summary>
        /// Transport buttons, placed left to right by array index in OnResetDevice.
        /// </summary>
        Button[] but_son;
        Button[] but_ctrl;
        /// <summary>
        /// Kept public so other code can reach the volume control. It is the same object as
        /// but_ctrl[0].
        /// </summary>
        public VolumeButton volumeButton;

        Defiler leDefiler;
        TitleBar laBarre;
        OFont myFont;
        OFont myFont2;

        SleepyMode sleepyMode;

        public void WakeUp()
        {
            sleepyMode.WakeUp();
        }
        public Gui()
        {
            myFont = new OFont(30, FontWeight.Bold, "tahoma");
            objets.Add(myFont);
            myFont2 = new OFont(23, FontWeight.Bold, "tahoma");
            objets.Add(myFont2);

            // Les boutons sur en bas au milieu
            int c = 0;
            // The array size must match the number of buttons filled in. A spare slot would leave
            // a null that the loops here and in OnResetDevice would pass on or dereference.
            but_son = new Button[7];
            but_son[c] = new GlowingButton("bt_gauche", 5, 5, 255, 192, "Previous Disc", Color.LightGreen);
            // c++ indexes the button just stored and then advances to the next slot.
            but_son[c++].Click += new Button.OnClick(Global.Left);

            but_son[c] = new GlowingButton("bt_skip_bw", 5, 5, 255, 192, "Previous Track", Color.Yellow);
            but_son[c++].Click += new Button.OnClick(Global.Previous);

            but_son[c] = new GlowingButton("bt_play", 55, 5, 255, 192, "Play", Color.SkyBlue);
            but_son[c++].Click += new Button.OnClick(Global.Play);

            but_son[c] = new GlowingButton("bt_pause", 105, 5, 255, 192, "Pause", Color.SkyBlue);
            but_son[c++].Click += new Button.OnClick(Global.Pause);

            but_son[c] = new GlowingButton("bt_stop", 155, 5, 255, 192, "Stop", Color.SkyBlue);
            but_son[c++].Click += new Button.OnClick(Global.Stop);

            but_son[c] = new GlowingButton("bt_skip_fw", 205, 5, 255, 192, "Next Track", Color.Yellow);
            but_son[c++].Click += new Button.OnClick(Global.Next);

            but_son[c] = new GlowingButton("bt_droite", 5, 5, 255, 192, "Next Disc", Color.LightGreen);
            but_son[c++].Click += new Button.OnClick(Global.Right);

            foreach (Button b in but_son)
            {
                objets.Add(b);
            }

            // Les boutons sur en bas de l'ecran a droite
            c = 0;
            but_ctrl = new Button[8];
            but_ctrl[c] = new VolumeButton("bt_volume", "bt_volume2", 155, 55, 255, 192);
            volumeButton = (VolumeButton)but_ctrl[c++];

            but_ctrl[c] = new GlowingButton("bt_search", 255, 55, 255, 192, "Search for a song");
            but_ctrl[c++].Click += new Button.OnClick(Global.Search);

            string[] modes = { "Keep on playing when playlist is over", "Stop when playlist is over", "Repeat playlist", "Randomize playlist" };
            // Starts in the saved playing mode. The count 4 matches the four mode labels. Mode
            // changes go to Global.ChangePlayingMode instead of a Click handler.
            but_ctrl[c] = new NModeButton(Settings.Default.CurPlayingMode, "bt_mode", 4, 255, 55, 255, 192, modes);
            ((NModeButton)but_ctrl[c++]).ModeClick += new NModeButton.OnModeClick(Global.ChangePlayingMode);

            but_ctrl[c] = new GlowingButton("bt_playlist", 5, 55, 255, 192, "Display the playlist", Color.LightSalmon);
            but_ctrl[c++].Click += new Button.OnClick(Global.AffichePlaylist);

            but_ctrl[c] = new GlowingButton("bt_playing", 55, 55, 255, 192, "Display playing disc", Color.LightSteelBlue);
            but_ctrl[c++].Click += new Button.OnClick(Global.AfficheCurrentPlaying);

            but_ctrl[c] = new GlowingButton("bt_pref", 105, 55, 255, 192, "Preferences", Color.Purple);
            but_ctrl[c++].Click += new Button.OnClick(Global.AfficheOptions);

            but_ctrl[c] = new GlowingButton("bt_refresh", 205, 55, 255, 192, "Refresh library", Color.Orange);
            but_ctrl[c++].Click += new Button.OnClick(Global.Refresh);

            but_ctrl[c] = new GlowingButton("bt_delete", 255, 55, 255, 192, "Exit Bririvel", Color.Red);
            but_ctrl[c++].Click += new Button.OnClick(Global.Quit);

            foreach (Button b in but_ctrl)
            {
                objets.Add(b);
            }

            laBarre = new TitleBar();
            objets.Add(laBarre);

            leDefiler = new Defiler();
            objets.Add(leDefiler);
            sleepyMode = new SleepyMode();
            objets.Add(sleepyMode);
        }

        public override void OnResetDevice()
        {
            base.OnResetDevice();

            // Button spacing grows with window width and is capped at 40 extra pixels. For a width
            // of 1024: (512*50)/1600 = 16, so ofsx = 47. From a width of 1792 on, pc is capped, so
            // ofsx = 71. Widths below 512 make pc negative and tighten the spacing below 31.
            float pc = (float)(Global.g_window_sx - 512) * 50 / 1600;
            if (pc > 40)
            {
                pc = 40;
            }
            int ofsx = (int)(31f + pc);
            int i = 0;
            int l = but_son.Length;
            int cx;
            foreach (Button b in but_son)
            {
                cx = Global.g_window_sx / 2;
                // Centres the row on a quarter of the window width, using integer l/2. With 7
                // buttons, index 3 (Pause) sits at the centre and the others step ofsx apart on
                // each side.
                b.SetPosition(cx / 2 - (l / 2) * ofsx + (i * ofsx) - b.SX / 2,
                    Global.g_window_sy - b.SY - 4);
                i++;
            }
            i = 0;
            l = but_ctrl.Length;
            int cx2;
            foreach (Button b in but_ctrl)
            {
                cx2 = Global.g_window_sx / 2;
                // The same layout, shifted by half the width so the row centres on three quarters
                // of the window. With 8 buttons l/2 is 4, so the row sits slightly left of that
                // point.
                b.SetPosition(cx2 / 2 - (l / 2) * ofsx + (i * ofsx) - b.SX / 2 + cx2,
                   Global.g_window_sy - b.SY - 4);
                i++;
            }

            // The scroller spans 80% of the width, centred, 62 pixels above the bottom edge.
            leDefiler.SetPosition(Global.g_window_sx / 2 - ((Global.g_window_sx * 0.8f) / 2),
                Global.g_window_sy - 32 - 30, Global.g_window_sx * 0.8f);
        }

        public override void OnFrameMove(float t)
        {
            base.OnFrameMove(t);
            // t is subtracted each frame. Once the value reaches 0 or less, OnFrameRender stops
            // showing the forced message.
            if (Global.g_ForceDisplayTime > 0)
            {
                Global.g_ForceDisplayTime -= t;
            }
        }
        
        public override void OnFrameRender()
        {

            // Every child sprite is drawn inside this single Begin/End batch. The text below is
            // drawn after End, with a null sprite.
            Global.g_sprite.Begin(SpriteFlags.AlphaBlend);
            base.OnFrameRender();
            Global.g_sprite.End();

            // The text lines slide with g_alpha. At alpha 1, pos is sy-98 and pos2 is sy-120. At
            // alpha 0, both move 50 pixels lower. pos2 is always 22 pixels above pos.
            int pos = Global.g_window_sy - (int)(98 - ((1 - Global.g_alpha) * 50));
            int pos2 = Global.g_window_sy - (int)(120 - ((1 - Global.g_alpha) * 50));

            // A live forced message replaces every other line, including the time, for as long as
            // its timer runs.
            if (Global.g_ForceDisplay != null && Global.g_ForceDisplayTime > 0)
            {
                Global.g_text = Global.g_ForceDisplay;
                myFont.DrawText(null, Global.g_text, new Rectangle(0, pos, Global.g_window_sx, 128),
                    DrawTextFormat.Center, Color.FromArgb(200, Color.White));
                return;
            }

            bool showAdvertiser = false;
            if (Global.GetCurrentAlbum() != null)
            {
                // An advertiser line is shown only for an AlbumAd whose fullname2 is non-empty.
                if (Global.GetCurrentAlbum() is AlbumAd &&
                    Global.GetCurrentAlbum().fullname2 != null &&
                    !Global.GetCurrentAlbum().fullname2.Equals(String.Empty))
                {
                    showAdvertiser = true;
                }
            }

            // The priority is tooltip, then the playing song's name, then the current album name.
            // When none applies, g_text keeps the previous frame's value.
            if (Global.g_tooltip != null)
            {
                Global.g_text = Global.g_tooltip;
            }
            else
            {
                if (Global.g_now_playing)
                {
                    if (Global.g_currentPlayingSong != null)
                    {
                        if (Global.g_currentPlayingSong.Name != null)
                        {
                            Global.g_text = "Now playing : " + Global.g_currentPlayingSong.Name;
                        }
                    }
                }
                else
                {
                    if (Global.g_themeManager != null && Global.GetCurrentAlbum() != null)
                    {
                        Global.g_text = Global.GetCurrentAlbum().fullname;
                    }
                }
            }

            // Search text overrides everything below it. An empty search shows "?". A non-empty
            // second search string is drawn in gray on the upper line.
            if (Global.g_now_searching)
            {
                Global.g_text = Global.g_search_string;

                String s = Global.g_search_string;
                if (s.CompareTo("") == 0)
                {
                    s = "?";
                }
                if (Global.g_search_string2.CompareTo("") == 0)
                {
                    myFont.DrawText(null, s, new Rectangle(0, pos, Global.g_window_sx, 128),
                        DrawTextFormat.Center, Color.FromArgb(200, Color.White));
                }
                else
                {
                    myFont.DrawText(null, s, new Rectangle(0, pos, Global.g_window_sx, 128),
                        DrawTextFormat.Center, Color.FromArgb(200, Color.White));
                    myFont.DrawText(null, Global.g_search_string2, new Rectangle(0, pos2, Global.g_window_sx, 128),
                         DrawTextFormat.Center, Color.FromArgb(200, Color.Gray));

                }
            }
            else
            {
                // Refresh progress replaces the text chosen above, but not the search text, which
                // is handled in the other branch.
                if (Global.g_refreshing)
                {
                    Global.g_text = "Refreshing library : " + Global.g_refresh_percent + "%";
                }
                // The album name goes on the upper line. The lower line shows the advertiser when
                // g_text is just the album name, and otherwise shows g_text, such as a tooltip or
                // the playing song.
                if (showAdvertiser)
                {
                    // toolstring ad : nom de l'annonceur
                    String advertiser = Global.GetCurrentAlbum().fullname2;
                    String albumName = Global.GetCurrentAlbum().fullname;
                    myFont.DrawText(null, albumName, new Rectangle(0, pos2 - 5, Global.g_window_sx, 128),
                        DrawTextFormat.Center, Color.FromArgb(200, Color.White));
                    myFont.DrawText(null, Global.g_text.Equals(albumName) ? advertiser : Global.g_text,
                        new Rectangle(0, pos, Global.g_window_sx, 128),
                        DrawTextFormat.Center, Color.FromArgb(200, Color.White));
                }
                else
                {
                    myFont.DrawText(null, Global.g_text, new Rectangle(0, pos, Global.g_window_sx, 128),
                        DrawTextFormat.Center, Color.FromArgb(200, Color.White));
                }
                
            }
            // The time line shares pos2 with the search and advertiser lines, so it is skipped
            // when either is showing. A total of -1 means there is no time to show.
            if (!Global.g_now_searching && !showAdvertiser)
            {
                float total = Player.getTotalTime();
                if (total != -1)
                {
                    float cur = Player.getCurrentTime();
                    // Converts seconds to ticks, dropping any fraction of a tick.
                    TimeSpan ts_total = new TimeSpan((long)(total * TimeSpan.TicksPerSecond));
                    TimeSpan ts_cur = new TimeSpan((long)(cur * TimeSpan.TicksPerSecond));
                    String s = TsToString(ts_cur) + "/" + TsToString(ts_total);

                    myFont2.DrawText(null, s, new Rectangle(0, pos2, Global.g_window_sx, 128),
                        DrawTextFormat.Center, Color.FromArgb(200, Color.Gray));
                }
            }
        }


        /// <summary>
        /// Zero-pads each field to two digits and shows hours only when they are non-zero. For
        /// example, 65 s gives "01:05" and 3725 s gives "01:02:05". ts.Hours excludes whole days.
        /// </summary>
        private String TsToString(TimeSpan ts)
        {
            String h, m, s;
            h = ts.Hours >= 10 ? "" + ts.Hours : "0" + ts.Hours;
            m = ts.Minutes >= 10 ? "" + ts.Minutes : "0" + ts.Minutes;
            s = ts.Seconds >= 10 ? "" + ts.Seconds : "0" + ts.Seconds;

            if (ts.Hours > 0)
            {
                return h + ":" + m + ":" + s;
            }

            return m + ":" + s;
        }
    }



    public class OFont2
    {
        int height;
        String police;
        int ajzi;

        public OFont2(int height, int rrr, String police)
        {
            this.ajzi = rrr;
            this.height = height;
            this.police = police;
        }
    }
}
