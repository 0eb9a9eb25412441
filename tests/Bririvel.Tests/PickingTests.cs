/*
 * Drives the running program, through the fixture's Ui, Wait and Frames helpers, to check that
 * screen points map onto the CD case's faces. ToScreen projects a point of the case onto a window
 * pixel, and CoverPoint does the same for a pixel of the Cover texture. The tests then feed those
 * pixels to the main window's mouse handlers, or to GetTextureCoord, and check what they hit.
 * ShowAlbum must run first so the case has stopped moving before any point is projected. The tests
 * share program state with the other "Program" tests, so each flips the case back, stops playback
 * or restores the window and camera when it ends.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.Samples.DirectX.UtilityToolkit;
using Xunit;
using Bririvel.Core;
using Bririvel._3D;
using static Bririvel.Tests.ProgramFixture;

namespace Bririvel.Tests
{
    [Collection("Program")]
    public class PickingTests
    {
        // The window pixel where a point of the case (in its own space) is seen.
        public static Point ToScreen(CDCase c, float x, float y, float z)
        {
            // The point is taken as a row vector through world, view and projection, so the fourth
            // column gives w and the first two give clip x and y.
            Matrix m = c.matrice * Global.g_camera.ViewMatrix * Global.g_camera.ProjectionMatrix;
            float w = x * m.M14 + y * m.M24 + z * m.M34 + m.M44;
            float px = (x * m.M11 + y * m.M21 + z * m.M31 + m.M41) / w;
            float py = (x * m.M12 + y * m.M22 + z * m.M32 + m.M42) / w;
            // Dividing by w gives device coordinates in -1..1, which are stretched to the window
            // with y turned over: (0, 0) lands on (sx/2, sy/2) and py = 1 on row 0.
            return new Point((int)Math.Round((px + 1) / 2 * Global.g_window_sx), (int)Math.Round((1 - py) / 2 * Global.g_window_sy));
        }

        // The pixel of a texture position (tx, ty) of the flipped case's back, the Cover.
        public static Point CoverPoint(int tx, int ty)
        {
            // The 512-pixel texture is centred on the back face at z = 0.005, and both axes run
            // backwards: tx = 0 gives x = 0.5, tx = 256 gives 0 and tx = 150 gives 106/512, about
            // 0.207.
            return ToScreen(Global.g_themeManager.leTheme.GetCurrentCDCase(), (256 - tx) / 512f, (256 - ty) / 512f, 0.005f);
        }

        public static Album AlbumA()
        {
            // First throws if no album has that name, which fails the test at once.
            return Ui(() => Global.g_albumLoader.lesAlbums.Cast<Album>().First(a => a.fullname == "Test Artist A - First Album"));
        }

        // Brings the album to the centre, flipped or not, and waits until its case stands still.
        public static CDCase ShowAlbum(Album album, bool flipped)
        {
            Ui(() => Global.g_themeManager.JumpTo(album, false));
            Wait(() => Global.GetCurrentAlbum() == album, 20);
            Ui(() =>
            {
                // Reverse is called only when the state differs from the one asked for.
                if (Global.g_themeManager.leTheme.GetCurrentCDCase().reverse != flipped)
                    Global.g_themeManager.Reverse();
            });
            CDCase c = Ui(() => Global.g_themeManager.leTheme.GetCurrentCDCase());
            // Both a rotation term and the depth term must reach their targets, so points
            // projected from matrice afterwards match what is drawn.
            Wait(() => Math.Abs(c.matrice.M11 - c.dest_matrice.M11) < 0.001f && Math.Abs(c.matrice.M43 - c.dest_matrice.M43) < 0.001f, 10);
            return c;
        }

        public static void DoubleClick(Point p)
        {
            Ui(() =>
            {
                // The move comes first because picking reads the last mouse position, not the one
                // passed with the double click.
                Global.g_mainWindow.OnMouseMove(Global.g_form, new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
                Global.g_mainWindow.OnMouseDoubleClick(Global.g_form, new MouseEventArgs(MouseButtons.Left, 2, p.X, p.Y, 0));
            });
        }

        [Fact]
        public void RayThroughFlippedCaseMapsToTheCoverRowUnderIt()
        {
            CDCase c = ShowAlbum(AlbumA(), true);
            // Row 1 of the Cover (the first track) spans texture y 210..230.
            Point p = Ui(() => CoverPoint(150, 220));
            int x = 0, y = 0;
            bool hit = Ui(() =>
            {
                // GetTextureCoord picks from the position set by this move, so the move has to
                // come first.
                Global.g_mainWindow.OnMouseMove(Global.g_form, new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
                return c.GetTextureCoord(Global.g_form, new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0), out x, out y);
            });
            Assert.True(hit);
            // Faces 10 and 11 (the front) would give x = 362.
            Assert.InRange(x, 145, 155);
            Assert.InRange(y, 215, 225);
            // Unflips the case so later tests start from the front face.
            Ui(() => Global.g_themeManager.OnDereverse());
        }

        [Fact]
        public void DoubleClickFlipsTheCentreCaseAndATrackRowPlaysIt()
        {
            CDCase c = ShowAlbum(AlbumA(), false);
            // z = -0.005 is the centre of the front face, opposite the Cover.
            DoubleClick(Ui(() => ToScreen(c, 0, 0, -0.005f)));
            Assert.True(Ui(() => c.reverse && Global.g_cover.Actif));
            // The row pixel is only valid once the flip animation has settled.
            Wait(() => Math.Abs(c.matrice.M11 - c.dest_matrice.M11) < 0.001f, 10);
            // Row 2 holds the album's second song.
            DoubleClick(Ui(() => CoverPoint(150, 240)));
            // Row 2 is texture y 230..250, so ty = 240 picks songs[1].
            Wait(() => Global.g_currentPlayingSong == c.laCDTexture.album.songs[1], 2);
            Ui(() => { Global.Stop(); Global.g_themeManager.OnDereverse(); });
        }

        [Fact]
        public void PickingFollowsAResizedWindow()
        {
            Size old = Ui(() => Global.g_form.ClientSize);
            try
            {
                Ui(() => Global.g_form.ClientSize = new Size(900, 450));
                // The resize must reach g_window_sx and g_window_sy before projecting, since
                // ToScreen scales by them.
                Wait(() => Global.g_window_sx == 900 && Global.g_window_sy == 450, 10);
                ShowAlbum(AlbumA(), true);
                DoubleClick(Ui(() => CoverPoint(150, 220)));
                // Texture y 220 lies in row 1, so the first song must start if picking uses the
                // new size.
                Wait(() => Global.g_currentPlayingSong == AlbumA().songs[0], 2);
            }
            finally
            {
                Ui(() => { Global.Stop(); Global.g_themeManager.OnDereverse(); Global.g_form.ClientSize = old; });
                Wait(() => Global.g_window_sx == old.Width, 10);
            }
        }

        [Fact]
        public void CtrlWheelZoomsTheCameraAndLeavesTheCarousel()
        {
            Album before = Ui(() => Global.GetCurrentAlbum());
            float eye = Ui(() => Global.g_camera.ViewMatrix.M43);
            FieldInfo radius = typeof(ModelViewerCamera).GetField("radius", BindingFlags.NonPublic | BindingFlags.Instance);
            try
            {
                Ui(() =>
                {
                    Global.g_mainWindow.OnGKeyDown(Global.g_form, new KeyEventArgs(Keys.ControlKey | Keys.Control));
                    // What the window gets for one notch up: WM_MOUSEWHEEL to its WndProc, then MouseWheel.
                    Message m = Message.Create(Global.g_form.Handle, (int)NativeMethods.WindowMessage.MouseWheel, new IntPtr(120 << 16), new IntPtr(300 << 16 | 400));
                    Global.g_sampleFrameWork.WindowsProcedure(ref m);
                    Global.g_mainWindow.OnMouseWheel(Global.g_form, new MouseEventArgs(MouseButtons.None, 0, 400, 300, 120));
                });
                // M43 of the view matrix must fall by more than 0.1, which means the camera moved
                // in.
                Wait(() => Global.g_camera.ViewMatrix.M43 < eye - 0.1f, 5);
                Assert.Same(before, Ui(() => Global.GetCurrentAlbum()));
            }
            finally
            {
                Ui(() =>
                {
                    Global.g_mainWindow.OnGKeyUp(Global.g_form, new KeyEventArgs(Keys.ControlKey));
                    // The private radius is set back to 5.0 by reflection so later tests see the
                    // same camera distance.
                    radius.SetValue(Global.g_camera, 5.0f);
                });
            }
        }
    }
}
