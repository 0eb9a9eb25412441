/*
 * Tests the playlist from the window's side: adding and removing rows, reordering by drag, saving
 * and reading back, refreshing the library with custom playlist files, opening a playlist file,
 * the search hotkey, and dropping files. The tests reuse the helpers imported from PlaybackTests
 * to find rows and send clicks, and ShowPlaylist to bring the playlist case to the front. Each
 * test clears the playlist and closes the disc when it ends. RefreshPlaylistFile is called in
 * cleanup wherever the stored playlist file was written, so it does not carry over.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Bririvel.Core;
using Bririvel.Core.Audio;
using Bririvel.Core.SongType;
using static Bririvel.Tests.ProgramFixture;
using static Bririvel.Tests.PlaybackTests;

namespace Bririvel.Tests
{
    [Collection("Program")]
    public class PlaylistTests
    {
        private static void ShowPlaylist()
        {
            // CloseDisc runs first so AffichePlaylist starts from an unflipped carousel; the wait
            // then requires the playlist album to be current and its Cover active.
            Ui(() => { Global.CloseDisc(); Global.AffichePlaylist(); });
            Wait(() => Global.GetCurrentAlbum() == Global.g_albumPlaylist && Global.g_cover.Actif, 20);
            Frames(60);
        }

        [Fact]
        public void RowButtonsAddEverythingAndRemoveThenClearEmptiesIt()
        {
            Ui(() => Global.ClearCurrentPlaylist());
            Show(B, true);
            // Button 1 on an album row adds that song, so row 1 of B adds its first song.
            Click(Row(1, 1));
            Assert.Equal(new[] { "Gamma Song" }, Names(Global.g_albumPlaylist));
            // Button 1 on the "Everything" row adds the whole album, and the song already there is
            // not added twice.
            Click(Row(0, 1));
            Assert.Equal(new[] { "Gamma Song", "Delta Song" }, Names(Global.g_albumPlaylist));
            ShowPlaylist();
            // In the playlist view the same button removes the row.
            Click(Row(1, 1));
            Assert.Equal(new[] { "Delta Song" }, Names(Global.g_albumPlaylist));
            Ui(() => Global.ClearCurrentPlaylist());
            Assert.Empty(Names(Global.g_albumPlaylist));
            // The emptied row's buttons are gone: clicks where they were do nothing.
            Click(Row(1, 1));
            Click(Row(1, 0));
            Assert.Empty(Names(Global.g_albumPlaylist));
            Ui(() => Global.CloseDisc());
        }

        [Fact]
        public void DraggingARowReordersThePlaylistWhichIsReadBackAtStart()
        {
            Album a = Show(A, false), b = Show(B, false);
            Ui(() => { Global.ClearCurrentPlaylist(); Global.Add((Song)a.songs[0]); Global.Add((Song)a.songs[1]); Global.Add((Song)b.songs[0]); });
            ShowPlaylist();
            // A row dropped on the line under another row lands just under it.
            Action<int, int> drag = (row, under) =>
            {
                // Dropping on the row after under lands the dragged row just below under.
                Point from = Row(row), to = Row(under + 1);
                Ui(() =>
                {
                    // The move before the press sets the hover row that the press starts dragging.
                    Global.g_mainWindow.OnMouseMove(null, new MouseEventArgs(MouseButtons.None, 0, from.X, from.Y, 0));
                    Global.g_mainWindow.OnMouseDown(null, M(from));
                    Global.g_mainWindow.OnMouseMove(null, M(to));
                });
                // Frames between the move and the release let the drag follow the mouse.
                Frames(10);
                Ui(() => Global.g_mainWindow.OnMouseUp(null, M(to)));
            };
            // Alpha, Beta, Gamma: row 1 (Alpha) dropped under row 2 (Beta) gives Beta, Alpha,
            // Gamma.
            drag(1, 2);
            Assert.Equal(new[] { "Beta Song", "Alpha Song", "Gamma Song" }, Names(Global.g_albumPlaylist));
            // Row 3 (Gamma) dropped under row 1 (Beta) gives Beta, Gamma, Alpha.
            drag(3, 1);
            string[] moved = { "Beta Song", "Gamma Song", "Alpha Song" };
            Assert.Equal(moved, Names(Global.g_albumPlaylist));
            // A newly built AlbumPlaylist gives the same order, so the reordering was stored.
            Assert.Equal(moved, Names(Ui(() => new AlbumPlaylist())));
            Ui(() => { Global.ClearCurrentPlaylist(); Global.g_albumPlaylist.RefreshPlaylistFile(); Global.CloseDisc(); });
        }

        [Fact]
        public void RefreshKeepsThePlaylistAndShowsCustomPlaylistsWithProgress()
        {
            string dir = Path.Combine(Bin, "CustomPlaylists"), m3u = Path.Combine(dir, "Mine.m3u");
            Directory.CreateDirectory(dir);
            // A blank line, and a promo album's line whose songs become rows.
            File.WriteAllText(m3u, "..\\content\\music\\B\\02.mp3\n\n" + Path.Combine(Music, "A", "01.mp3")
                + "\nalco://83c9e50d-c37e-40a6-9f66-6e6bf631686a/\n");
            Album b = Show(B, false);
            Ui(() => { Global.ClearCurrentPlaylist(); Global.Add((Song)b.songs[0]); Global.Add((Song)b.songs[1]); });
            try
            {
                AlbumLoader old = Ui(() => Global.g_albumLoader);
                // The progress starts at 0, not where the last scan ended.
                Assert.Equal(0, Ui(() => { Global.Refresh(); return Global.g_refresh_percent; }));
                // The scan is done once a new AlbumLoader is in place and g_refreshing is false.
                Wait(() => Global.g_themeManager != null && Global.g_albumLoader != old && !Global.g_refreshing, 60);
                // The progress went through the two scanned albums' art.
                Assert.Equal(50, Global.g_refresh_percent);
                Assert.Equal(new[] { "Gamma Song", "Delta Song" }, Names(Global.g_albumPlaylist));
                // Single fails the test unless exactly one custom playlist was loaded.
                Album custom = Ui(() => Global.g_albumLoader.lesAlbums.OfType<AlbumCustomPlaylist>().Single());
                // The blank line gives no row, and the last line adds two songs after the two file
                // lines.
                Assert.Equal(new[] { "Delta Song", "Alpha Song", "Dusk (E 330 Hz)", "Night (G 392 Hz)" }, Names(custom));
                Assert.True(File.Exists(Path.Combine(Bin, "data", Show(A, false).guid + ".jpg")));
            }
            finally
            {
                File.Delete(m3u);
                // The playlist file is rewritten from the emptied playlist.
                Ui(() => { Global.ClearCurrentPlaylist(); Global.g_albumPlaylist.RefreshPlaylistFile(); });
            }
        }

        [Fact]
        public void HttpLineOfAPlaylistPlaysThroughHttpPlayer()
        {
            string m3u = Path.Combine(Bin, "web.m3u");
            // The #EXTINF title gives the song its name.
            File.WriteAllText(m3u, "#EXTINF:3,Morning Tones\nhttp://127.0.0.1:8731/tracks/morning-tones-1.mp3\n");
            // A paused track is left for the web one, which must not start paused.
            Song alpha = (Song)Show(A, false).songs[0];
            Ui(() => Global.Play(alpha, true));
            Wait(() => Player.getCurrentTime() > 0.1f, 10);
            Ui(() => Global.Pause());
            Ui(() => Global.ComputeArgs(new[] { "open", m3u }, false));
            // The web song must be playing, not just loaded, which shows the earlier pause was not
            // carried over.
            Wait(() => Player.cPlayer is HttpPlayer && Player.getCurrentTime() > 0.2f, 20);
            Assert.Equal("Morning Tones", Playing());
            Ui(() => { Global.Stop(); Global.ClearCurrentPlaylist(); Global.CloseDisc(); });
        }

        [Fact]
        public void SearchHotkeyTypingBackspaceAndEnterJumpToTheSongsAlbum()
        {
            Album b = Show(B, false);
            Show(A, false);
            Ui(() =>
            {
                Global.ClearCurrentPlaylist();
                // F opens the search; each character is then sent as a key press, and \b is a
                // backspace in the typed text.
                Global.g_mainWindow.OnGKeyDown(null, new KeyEventArgs(Keys.F));
                foreach (char c in "fgamx\bma")
                    Global.g_mainWindow.OnGKeyPress(null, new KeyPressEventArgs(c));
            });
            Assert.Equal("Gamma Song", Ui(() => Global.g_search_string2));
            // Enter jumps to the matching song's album and flips its case.
            Ui(() => Global.g_mainWindow.OnGKeyPress(null, new KeyPressEventArgs('\r')));
            Wait(() => Global.GetCurrentAlbum() == b && Global.g_cover.Actif, 20);
            Ui(() => Global.CloseDisc());
        }

        [Fact]
        public void DroppingFilesPlaysTheFirstAndQueuesTheRest()
        {
            Show(A, false);
            Ui(() => Global.ClearCurrentPlaylist());
            DataObject files = new DataObject(DataFormats.FileDrop, new[] { Path.Combine(Music, "B", "02.mp3"), Path.Combine(Music, "A", "01.mp3") });
            // The first dropped file, B's second song, plays at once.
            Ui(() => Global.g_mainWindow.Bririvel_DragDrop(null, new DragEventArgs(files, 0, 0, 0, DragDropEffects.All, DragDropEffects.Move)));
            Wait(() => Global.g_text == "Now playing : Delta Song" && Player.getCurrentTime() > 0.2f, 10);
            // The other file is queued, so the playlist holds only it.
            Assert.Equal(new[] { "Alpha Song" }, Names(Global.g_albumPlaylist));
            Ui(() => { Global.Stop(); Global.ClearCurrentPlaylist(); });
        }
    }
}
