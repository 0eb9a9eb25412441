/*
 * UI tests of the album carousel, run against the one running program shared by the "Program"
 * collection. Each test drives the main window's handlers or the Global actions through Ui. It
 * then polls live state with Wait, so each assertion sees what the running program has drawn or
 * chosen. The private helpers read carousel slots, texture sizes and non-public fields by
 * reflection. Tests that change settings or playback put them back in finally blocks, because
 * later tests run in the same process.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Bririvel.Core;
using Bririvel.Core.SongType;
using Bririvel._2D;
using Bririvel._3D;
using static Bririvel.Tests.ProgramFixture;
using static Bririvel.Tests.PickingTests;

namespace Bririvel.Tests
{
    [Collection("Program")]
    public class CarouselTests
    {
        /// <summary>
        /// Reads a non-public instance field declared on the object's own runtime type; a field
        /// declared only on a base class makes GetField return null, and the call then throws
        /// NullReferenceException.
        /// </summary>
        static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// The loader's live album list in carousel order, with the playlist, promos and ads in it;
        /// tests index into it and compare positions against it.
        /// </summary>
        static IList Albums()
        {
            return Global.g_albumLoader.lesAlbums;
        }

        static CDTexture Slot(Album album)
        {
            // Looks through the theme manager's CD textures 0 to 10 for the one bound to the
            // album; First throws InvalidOperationException when none of those eleven holds it, so
            // the album must be in view first.
            return Enumerable.Range(0, 11).Select(i => Global.g_themeManager.GetCDTexture(i)).First(t => t.album == album);
        }

        static string Size(CDTexture t)
        {
            // Reads level 0 of the slot's texture; with no texture yet, the default description
            // gives "0x0", which matches no expected size, so a Wait on it keeps polling.
            var d = t.GetTexture() == null ? default(Microsoft.DirectX.Direct3D.SurfaceDescription) : t.GetTexture().GetLevelDescription(0);
            return d.Width + "x" + d.Height;
        }

        static void MouseMove(int x, int y, MouseButtons b)
        {
            // Sends a synthetic mouse move with the given button state; a run of these with the
            // left button held forms a drag.
            Ui(() => Global.g_mainWindow.OnMouseMove(Global.g_form, new MouseEventArgs(b, 0, x, y, 0)));
        }

        [Fact]
        public void EachSlotShowsItsAlbumsPictureAndAnArtlessOneAsksForACover()
        {
            Album a = AlbumA();
            // B is looked up by its full name in the live list, so the test needs that album in
            // the library.
            Album b = Ui(() => Albums().Cast<Album>().First(x => x.fullname == "Test Artist B - Second Album"));
            ShowAlbum(a, false);
            Wait(() => Size(Slot(a)) == "256x256", 10);
            // The playlist's slot and the first promo's slot are checked as well, each against its
            // own picture size.
            Wait(() => Size(Slot(Global.g_albumPlaylist)) == "128x128", 10);
            Wait(() => Size(Slot(Albums().OfType<AlbumPromo>().First())) == "300x300", 10);

            // Thumbnails are 256x256. B again without a cover: unknown.jpg (64x64), then the catalogue's.
            Ui(() =>
            {
                // Deleting the cached cover, clearing both tried flags and dropping the item list
                // makes B look as if it had never fetched art; disposing its case makes the slot
                // rebuild from that state.
                File.Delete(Path.Combine(Bin, "data", b.guid + ".jpg"));
                b.downloadHasBeenTried = b.downloadCoverHasBeenTried = false;
                b.itemList = null;
                Global.g_themeManager.DisposeCDCaseFromAlbum(b);
            });
            // The placeholder, flagged notexture, has to show first; the next wait expects the
            // fetched 256x256 picture with the flag cleared, and has a longer limit.
            Wait(() => Slot(b).notexture && Size(Slot(b)) == "64x64", 10);
            Wait(() => Size(Slot(b)) == "256x256" && !Slot(b).notexture, 20);
        }

        [Fact]
        public void ButtonsWheelArrowKeysAndDragMoveTheCarousel()
        {
            ShowAlbum(AlbumA(), false);
            // Steps from A, which may be the last album.
            int n = Ui(() => Albums().Count), a = Ui(() => Albums().IndexOf(AlbumA()));
            // Position relative to A, wrapped so that stepping right from the last album reads 1:
            // with n = 20 and A at 19, showing album 0 gives (0 - 19 + 20) % 20 = 1.
            Func<int> index = () => Ui(() => (Albums().IndexOf(Global.GetCurrentAlbum()) - a + n) % n);
            Ui(() => Global.Right());
            Assert.Equal(1, index());
            Ui(() => Global.Left());
            Assert.Equal(0, index());

            // A wheel delta of 120, one notch, is expected to step one album right, back to index
            // 1.
            Ui(() => Global.g_mainWindow.OnMouseWheel(Global.g_form, new MouseEventArgs(MouseButtons.None, 0, 20, 300, 120)));
            Assert.Equal(1, index());

            Ui(() =>
            {
                // The form is activated and focused before the key events so that it holds the
                // focus as with a real key press; Left down and up then step back to 0.
                Global.g_form.Activate();
                Global.g_form.Focus();
                Global.g_mainWindow.OnGKeyDown(Global.g_form, new KeyEventArgs(Keys.Left));
                Global.g_mainWindow.OnGKeyUp(Global.g_form, new KeyEventArgs(Keys.Left));
            });
            Assert.Equal(0, index());

            // A leftward drag of more than 100 px shows the next album.
            MouseMove(300, 300, MouseButtons.Left);
            // The pointer is 60 px from where the drag began, under the threshold, so the index
            // stays 0.
            MouseMove(240, 300, MouseButtons.Left);
            Assert.Equal(0, index());
            // Now 110 px from the start; the release ends the drag and the carousel moves to index
            // 1.
            MouseMove(190, 300, MouseButtons.Left);
            Ui(() => Global.g_mainWindow.OnMouseUp(Global.g_form, new MouseEventArgs(MouseButtons.Left, 1, 190, 300, 0)));
            Assert.Equal(1, index());
        }

        [Fact]
        public void SeekBarJumpsThroughTheAlbumsWhenNothingPlays()
        {
            ShowAlbum(AlbumA(), false);
            // Playback is stopped, since the test checks the seek bar's behaviour when nothing
            // plays.
            Ui(() => Global.Stop());
            // The seek bar is the GUI's private leDefiler; a few frames run before its position is
            // read.
            Defiler d = Ui(() => (Defiler)Field(Global.g_gui, "leDefiler"));
            Frames(5);
            // The press point is 16 px right of the offset in field v and 9 px below the bar's
            // top; dragging from there to the bar's right end, d.X + d.W, and releasing is
            // expected to land on the last album.
            int x = Ui(() => d.X + (int)Field(d, "v") + 16), y = Ui(() => d.Y + 9);
            Ui(() =>
            {
                Global.g_mainWindow.OnMouseDown(Global.g_form, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                Global.g_mainWindow.OnMouseMove(Global.g_form, new MouseEventArgs(MouseButtons.Left, 0, d.X + d.W, y, 0));
                Global.g_mainWindow.OnMouseUp(Global.g_form, new MouseEventArgs(MouseButtons.Left, 1, d.X + d.W, y, 0));
            });
            Wait(() => Global.GetCurrentAlbum() == Albums()[Albums().Count - 1], 20);
        }

        [Fact]
        public void EveryThemeStartsAndBrowses()
        {
            try
            {
                foreach (string name in new[] { "Circle", "Cube", "Dock", "WindowsSwitcher", "CoverFlow" })
                {
                    object old = Ui(() => Global.g_themeManager);
                    Ui(() => { Properties.Settings.Default.Theme = name; Global.ReloadTheme(); });
                    // The wait needs a new manager object, not just a non-null one, so the check
                    // cannot pass on the previous theme's manager.
                    Wait(() => Global.g_themeManager != null && Global.g_themeManager != old, 10);
                    // The theme's type name must be the setting plus "Theme"; for example "Dock"
                    // gives DockTheme.
                    Assert.Equal(name + "Theme", Ui(() => Global.g_themeManager.leTheme.GetType().Name));
                    // Waits until the current slot has a texture, then checks that the cover's
                    // private album field holds the current album.
                    Wait(() => Global.g_themeManager.GetCurrentCDTexture().GetTexture() != null, 10);
                    // Its flipped case lists its own album's songs.
                    Assert.Same(Ui(() => Global.GetCurrentAlbum()), Ui(() => Field(Global.g_cover, "album")));
                    int i = Ui(() => Albums().IndexOf(Global.GetCurrentAlbum()));
                    Ui(() => Global.Right());
                    // Browsing right must move by one, wrapping to 0 from the last album.
                    Assert.Equal((i + 1) % Ui(() => Albums().Count), Ui(() => Albums().IndexOf(Global.GetCurrentAlbum())));
                    Frames(5);
                }
            }
            finally
            {
                Ui(() =>
                {
                    // Puts back CoverFlow, the theme the other tests run with, reloading only when
                    // another theme is active, then waits for a manager whatever point the loop
                    // reached.
                    if (Properties.Settings.Default.Theme != "CoverFlow")
                    {
                        Properties.Settings.Default.Theme = "CoverFlow";
                        Global.ReloadTheme();
                    }
                });
                Wait(() => Global.g_themeManager != null, 10);
            }
        }

        [Fact]
        public void SpectrumShowsBarsWhileAnMp3Plays()
        {
            Album a = AlbumA();
            // The theme manager's private spectrum field; it is null when the spectrum is switched
            // off, so the test asserts it exists first.
            Spectrum s = Ui(() => (Spectrum)Field(Global.g_themeManager, "spectrum"));
            Assert.NotNull(s);
            try
            {
                Ui(() => Global.Play((Song)a.songs[0], false));
                // Any bar above zero means the spectrum is reading the playing song; the finally
                // stops playback even if this wait fails.
                Wait(() => s.bars.Any(v => v > 0), 5);
            }
            finally
            {
                Ui(() => Global.Stop());
            }
        }

        [Fact]
        public void AdSlotsShowALocalAd()
        {
            // One before the first album (after the playlist and the promos), one every twelve.
            int[] ads = Ui(() => Enumerable.Range(0, Albums().Count).Where(i => Albums()[i] is AlbumAd).ToArray());
            // With k counting the ads, they must sit at exactly 8, 21, 34 and so on (8 + 13k),
            // which leaves twelve albums between two ads.
            Assert.Equal(Enumerable.Range(0, ads.Length).Select(k => 8 + 13 * k), ads);
            // Index 8 is the first ad position, as asserted just above.
            AlbumAd ad = Ui(() => (AlbumAd)Albums()[8]);
            ShowAlbum(ad, false);
            // A local ad: its picture content\ad<n>.jpg (96x96) and its name.
            Wait(() => Size(Slot(ad)) == "96x96" && ad.name != null, 10);

            // A click on it opens its address with the desktop: xdg-open hands it to $BROWSER.
            string opened = Path.Combine(Bin, "opened.txt");
            string browser = Path.Combine(Bin, "browser.sh");
            File.Delete(opened);
            // A shell script that writes its first argument to opened.txt; once it is executable
            // and set as BROWSER, it records the address the click hands over.
            File.WriteAllText(browser, "#!/bin/sh\necho \"$1\" > \"" + opened + "\"\n");
            Process.Start("chmod", "+x \"" + browser + "\"").WaitForExit();
            Environment.SetEnvironmentVariable("BROWSER", browser);
            // The expected address is the Url of the ad's private ad object.
            string url = Ui(() => ((com.bririvel.ad.Ad)typeof(AlbumAd).GetField("ad", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ad)).Url);
            int x = Ui(() => Global.g_window_sx / 2), y = Ui(() => Global.g_window_sy / 2);
            // The move to the window's centre comes before the press so that the click lands on
            // the ad shown in the middle.
            MouseMove(x, y, MouseButtons.None);
            Ui(() => Global.g_mainWindow.OnMouseDown(Global.g_form, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)));
            Ui(() => Global.g_mainWindow.OnMouseUp(Global.g_form, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)));
            // Passes once the script has run with exactly the ad's address.
            Wait(() => File.Exists(opened) && File.ReadAllText(opened).Trim() == url, 10);
        }

        [Fact]
        public void IdleInterfaceFadesAndAMouseMoveBringsItBack()
        {
            decimal old = Properties.Settings.Default.SleepyModeTime;
            try
            {
                // An idle time of 1 lets the interface fade quickly; alpha under 0.01 counts as
                // faded, and one mouse move must bring it back above 0.9.
                Ui(() => Properties.Settings.Default.SleepyModeTime = 1);
                Wait(() => Global.g_alpha < 0.01f, 20);
                MouseMove(20, 300, MouseButtons.None);
                Wait(() => Global.g_alpha > 0.9f, 10);
            }
            finally
            {
                Ui(() => Properties.Settings.Default.SleepyModeTime = old);
            }
        }
    }
}
