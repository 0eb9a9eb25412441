/*
 * Drives the window and what carries over between starts in the running program: command-line
 * verbs, a second process handing over its file, registry file types, title bar clicks and drag,
 * the control menu, the playlist file and saved settings. Mouse input is fed straight to
 * MainWindow's handlers as MouseEventArgs in window coordinates, on the UI thread. Each test puts
 * back what it changed, stopping playback, clearing the playlist, and resetting location, volume
 * and mode, since all tests share one program.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using Bririvel.Core;
using Bririvel.Core.SongType;
using static Bririvel.Tests.ProgramFixture;

namespace Bririvel.Tests
{
    /// <summary>
    /// Start-up, the window and what a second instance, the settings and the playlist file carry
    /// from one start to the next.
    /// </summary>
    [Collection("Program")]
    public class WindowTests
    {
        /// <summary>
        /// First track of album A; its tag is expected to name it "Alpha Song".
        /// </summary>
        private static string Alpha = Path.Combine(Music, "A", "01.mp3");

        private static MouseEventArgs Mouse(MouseButtons b, int x, int y, int clicks = 1)
        {
            // Wheel delta is always 0; only button, clicks and position vary.
            return new MouseEventArgs(b, clicks, x, y, 0);
        }

        private static void Click(int x, int y)
        {
            // Down then up at the same point counts as one click.
            Ui(() => Global.g_mainWindow.OnMouseDown(Global.g_form, Mouse(MouseButtons.Left, x, y)));
            Ui(() => Global.g_mainWindow.OnMouseUp(Global.g_form, Mouse(MouseButtons.Left, x, y)));
        }

        [Fact]
        public void OpenArgumentPlaysTheFile()
        {
            Ui(() => Global.ComputeArgs(new[] { "open", Alpha }, false));
            // A total time above zero shows the file was opened.
            Wait(() => Core.Audio.Player.getTotalTime() > 0, 10);
            Assert.Equal("Alpha Song", Ui(() => Global.g_currentPlayingSong.Name));
            Assert.True(Ui(() => Global.g_now_playing));
            Ui(() => Global.Stop());
        }

        [Fact]
        public void SecondInstanceQueuesItsFileInTheRunningProgram()
        {
            string file = Path.Combine(Music, "B", "02.mp3");
            Ui(() => Global.ClearCurrentPlaylist());
            // A second copy run under mono with the add verb; it shares XDG_DATA_HOME with the
            // fixture so it finds the running program, hands over its file and is expected to exit
            // within 30 s.
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "bririvel.exe") + "\" add \"" + file + "\"");
            psi.UseShellExecute = false;
            psi.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(Bin, "userdata");
            using (Process second = Process.Start(psi))
            {
                Assert.True(second.WaitForExit(30000));
            }
            Wait(() => Global.g_albumPlaylist.songs.Cast<Song>().Any(s => s is FileSong && ((FileSong)s).Path == file), 10);
            // The playlist was cleared first, so the handed-over file must be the first entry.
            Assert.Equal("Delta Song", Ui(() => ((Song)Global.g_albumPlaylist.songs[0]).Name));
            Ui(() => Global.ClearCurrentPlaylist());
        }

        [Fact]
        public void FileTypesOpenAndAddWithTheProgram()
        {
            // The .ogg key is removed so LoadFileAssociation has to write it anew; false means no
            // exception if it is absent.
            Registry.CurrentUser.DeleteSubKeyTree("Software\\Classes\\.ogg", false);
            Ui(() => FileAssociation.LoadFileAssociation());
            foreach (string verb in new[] { "open", "add" })
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Classes\\.ogg\\shell\\" + verb + "\\command"))
                {
                    // The program path comes first, then the verb and the quoted file argument.
                    Assert.EndsWith("\" " + verb + " \"%1\"", (string)key.GetValue(null));
                }
            }
        }

        [Fact]
        public void TitleBarMinimisesAndDragsTheWindow()
        {
            int sx = Ui(() => Global.g_window_sx);
            // A point 38 pixels from the right edge and 7 down is expected to hit the minimise
            // button.
            Click(sx - 38, 7);
            Wait(() => Global.g_form.WindowState == FormWindowState.Minimized, 5);
            Ui(() => Global.g_form.WindowState = FormWindowState.Normal);
            Wait(() => Global.g_form.WindowState == FormWindowState.Normal, 5);

            Point start = Ui(() => Global.g_form.Location);
            // Press at (200,6), move to (230,26), release: the pointer moves by 30 and 20, so the
            // window must move by the same.
            Ui(() => Global.g_mainWindow.OnMouseDown(Global.g_form, Mouse(MouseButtons.Left, 200, 6)));
            Ui(() => Global.g_mainWindow.OnMouseMove(Global.g_form, Mouse(MouseButtons.Left, 230, 26)));
            Ui(() => Global.g_mainWindow.OnMouseUp(Global.g_form, Mouse(MouseButtons.Left, 230, 26)));
            Assert.Equal(new Point(start.X + 30, start.Y + 20), Ui(() => Global.g_form.Location));
            Ui(() => Global.g_form.Location = start);
        }

        [Fact]
        public void RightClickOpensTheControlMenu()
        {
            // controlMenu is a non-public field, read by reflection.
            ContextMenuStrip menu = (ContextMenuStrip)typeof(FakeWindow).GetField("controlMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Global.g_fakeWindow);
            // A right release in the window body, away from the title bar.
            Ui(() => Global.g_mainWindow.OnMouseUp(Global.g_form, Mouse(MouseButtons.Right, 300, 300)));
            Wait(() => menu.Visible, 5);
            string[] items = Ui(() => menu.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
            // The empty text is the separator between the tool entries and the rest.
            Assert.Equal(new[] { "Check for update", "Find cover", "Tag editor", "", "Preferences", "Exit" }, items);
            Ui(() => menu.Close());
        }

        [Fact]
        public void PlaylistFileKeepsTheQueueForTheNextStart()
        {
            Ui(() => Global.ClearCurrentPlaylist());
            Ui(() => Global.Add(SongManager.GetSongFromPath(Alpha, null)));
            // An HttpSong's name is its URL, as the assert below expects.
            Ui(() => Global.Add(new HttpSong("http://127.0.0.1:8731/tracks/morning-tones-1.mp3")));
            Ui(() => Global.g_albumPlaylist.RefreshPlaylistFile());
            // A new AlbumPlaylist reads the file written above, as the next start would.
            AlbumPlaylist next = Ui(() => new AlbumPlaylist());
            Assert.Equal(new[] { "Alpha Song", "http://127.0.0.1:8731/tracks/morning-tones-1.mp3" }, next.songs.Cast<Song>().Select(s => s.Name));
            Assert.Equal(Alpha, ((FileSong)next.songs[0]).Path);
            Assert.IsType<HttpSong>(next.songs[1]);
            Ui(() => Global.ClearCurrentPlaylist());
            // Writing the emptied playlist leaves no queued songs in the file for later starts.
            Ui(() => Global.g_albumPlaylist.RefreshPlaylistFile());
        }

        [Fact]
        public void WindowPlaceVolumeAndModeAreSavedForTheNextStart()
        {
            Point place = Ui(() => Global.g_form.Location);
            Ui(() => Global.g_form.Location = new Point(place.X + 7, place.Y + 5));
            Ui(() => { Global.Cur_volume = 100; Global.ChangePlayingMode(2); });
            // Ten frames give the program time to carry the new values into the settings before
            // they are saved.
            Frames(10);
            Ui(() => Properties.Settings.Default.Save());
            // Reload reads the settings back, so the asserts check stored values.
            Ui(() => Properties.Settings.Default.Reload());
            Assert.Equal(new Point(place.X + 7, place.Y + 5), Ui(() => Properties.Settings.Default.Form1Location));
            Assert.Equal(100, Ui(() => Properties.Settings.Default.Volume));
            Assert.Equal(2, Ui(() => Properties.Settings.Default.CurPlayingMode));
            // Restores the place, volume 200 and mode 0 for the other tests.
            Ui(() => { Global.g_form.Location = place; Global.Cur_volume = 200; Global.ChangePlayingMode(0); });
        }
    }
}
