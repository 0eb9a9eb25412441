/*
 * Checks album scanning, playback control, track-end behaviour, seeking and volume by driving the
 * main window's input handlers and reading the program's globals. Show, WindowPointFor and Row
 * find where a track row or a row button appears on the current case. Row turns a row and button
 * index into a texture position, and WindowPointFor searches the window for the pixel whose pick
 * lands nearest to it. Click and M build the mouse events that the tests send. The static helpers
 * are imported by PlaylistTests, and each test stops playback or restores settings it changed,
 * because all tests share one running program.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Bririvel._2D;
using Bririvel.Core;
using Bririvel.Core.Audio;
using Bririvel.Core.SongType;
using static Bririvel.Tests.ProgramFixture;

namespace Bririvel.Tests
{
    [Collection("Program")]
    public class PlaybackTests
    {
        public const string A = "Test Artist A - First Album", B = "Test Artist B - Second Album";

        /// <summary>
        /// Every event built here is a left-button event; clicks and delta default to a plain press
        /// with no wheel turn.
        /// </summary>
        public static MouseEventArgs M(Point p, int clicks = 1, int delta = 0)
        {
            return new MouseEventArgs(MouseButtons.Left, clicks, p.X, p.Y, delta);
        }

        /// <summary>Brings the album to the front of the carousel, flipped or not.</summary>
        public static Album Show(string name, bool flip)
        {
            Album a = Ui(() => Global.g_albumLoader.lesAlbums.Cast<Album>().First(x => x.fullname == name));
            // CloseDisc runs before JumpTo so the case that was open before does not stay flipped.
            Ui(() => { Global.CloseDisc(); Global.g_themeManager.JumpTo(a, flip); });
            Wait(() => Global.GetCurrentAlbum() == a && Global.g_cover.Actif == flip, 20);
            // The 60 frames let the jump and flip animations finish before any picking.
            Frames(60);
            return a;
        }

        /// <summary>The window point over a point of the current case's texture, found by picking.</summary>
        public static Point WindowPointFor(int tx, int ty)
        {
            return Ui(() =>
            {
                Point best = Point.Empty;
                // The mouse position is saved because the scan overwrites g_mouseX and g_mouseY,
                // which GetTextureCoord picks from.
                int bestd = int.MaxValue, mx = Global.g_mouseX, my = Global.g_mouseY;
                Action<int, int, int, int, int> scan = (x0, x1, y0, y1, step) =>
                {
                    for (int wx = x0; wx < x1; wx += step)
                        for (int wy = y0; wy < y1; wy += step)
                        {
                            Global.g_mouseX = wx;
                            Global.g_mouseY = wy;
                            int x, y;
                            // A hit counts when its Manhattan distance in texture pixels beats the
                            // best so far; ties keep the first window pixel found.
                            if (Global.g_themeManager.leTheme.GetCurrentCDCase().GetTextureCoord(null, M(Point.Empty), out x, out y)
                                && Math.Abs(x - tx) + Math.Abs(y - ty) < bestd)
                            {
                                bestd = Math.Abs(x - tx) + Math.Abs(y - ty);
                                best = new Point(wx, wy);
                            }
                        }
                };
                // Coarse pass on an 8-pixel grid across the whole window.
                scan(0, Global.g_window_sx, 0, Global.g_window_sy, 8);
                // Fine pass over the 16 by 16 block around the coarse winner: a best of (208, 160)
                // is refined over x 200..215 and y 152..167. With no hit at all, best stays at (0,
                // 0) and the block is searched around the origin.
                scan(best.X - 8, best.X + 8, best.Y - 8, best.Y + 8, 1);
                Global.g_mouseX = mx;
                Global.g_mouseY = my;
                return best;
            });
        }

        /// <summary>A track row (0 is "Everything") or the centre of its play/add/remove button.</summary>
        public static Point Row(int row, int button = -1)
        {
            // Rows are g_space_y apart below g_delta_y, and the +10 aims inside the row.
            int y = Global.g_delta_y + row * Global.g_space_y + 10;
            // Row bodies are aimed at texture x 200. Buttons sit 18 texel apart from x 475, so
            // button 1 is at x = 475 + 18 + 6 = 499, two texels below the row point.
            return button < 0 ? WindowPointFor(200, y) : WindowPointFor(475 + 18 * button + 6, y + 2);
        }

        public static void Click(Point p)
        {
            Ui(() =>
            {
                // The move is sent before the press so hover state matches the click point.
                Global.g_mainWindow.OnMouseMove(null, new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
                Global.g_mainWindow.OnMouseDown(null, M(p));
                Global.g_mainWindow.OnMouseUp(null, M(p));
            });
        }

        public static string[] Names(Album a)
        {
            return Ui(() => a.songs.Cast<Song>().Select(s => s.Name).ToArray());
        }

        public static string Playing()
        {
            return Ui(() => Global.g_currentPlayingSong == null ? null : Global.g_currentPlayingSong.Name);
        }

        public static float Time()
        {
            return Ui(() => Player.getCurrentTime());
        }

        [Fact]
        public void ScanNamesAlbumsFromTagsAndMakesTheArt()
        {
            Album a = Show(A, false);
            Assert.Equal(new[] { "Alpha Song", "Beta Song" }, Names(a));
            // The art is named after the album's guid, and its width must equal the TextureSize
            // setting.
            Image art = Image.FromFile(Path.Combine(Bin, "data", a.guid + ".jpg"));
            Assert.Equal(Ui(() => Bririvel.Properties.Settings.Default.TextureSize), art.Width);
            art.Dispose();

            // A palette picture, as a GIF's, makes the art too.
            string gif = Path.Combine(Bin, "palette.gif"), thumb = Path.Combine(Bin, "data", "palette.jpg");
            // A 4 by 4 bitmap saved as GIF gives a palette-indexed image for GenerateThumbnail to
            // convert to a 256 by 256 JPEG.
            using (Bitmap b = new Bitmap(4, 4))
                b.Save(gif, System.Drawing.Imaging.ImageFormat.Gif);
            Ui(() => Global.g_albumLoader.GenerateThumbnail(gif, thumb, System.Drawing.Imaging.ImageFormat.Jpeg, 256, 256));
            Assert.True(File.Exists(thumb));
        }

        [Fact]
        public void PlayAllPlaysTheAlbumAndShowsItAsNowPlaying()
        {
            Show(A, false);
            // Stop and ClearCurrentPlaylist run first so PlayNow builds the playlist from the
            // album shown.
            Ui(() => { Global.Stop(); Global.ClearCurrentPlaylist(); Global.PlayNow(); });
            Wait(() => Global.g_text == "Now playing : Alpha Song" && Player.getCurrentTime() > 0.3f, 10);
            Assert.Equal(new[] { "Alpha Song", "Beta Song" }, Names(Global.g_albumPlaylist));
            // The test track lasts about three seconds.
            Assert.InRange(Ui(() => Player.getTotalTime()), 2.9f, 3.1f);
            Ui(() => Global.Stop());
        }

        [Fact]
        public void RowPlayButtonPlaysThatTrack()
        {
            Show(B, true);
            // Row 0 is "Everything", so row 2 with button 0 is the album's second song.
            Click(Row(2, 0));
            Wait(() => Playing() == "Delta Song" && Player.getCurrentTime() > 0.2f, 10);
            Ui(() => { Global.Stop(); Global.CloseDisc(); });
        }

        [Fact]
        public void DoubleClickFlipsTheCaseThenPlaysTheRow()
        {
            Show(A, true);
            // The row point is found while the case is flipped, because the rows can only be
            // picked on the Cover.
            Point row = Row(1);
            Show(A, false);
            Ui(() => { Global.Stop(); Global.g_currentPlayingSong = null; });
            // The case is not flipped: its rows are not Actif and take no click, the case flips.
            Ui(() => Global.g_mainWindow.OnMouseMove(null, M(row, 0)));
            Ui(() => Global.g_mainWindow.OnMouseDoubleClick(null, M(row, 2)));
            Assert.True(Ui(() => Global.g_cover.Actif));
            Assert.Null(Playing());
            Frames(60);
            // After 60 frames the flip has settled, and the same point now hits row 1, the first
            // song.
            Ui(() => Global.g_mainWindow.OnMouseDoubleClick(null, M(row, 2)));
            Wait(() => Playing() == "Alpha Song" && Player.getCurrentTime() > 0.2f, 10);
            Ui(() => { Global.Stop(); Global.CloseDisc(); });
        }

        [Fact]
        public void PauseStopNextAndPreviousAct()
        {
            Show(A, false);
            Ui(() => { Global.ClearCurrentPlaylist(); Global.PlayNow(); });
            Wait(() => Time() > 0.3f, 10);
            Ui(() => Global.Pause());
            float held = Time();
            Frames(20);
            // An exact equality: after 20 frames of pause the position must not have moved at all.
            Assert.Equal(held, Time());
            Ui(() => Global.Play());
            Wait(() => Time() > held + 0.1f, 5);
            Ui(() => Global.Next());
            Wait(() => Playing() == "Beta Song", 5);
            Ui(() => Global.Previous());
            Wait(() => Playing() == "Alpha Song", 5);
            // Next while paused goes to the next track; play after stop while paused runs again.
            Wait(() => Time() > 1f, 5);
            Ui(() => { Global.Pause(); Global.Next(); });
            // After Next the new track must be early in its run, not carrying over the old
            // position.
            Wait(() => Playing() == "Beta Song" && Time() > 0.1f && Time() < 0.9f, 5);
            Ui(() => { Global.Pause(); Global.Stop(); });
            // After Stop the player reports a total time of -1.
            Assert.Equal(-1f, Ui(() => Player.getTotalTime()));
            Ui(() => Global.Play());
            Wait(() => Time() > 0.2f, 5);
            Ui(() => Global.Stop());
        }

        [Fact]
        public void TrackEndMovesOnAsThePlayingModeSays()
        {
            Album a = Show(A, false), b = Show(B, false);
            Song alpha = (Song)a.songs[0];
            // Mode 3 is set first, so the first R press wraps around to mode 0. The playlist is
            // B's two songs followed by Alpha, so Alpha is its last entry.
            Ui(() => { Global.ChangePlayingMode(3); Global.ClearCurrentPlaylist(); Global.Add((Song)b.songs[0]); Global.Add((Song)b.songs[1]); Global.Add(alpha); });
            Func<int, string> endOfAlpha = mode =>
            {
                // The mode hotkey (R) steps through the four modes of the mode button.
                Ui(() => Global.g_mainWindow.OnGKeyDown(null, new KeyEventArgs(Keys.R)));
                Assert.Equal(mode, Ui(() => Bririvel.Properties.Settings.Default.CurPlayingMode));
                Ui(() => Global.Play(alpha, true));
                Wait(() => Playing() == "Alpha Song" && Player.getTotalTime() > 0, 5);
                // Jumping to 80 percent lets the track end soon, which makes the mode decide what
                // follows.
                Ui(() => Player.setCurrentPercent(80));
                Wait(() => Playing() != "Alpha Song" || !Global.g_now_playing, 10);
                // Returns null when playback has stopped, otherwise the name of the song that took
                // over.
                return Ui(() => Global.g_now_playing) ? Playing() : null;
            };
            try
            {
                // Alpha ends the playlist: go on in its album, stop, repeat the playlist, or shuffle.
                Assert.Equal("Beta Song", endOfAlpha(0));
                Assert.Null(endOfAlpha(1));
                Assert.Equal("Gamma Song", endOfAlpha(2));
                Assert.Contains(endOfAlpha(3), new[] { "Gamma Song", "Delta Song" });
                // Shuffling from a song that is not in the playlist picks one of the playlist's.
                Ui(() => { Global.Play((Song)a.songs[1], true); Global.Next(); });
                Assert.Contains(Playing(), new[] { "Gamma Song", "Delta Song", "Alpha Song" });
            }
            finally
            {
                // Mode 0 is restored whatever failed, since the mode is kept in the settings.
                Ui(() => { Global.ChangePlayingMode(0); Global.Stop(); Global.ClearCurrentPlaylist(); });
            }
        }

        [Fact]
        public void DraggingTheSeekBarMovesThePosition()
        {
            Show(A, false);
            Ui(() => { Global.ClearCurrentPlaylist(); Global.PlayNow(); });
            Wait(() => Time() > 0.1f, 10);
            // The seek bar is read through the private leDefiler field, and its integer fields
            // through reflection.
            object bar = typeof(Gui).GetField("leDefiler", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Global.g_gui);
            Func<string, int> f = n => (int)bar.GetType().GetField(n, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(bar);
            // Pausing keeps v, the knob offset, still while the drag points are worked out.
            Ui(() => Global.Pause());
            Frames(5);
            Point knob = new Point(f("X") + f("v") + 5, f("Y") + 9);
            // W/SX is integer division, so the track is W rounded down to a multiple of SX, minus
            // 27, and halved. With SX = 10 and W = 305 that gives (300 - 27) / 2 = 136.
            Point half = new Point(f("X") + 5 + (f("SX") * (f("W") / f("SX")) - 27) / 2, knob.Y);
            Ui(() =>
            {
                Global.g_mainWindow.OnMouseDown(null, M(knob));
                Global.g_mainWindow.OnMouseMove(null, M(half));
                Global.g_mainWindow.OnMouseUp(null, M(half));
            });
            // The midpoint of a track of about three seconds is about 1.5 s.
            Assert.InRange(Time(), 1.3f, 1.7f);
            Ui(() => Global.Stop());
        }

        [Fact]
        public void VolumeButtonAndHotkeysChangeTheVolume()
        {
            VolumeButton vb = Ui(() => Global.g_gui.volumeButton);
            Func<string, int> f = n => (int)typeof(Bririvel._2D.Button).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(vb);
            // c is the button's centre; right is 10 pixels to the right of it.
            Point c = new Point(f("X") + vb.SX / 2, f("Y") + vb.SY / 2), right = new Point(c.X + 10, c.Y);
            float before = Ui(() => Global.Cur_volume);
            Func<float> vol = () => Ui(() => Global.Cur_volume);
            try
            {
                Ui(() =>
                {
                    Global.Cur_volume = 100;
                    Global.g_mainWindow.OnMouseDown(null, M(c));
                    Global.g_mainWindow.OnMouseMove(null, M(right));
                    Global.g_mainWindow.OnMouseUp(null, M(right));
                });
                // Dragging 10 pixels right raises 100 to 130.
                Assert.Equal(130f, vol());
                Ui(() => Global.g_mainWindow.OnMouseWheel(null, M(c, 0, 120)));
                // One wheel notch adds 2.55.
                Assert.Equal(132.55f, vol(), 2);
                Click(c);
                // A click mutes to 0, and a second click gives back the level before muting.
                Assert.Equal(0f, vol());
                Click(c);
                Assert.Equal(132.55f, vol(), 2);
                Ui(() => Global.g_mainWindow.OnGKeyDown(null, new KeyEventArgs(Keys.Up)));
                Assert.Equal(135.05f, vol(), 2);
                Ui(() => { Global.g_mainWindow.OnGKeyDown(null, new KeyEventArgs(Keys.Down)); Global.g_mainWindow.OnGKeyDown(null, new KeyEventArgs(Keys.Down)); });
                // Up adds 2.5 and each Down takes 2.5 away: 132.55 + 2.5 - 5 = 130.05.
                Assert.Equal(130.05f, vol(), 2);
                // The saved setting is a whole number, 130.
                Assert.Equal(130, Ui(() => Bririvel.Properties.Settings.Default.Volume));
            }
            finally
            {
                // The volume from before the test is restored even on failure.
                Ui(() => Global.Cur_volume = before);
            }
        }
    }
}
