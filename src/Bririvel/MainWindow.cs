/*
 * Hosts the Direct3D callbacks and window input for the sample framework. Device creation, loss,
 * reset and destruction are passed on to Global, the current theme manager and the GUI. Each frame
 * moves the camera, swaps in any pending theme, and draws the theme and then the GUI inside one
 * scene. Keys go either to an incremental song/album search or to the hotkey manager, depending on
 * Global.g_now_searching. Mouse events are offered to the GUI or the theme first, and fall through
 * to the other when not handled; the constructor publishes its camera on Global, where most shared
 * state lives.
 */
using System;
using Microsoft.Win32;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.Samples.DirectX.UtilityToolkit;
using Bririvel.Core;
using SongType = Bririvel.Core.SongType;

namespace Bririvel
{
    /// <summary>
    /// Implements both framework interfaces, so one instance both judges device suitability and
    /// receives every lifecycle, frame and message callback.
    /// </summary>
    class MainWindow : IFrameworkCallback, IDeviceCreation
    {
        /// <summary>
        /// Makes OnDestroyDevice run its teardown once per created device; OnCreateDevice clears it
        /// again.
        /// </summary>
        bool isDestroyed = false;
        private ModelViewerCamera camera = new ModelViewerCamera();
        private Framework sampleFramework;
        /// <summary>
        /// True until the first OnCreateDevice finishes, so album loader setup and the startup jump
        /// happen only on the first creation, not on later recreations.
        /// </summary>
        bool firsttime = true;
        /// <summary>
        /// Only ever cleared, in OnKeyUp when Control is released; the Control state that gates
        /// input is read from Global.g_HotkeyManager.isControl instead.
        /// </summary>
        bool isControl = false;
        /// <summary>
        /// X position where the current left-button drag was anchored; OnMouseMove measures against
        /// it to step the theme every 100 pixels.
        /// </summary>
        int startx;
        /// <summary>
        /// Set during a left-button move and cleared on left-button release, so the first move of a
        /// new drag re-anchors startx.
        /// </summary>
        bool lclicked = false;

        /// <summary>
        /// Written by OnMouseMove alongside Global.g_mouseX/g_mouseY, but only when a theme manager
        /// exists and the GUI did not take the move.
        /// </summary>
        public static int g_mouseX, g_mouseY;
        /// <summary>
        /// Counts rendered frames, capped at 99999 so it stays bounded; the one-off actions in
        /// OnFrameRender fire at exact counts.
        /// </summary>
        long renderCount = 0;

        public MainWindow(Framework f)
        {
            Console.WriteLine("cons MainWindow1");
            sampleFramework = f;
            Console.WriteLine("cons MainWindow2");

            Console.WriteLine("cons MainWindow3");

            // OnResetDevice stores this same instance again after setting its parameters.
            Global.g_camera = camera;
        }

        //
        //
        // IDeviceCreation, GrfxUtils Overrides
        //
        //
        #region IDeviceCreation Members
        public bool IsDeviceAcceptable(Caps caps, Format adapterFormat, Format backBufferFormat, bool windowed)
        {
            // Accepts the device only if a texture in this back-buffer format supports
            // post-pixel-shader blending on this adapter and device type.
            if (!Manager.CheckDeviceFormat(caps.AdapterOrdinal, caps.DeviceType, adapterFormat,
                Usage.QueryPostPixelShaderBlending, ResourceType.Textures, backBufferFormat))
            {
                return false;
            }
            return true;
        }
        public void ModifyDeviceSettings(DeviceSettings settings, Caps caps)
        {
            DeviceCaps devcaps = caps.DeviceCaps;
            // Software vertex processing is chosen unless the hardware has T&L, vertex shaders 1.1
            // or newer and at least 12 blend matrix indices; e.g. shader 1.1 with 8 indices still
            // gets software processing.
            if (!devcaps.SupportsHardwareTransformAndLight || caps.VertexShaderVersion < new Version(1, 1) || caps.MaxVertexBlendMatrixIndex < 12)
            {
                settings.BehaviorFlags = CreateFlags.SoftwareVertexProcessing;
            }
            else
            {
                settings.BehaviorFlags = CreateFlags.HardwareVertexProcessing;
            }
            // A pure device is only requested on top of hardware vertex processing, never with
            // software processing.
            if (caps.DeviceCaps.SupportsPureDevice && ((settings.BehaviorFlags & CreateFlags.HardwareVertexProcessing) != 0))
            {
                settings.BehaviorFlags |= CreateFlags.PureDevice;
            }

            if (settings.DeviceType == DeviceType.Reference)
            {
                Utility.DisplaySwitchingToRefWarning(sampleFramework, "Bririvel");
            }
        }

        //
        //
        // IFrameworkCallback
        //
        //		
        public IntPtr OnMsgProc(IntPtr hWnd, NativeMethods.WindowMessage msg, IntPtr wParam, IntPtr lParam, ref bool noFurtherProcessing)
        {
            // Camera messages are forwarded only while the hotkey manager reports Control mode;
            // zero is returned and noFurtherProcessing is left unchanged.
            if (Global.g_HotkeyManager.isControl)
            {
                camera.HandleMessages(hWnd, msg, wParam, lParam);
            }

            return IntPtr.Zero;
        }
        public void InitializeApplication()
        {
        }
        public void OnDestroyDevice(object sender, EventArgs e)
        {
            Console.WriteLine("OnDestroyDevice");
            // A second destroy without an intervening create does nothing.
            if (isDestroyed) return;

            // Teardown runs theme, then GUI, then Global's own resources.
            if (Global.g_themeManager != null)
            {
                Global.g_themeManager.OnDestroyDevice();
            }

            if (Global.g_gui != null)
            {
                Global.g_gui.OnDestroyDevice();
            }

            Global.OnDestroyDevice();

            isDestroyed = true;
        }

        public void OnLostDevice(object sender, EventArgs e)
        {
            Console.WriteLine("OnLostDevice");

            // Unlike destroy, loss releases Global's resources first, then the theme's and the
            // GUI's.
            Global.OnLostDevice();

            if (Global.g_themeManager != null)
            {
                Global.g_themeManager.OnLostDevice();
            }

            if (Global.g_gui != null)
            {
                Global.g_gui.OnLostDevice();
            }
        }
        public void OnCreateDevice(object sender, Microsoft.Samples.DirectX.UtilityToolkit.DeviceEventArgs e)
        {
            Console.WriteLine("OnCreateDevice");

            Device device = e.Device;
            Global.g_device = device;

            Global.OnCreateDevice(device);
            // The album loader only receives the device on the first creation.
            if (firsttime) Global.g_albumLoader.OnCreateDevice();

            if (Global.g_themeManager != null)
            {
                Global.g_themeManager.OnCreateDevice(device);
                // Left() is called on the theme right after its device resources are created, on
                // every creation including recreations.
                Global.g_themeManager.Left();
            }

            if (Global.g_gui != null)
            {
                Global.g_gui.OnCreateDevice(device);
            }

            if (firsttime)
            {
                firsttime = false;

                Album al = null;

                // On first creation only, the song matching this fixed string is looked up; if
                // found, the theme jumps to its album with false, whereas the search path passes
                // true.
                SongType.Song s = Global.g_albumLoader.FindSong("fake song from bririvel", ref al);

                if (s != null)
                {
                    Global.g_themeManager.JumpTo(al, false);
                }
            }

            // Re-arms OnDestroyDevice for the new device.
            isDestroyed = false;
        }

        public void OnResetDevice(object sender, DeviceEventArgs e)
        {
            Console.WriteLine("OnResetDevice");

            // With null args only the Global, theme and GUI reset hooks run; camera and stored
            // window size stay as they were.
            if (e != null)
            {
                Device device = e.Device;
                Global.g_device = device;
                SurfaceDescription desc = e.BackBufferDescription;

                // 45-degree field of view, near plane radius/64 and far plane radius*200, so about
                // 0.0016 to 20 with radius 0.1; a 1280x720 back buffer gives aspect 1.78.
                float radius = 0.1f;
                float aspect = (float)desc.Width / (float)desc.Height;
                camera.SetProjectionParameters((float)Math.PI / 4, aspect, radius / 64, radius * 200);
                // The eye is at z = -0.05 at the same height as the target, so the view looks
                // straight along +z.
                camera.SetViewParameters(new Vector3(0, -0.14f, -0.5f * radius), new Vector3(0, -0.14f, 0));
                camera.SetWindow(desc.Width, desc.Height);

                Global.g_camera = camera;

                e.Device.Transform.Projection = camera.ProjectionMatrix;
                e.Device.Transform.View = camera.ViewMatrix;

                // The back-buffer size is kept on Global for other code to read.
                Global.g_window_sx = desc.Width;
                Global.g_window_sy = desc.Height;
            }

            Global.OnResetDevice();
            if (Global.g_themeManager != null)
            {
                Global.g_themeManager.OnResetDevice();
            }

            if (Global.g_gui != null)
            {
                Global.g_gui.OnResetDevice();
            }
        }
        public void OnFrameMove(Device device, double appTime, float elapsedTime)
        {
            // Each step is clamped to 30 ms, so a 500 ms stall advances camera and theme as if
            // only 30 ms had passed.
            if (elapsedTime > 30.0f / 1000.0f)
            {
                elapsedTime = 30.0f / 1000.0f;
            }

            // Camera matrices, World included, are pushed to the device each frame; theme
            // rendering may later replace World.
            camera.FrameMove(elapsedTime);
            device.Transform.Projection = camera.ProjectionMatrix;
            device.Transform.View = camera.ViewMatrix;
            device.Transform.World = camera.WorldMatrix;

            if (Global.g_themeManager != null)
            {
                Global.g_themeManager.OnFrameMove(elapsedTime);
            }

            Global.g_gui.OnFrameMove(elapsedTime);
        }
        public void OnFrameRender(Device device, double appTime, float elapsedTime)
        {
            if (renderCount < 99999)
                renderCount++;

            // At frame 50 the update check runs once; at frame 150 Global's prompt runs only if
            // the NbrUse setting is exactly 30.
            if (renderCount == 50)
            {
                Bririvel.Core.Global.AutoCheckForUpdate();
            }
            
            if (renderCount == 150 && Properties.Settings.Default.NbrUse == 30)
            {
                Bririvel.Core.Global.AskForReview();
            }

            // Location and size are saved only in the normal state, so minimized or maximized
            // bounds never replace the restored ones; the state itself is saved every frame.
            if (Global.g_form.WindowState == FormWindowState.Normal)
            {
                Bririvel.Properties.Settings.Default.Form1Location = Global.g_form.Location;
                Bririvel.Properties.Settings.Default.Form1Size = Global.g_form.Size;
            }
            Properties.Settings.Default.Form1WindowState = Global.g_form.WindowState;
            
            // on ne peut créer un nouveau theme qu'à la fin d'un render. pour ne pas merder avec les vertex buffer.
            if (Global.g_nextThemeManager != null)
            {
                // The swap happens before BeginScene. The new theme gets OnCreateDevice and then
                // OnResetDevice, the same order the framework uses, before it draws, and the cover
                // is pointed at its current album.
                Global.g_themeManager = Global.g_nextThemeManager;
                // Emptying the pending slot makes the swap happen once.
                Global.g_nextThemeManager = null;

                Global.g_themeManager.OnCreateDevice(Global.g_device);
                Global.g_themeManager.OnResetDevice();
                // The cover takes its texture and album from the new theme so both match from this
                // frame on.
                Global.g_cover.SetTexture(Global.g_themeManager.GetCurrentCDTexture());
                Global.g_cover.changeAlbum(Global.g_themeManager.GetCurrentAlbum());
            }

            // Records whether BeginScene succeeded, so EndScene runs only for a started scene,
            // even when rendering throws.
            bool sceneBegun = false;

            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer, Color.Black, 1.0F, 0);

            try
            {
                device.BeginScene();
                sceneBegun = true;
                // While g_refreshing is set, the theme is skipped but the GUI is still drawn.
                if (!Global.g_refreshing)
                {
                    if (Global.g_themeManager != null)
                    {
                        Global.g_themeManager.OnFrameRender();
                    }
                }
                Global.g_gui.OnFrameRender();
            }
            finally
            {
                if (sceneBegun)
                {
                    device.EndScene();
                }
            }

            // Runs even while g_refreshing is set, since only the in-scene theme draw checks that
            // flag.
            if (Global.g_themeManager != null)
            {
                // on le fait en dehors du block dessus
                Global.g_cover.OnFrameRender2();
                Global.g_themeManager.RenderSpectrum();
            }
        }
        #endregion

        //
        //
        // input
        //
        //

        public void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The theme only sees the double-click when the GUI returns false.
            if (!Global.g_gui.OnMouseDoubleclick(sender, e))
            {
                if (Global.g_themeManager != null)
                {
                    Global.g_themeManager.OnMouseDoubleclick(sender, e);
                }

            }
        }

        public void OnMouseWheel(object sender, MouseEventArgs e)
        {
            // The wheel is ignored entirely in Control mode.
            if (Global.g_HotkeyManager.isControl)
                return;

            if (Global.g_gui.OnMouseWheel(sender, e))
                return;

            if (Global.g_themeManager != null)
                if (!Global.g_themeManager.OnMouseWheel(sender, e))
                {
                    // An unhandled wheel steps the selection: a positive delta such as +120 calls
                    // Right(), zero or negative calls Left().
                    if (e.Delta > 0)
                        Global.g_themeManager.Right();
                    else
                        Global.g_themeManager.Left();
                }
        }

        bool isActive()
        {
            return Global.g_sampleFrameWork.getState().IsActive;
        }

        public void OnGKeyPress(object sender, KeyPressEventArgs e)
        {
            // Key presses are ignored while the framework reports the application inactive.
            if (!isActive())
                return;

            Album album = null;

            if (Global.g_now_searching)
            {
                // A value of 1 swallows exactly one key press and resets the field to 0.
                if (Global.g_search_bidouille == 1)
                {
                    Global.g_search_bidouille = 0;
                    return;
                }

                // Enter (13) ends search mode and jumps to the album of a matching song, else to a
                // matching album; with neither, search just ends.
                if (e.KeyChar == 13)
                {
                    Global.g_now_searching = false;

                    album = null;
                    SongType.Song s = Global.g_albumLoader.FindSong(Global.g_search_string, ref album);

                    if (s != null)
                    {
                        Global.g_themeManager.JumpTo(album, true);
                    }
                    else
                    {
                        Album r = Global.g_albumLoader.FindAlbum(Global.g_search_string);
                        if (r != null)
                        {
                            Global.g_themeManager.JumpTo(r, true);
                        }
                    }
                }
                else
                {
                    // Backspace (8) drops the last character and does nothing on an empty string;
                    // every other character is appended.
                    if (e.KeyChar == 8)
                    {
                        //backspace
                        if (Global.g_search_string.Length > 0)
                        {
                            Global.g_search_string = Global.g_search_string.Substring(0, Global.g_search_string.Length - 1);
                        }
                    }
                    else
                    {
                        Global.g_search_string += e.KeyChar;
                    }

                    // After each edit g_search_string2 holds the matching song's name, else the
                    // matching album's fullname; with no match both g_search_string2 and
                    // g_search_string3 are emptied.
                    SongType.Song s = Global.g_albumLoader.FindSong(Global.g_search_string, ref album);
                    if (s != null)
                    {
                        Global.g_search_string2 = s.Name;
                    }
                    else
                    {
                        Album a = Global.g_albumLoader.FindAlbum(Global.g_search_string);
                        if (a != null)
                        {
                            Global.g_search_string2 = a.fullname;
                        }
                        else
                        {
                            Global.g_search_string2 = "";
                            Global.g_search_string3 = "";
                        }
                    }

                }
            }
            else
            {
                Global.g_HotkeyManager.OnKeyPress(sender, e);
            }
        }

        public void OnGKeyDown(object sender, KeyEventArgs e)
        {
            // While searching, key down/up never reach the hotkey manager, so typed letters fire
            // no hotkeys.
            if (!Global.g_now_searching)
            {
                Global.g_HotkeyManager.OnKeyDown(sender, e);
            }
        }

        public void OnGKeyUp(object sender, KeyEventArgs e)
        {
            if (!Global.g_now_searching)
            {
                Global.g_HotkeyManager.OnKeyUp(sender, e);
            }
        }

        public void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Every key up is marked handled; a Control release only clears the local flag and is
            // not passed to the hotkey manager.
            e.Handled = true;


            Keys k = e.KeyCode;

            if (k == Keys.ControlKey)
            {
                isControl = false;
                return;
            }
            Global.g_HotkeyManager.OnKeyUp(sender, e);
        }

        public void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Mouse down goes to the theme first and reaches the GUI only if the theme does not
            // claim it, the reverse of move and double-click.
            if ((Global.g_themeManager != null) && Global.g_themeManager.OnMouseDown(sender, e))
                return;

            Global.g_gui.OnMouseDown(sender, e);
        }

        public void OnMouseUp(object sender, MouseEventArgs e)
        {
            // Right-button release outside Control mode opens the control window at the cursor,
            // and the theme and GUI never see it.
            if (e.Button == MouseButtons.Right && !Global.g_HotkeyManager.isControl)
            {
                Global.g_fakeWindow.ShowControl(e.X, e.Y);
                return;
            }

            if (e.Button == MouseButtons.Left)
            {
                lclicked = false;
            }
            if (Global.g_themeManager != null)
            {
                Global.g_themeManager.OnMouseUp(sender, e);
            }
            Global.g_gui.OnMouseUp(sender, e);
        }



        public void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Cursor and tooltip are reset on each move; the handlers below set them again when
            // something is under the mouse.
            Global.g_Cursor = Cursors.Default;

            // In Control mode the mouse position is not stored and the window cursor is not
            // reassigned.
            if (Global.g_HotkeyManager.isControl)
                return;

            Global.g_mouseX = e.X;
            Global.g_mouseY = e.Y;

            Global.g_tooltip = null;

            if (!Global.g_gui.OnMouseMove(sender, e))
            {
                if (Global.g_themeManager != null)
                {
                    if (Global.g_themeManager.OnMouseMove(sender, e))
                    {
                        Global.g_Cursor = Cursors.Hand;
                    }

                    g_mouseX = e.X;
                    g_mouseY = e.Y;

                    // A left drag of more than 100 px right of the anchor calls Left(), more than
                    // 100 px left calls Right(), and re-anchors at the current x; e.g. anchor 200,
                    // move to 310 calls Left() and anchors at 310.
                    if (e.Button == MouseButtons.Left)
                    {
                        if (!lclicked)
                        {
                            startx = e.X;
                        }
                        lclicked = true;

                        if (e.X - startx > 100)
                        {
                            Global.g_themeManager.Left();
                            startx = e.X;
                        }
                        if (e.X - startx < -100)
                        {
                            Global.g_themeManager.Right();
                            startx = e.X;
                        }
                    }
                }
            }
            sampleFramework.Window.Cursor = Global.g_Cursor;
        }

        public void Bririvel_DragDrop(object sender, DragEventArgs e)
        {
            Album al = null;
            // Dropped songs are tied to the current album only when it is an AlbumPlaylist or
            // AlbumCustomPlaylist; otherwise al stays null.
            if (Global.g_themeManager.GetCurrentAlbum() is AlbumPlaylist || Global.g_themeManager.GetCurrentAlbum() is AlbumCustomPlaylist)
            {
                al = Global.g_themeManager.GetCurrentAlbum();
            }

            // Outside an AlbumPlaylist only the first dropped file is played; the rest are added.
            bool play = true;

            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                String path = e.Data.GetData(DataFormats.Text).ToString();

                SongType.Song song = SongType.SongManager.GetSongFromPath(path, al);

                // A dropped text path is added in an AlbumPlaylist and played at once otherwise,
                // custom playlists included.
                if (Global.g_themeManager.GetCurrentAlbum() is AlbumPlaylist)
                {
                    Global.Add(song);
                }
                else
                {
                    Global.Play(song, false);
                }
            }

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                String[] paths = (String[])e.Data.GetData(DataFormats.FileDrop);

                try
                {
                    foreach (string path in paths)
                    {
                        SongType.Song song = SongType.SongManager.GetSongFromPath(path, al);

                        if (Global.g_themeManager.GetCurrentAlbum() is Bririvel.Core.AlbumPlaylist || !play)
                        {
                            Global.Add(song);
                        }
                        else
                        {
                            play = false;
                            Global.Play(song, false);
                        }
                    }
                }
                catch
                {
                    // A failure on one file stops the remaining files and skips ToForeground.
                    return; // bad file ?
                }
            }

            Global.ToForeground();
        }

        public void Bririvel_DragEnter(object sender, DragEventArgs e)
        {
            // Every drag is accepted as a Copy, whatever data it carries: the files are only read.
            e.Effect = DragDropEffects.Copy;
        }

        #region Windows

        public void DisposeStuff()
        {
        }

        public void InitStuff()
        {
            // A resource manager bound to FakeWindow supplies the form's icon.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FakeWindow));

            Global.g_form.ShowInTaskbar = Bririvel.Properties.Settings.Default.ShowInTaskbar;
            // Title text and control box are shown only when the app appears in the taskbar.
            if (Bririvel.Properties.Settings.Default.ShowInTaskbar)
            {
                Global.g_form.Text = "Bririvel";
                Global.g_form.ControlBox = true;
            }
            else
            {
                Global.g_form.Text = "";
                Global.g_form.ControlBox = false;
            }
            Global.g_form.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        }

        #endregion
  }
}
