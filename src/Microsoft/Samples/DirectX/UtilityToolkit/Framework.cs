using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.DirectX.Direct3D;

namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    /// <summary>
    /// What the program reads back from the framework.
    /// </summary>
    public class FrameworkState
    {
        internal Form Window;
        internal bool Activated;

        /// <summary>
        /// True while the framework's window is the active form. Without a window manager (Xvfb)
        /// Mono never raises Activated, so holding the keyboard focus counts as active too.
        /// </summary>
        public bool IsActive
        {
            get { return Window != null && (Activated || Window.ContainsFocus); }
        }
    }

    /// <summary>
    /// Owns the window and the device and runs the frame loop. Call, in order: the event and
    /// callback setters, Initialize, CreateWindow, CreateDevice, then MainLoop, which returns once
    /// the window has closed.
    /// </summary>
    public class Framework
    {
        public const int DefaultSizeWidth = 640;
        public const int DefaultSizeHeight = 480;
        // The window cannot be made smaller than this.
        public static readonly Size MinWindowSize = new Size(200, 200);

        // About 60 frames a second at most; the UI thread sleeps between frames. WinForms timers
        // tick about every 15.6 ms at best (Windows and Mono), so the timer asks for less and a
        // tick that comes too soon after the last frame is skipped.
        private const int TimerInterval = 8;
        private const double MinFrameTime = 0.015;

        private GraphicsWindow window;
        private Device device;
        private IFrameworkCallback callback;
        private WndProcCallback wndProcCallback;
        private FrameworkState state = new FrameworkState();
        private Timer frameTimer;
        private Stopwatch clock = new Stopwatch();
        private double lastFrameTime;
        private bool inFrame;
        // A resize seen during a frame is handled once the frame is over.
        private bool resetPending;
        private Size backBufferSize;

        public event DeviceEventHandler DeviceCreated;
        public event DeviceEventHandler DeviceReset;
        public event EventHandler DeviceLost;
        public event EventHandler DeviceDestroyed;

        public GraphicsWindow Window
        {
            get { return window; }
        }

        public FrameworkState getState()
        {
            return state;
        }

        public void SetWndProcCallback(WndProcCallback callback)
        {
            wndProcCallback = callback;
        }

        public void SetCallbackInterface(IFrameworkCallback callback)
        {
            this.callback = callback;
        }

        /// <summary>
        /// Accepted for the sample framework's signature; the stand-in has no command line,
        /// default hotkeys or error boxes to set up.
        /// </summary>
        public void Initialize(bool parseCommandLine, bool handleDefaultHotkeys, bool showMsgBoxOnError)
        {
        }

        public void CreateWindow(string windowTitle)
        {
            window = new GraphicsWindow(this);
            window.Text = windowTitle;
            window.ClientSize = new Size(DefaultSizeWidth, DefaultSizeHeight);
            state.Window = window;
            window.Activated += delegate { state.Activated = true; };
            window.Deactivate += delegate { state.Activated = false; };
            window.Resize += new EventHandler(OnWindowResize);
        }

        /// <summary>
        /// Asks deviceCreation whether the (pretend hardware) adapter will do and lets it adjust
        /// the settings, creates the device on the window, then raises DeviceCreated and
        /// DeviceReset. A window in its normal state gets the suggested client size first.
        /// </summary>
        public void CreateDevice(int adapterOrdinal, bool windowed, int suggestedWidth, int suggestedHeight, IDeviceCreation deviceCreation)
        {
            Size suggested = new Size(suggestedWidth, suggestedHeight);
            if (window.WindowState == FormWindowState.Normal && window.ClientSize != suggested)
            {
                window.ClientSize = suggested;
            }

            Caps caps = Manager.GetDeviceCaps(adapterOrdinal, DeviceType.Hardware);
            if (!deviceCreation.IsDeviceAcceptable(caps, Format.X8R8G8B8, Format.X8R8G8B8, windowed))
            {
                throw new NoCompatibleDevicesException();
            }
            DeviceSettings settings = new DeviceSettings();
            settings.AdapterOrdinal = adapterOrdinal;
            settings.DeviceType = DeviceType.Hardware;
            settings.BehaviorFlags = CreateFlags.HardwareVertexProcessing;
            deviceCreation.ModifyDeviceSettings(settings, caps);

            device = new Device(settings.AdapterOrdinal, settings.DeviceType, window, settings.BehaviorFlags);
            DeviceEventArgs args = CreateEventArgs();
            if (DeviceCreated != null)
            {
                DeviceCreated(this, args);
            }
            if (DeviceReset != null)
            {
                DeviceReset(this, args);
            }
        }

        /// <summary>
        /// Shows the window and runs the message loop until it closes, rendering a frame on each
        /// tick of a timer. Then raises DeviceLost and DeviceDestroyed and returns.
        /// </summary>
        public void MainLoop()
        {
            frameTimer = new Timer();
            frameTimer.Interval = TimerInterval;
            frameTimer.Tick += delegate { Frame(); };
            window.FormClosed += delegate { frameTimer.Stop(); };
            clock.Start();
            lastFrameTime = 0;
            frameTimer.Start();

            Application.Run(window);

            frameTimer.Stop();
            frameTimer.Dispose();
            state.Activated = false;
            if (DeviceLost != null)
            {
                DeviceLost(this, EventArgs.Empty);
            }
            if (DeviceDestroyed != null)
            {
                DeviceDestroyed(this, EventArgs.Empty);
            }
            device.Dispose();
            device = null;
        }

        /// <summary>
        /// Every message of the window goes to the callback set by SetWndProcCallback. An
        /// exception there is printed, as in a frame, so the window keeps working.
        /// </summary>
        public void WindowsProcedure(ref Message m)
        {
            if (wndProcCallback == null)
            {
                return;
            }
            try
            {
                bool noFurtherProcessing = false;
                IntPtr result = wndProcCallback(m.HWnd, (NativeMethods.WindowMessage)m.Msg, m.WParam, m.LParam, ref noFurtherProcessing);
                if (noFurtherProcessing)
                {
                    m.Result = result;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        // One frame: move, render, present. A frame is never re-entered (a modal dialog opened
        // by a frame keeps pumping timer ticks), and an exception is printed, not fatal.
        private void Frame()
        {
            double now = clock.Elapsed.TotalSeconds;
            if (inFrame || device == null || now - lastFrameTime < MinFrameTime)
            {
                return;
            }
            inFrame = true;
            try
            {
                float elapsed = (float)(now - lastFrameTime);
                lastFrameTime = now;
                if (callback != null)
                {
                    callback.OnFrameMove(device, now, elapsed);
                    callback.OnFrameRender(device, now, elapsed);
                }
                device.Present();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                inFrame = false;
            }
            if (resetPending)
            {
                resetPending = false;
                OnWindowResize(window, EventArgs.Empty);
            }
        }

        // A new client size means a new back buffer: DeviceLost, then DeviceReset with the new
        // size. Nothing happens while minimized or when the size has not changed.
        private void OnWindowResize(object sender, EventArgs e)
        {
            if (device == null || window.WindowState == FormWindowState.Minimized)
            {
                return;
            }
            Size size = window.ClientSize;
            if (size.Width <= 0 || size.Height <= 0 || size == backBufferSize)
            {
                return;
            }
            if (inFrame)
            {
                resetPending = true;
                return;
            }
            try
            {
                if (DeviceLost != null)
                {
                    DeviceLost(this, EventArgs.Empty);
                }
                DeviceEventArgs args = CreateEventArgs();
                if (DeviceReset != null)
                {
                    DeviceReset(this, args);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private DeviceEventArgs CreateEventArgs()
        {
            using (Surface backBuffer = device.GetBackBuffer(0, 0, BackBufferType.Mono))
            {
                SurfaceDescription desc = backBuffer.Description;
                backBufferSize = new Size(desc.Width, desc.Height);
                return new DeviceEventArgs(device, desc);
            }
        }
    }
}
