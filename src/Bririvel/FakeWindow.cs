using System;
using System.Drawing;
using System.Windows.Forms;
using SingleInstancing;
using Microsoft.Samples.DirectX.UtilityToolkit;
using Bririvel.Core;
using Bririvel.Core.Audio;
using Bririvel._2D;
using Bririvel._3D;

namespace Bririvel
{
    /// <summary>
    /// The hidden form of the first instance: it starts the program and joins its parts, takes the
    /// arguments a second instance sends and opens the control menu.
    /// </summary>
    public class FakeWindow : Form, ISingleInstanceEnforcer
    {
        private ContextMenuStrip controlMenu;

        public FakeWindow()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FakeWindow));
            this.controlMenu = new ContextMenuStrip();
            // The actions that no button or hotkey reaches, with Preferences and Exit.
            this.controlMenu.Items.Add("Check for update", null, delegate { Global.CheckForUpdate(); });
            this.controlMenu.Items.Add("Find cover", null, delegate { Global.FindCover(); });
            this.controlMenu.Items.Add("Tag editor", null, delegate { Global.TagEditor(); });
            this.controlMenu.Items.Add(new ToolStripSeparator());
            this.controlMenu.Items.Add("Preferences", null, delegate { Global.AfficheOptions(); });
            this.controlMenu.Items.Add("Exit", null, delegate { Global.Quit(); });
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ShowInTaskbar = false;
            this.Text = "Bririvel";
        }

        /// <summary>
        /// Starts the program and runs it until its window closes.
        /// </summary>
        public int Launch(string[] args)
        {
            Global.g_fakeWindow = this;
            Player.Init(this.Handle.ToInt32());

            Framework framework = new Framework();
            MainWindow mainWindow = new MainWindow(framework);
            Global.g_sampleFrameWork = framework;
            Global.g_mainWindow = mainWindow;
            // The albums are loaded by MainWindow.OnCreateDevice, which then calls Left().
            Global.g_albumLoader = new AlbumLoader(null, false);
            Global.g_gui = new Gui();
            Global.g_themeManager = new ThemeManager();

            framework.DeviceCreated += new DeviceEventHandler(mainWindow.OnCreateDevice);
            framework.DeviceReset += new DeviceEventHandler(mainWindow.OnResetDevice);
            framework.DeviceLost += new EventHandler(mainWindow.OnLostDevice);
            framework.DeviceDestroyed += new EventHandler(mainWindow.OnDestroyDevice);
            framework.SetWndProcCallback(new WndProcCallback(mainWindow.OnMsgProc));
            framework.SetCallbackInterface(mainWindow);
            framework.Initialize(true, true, true);
            framework.CreateWindow("Bririvel");

            Form window = framework.Window;
            Global.g_form = window;
            Global.g_renderWindow = window;
            Global.g_control = window;
            window.MouseDown += new MouseEventHandler(mainWindow.OnMouseDown);
            window.MouseUp += new MouseEventHandler(mainWindow.OnMouseUp);
            window.MouseMove += new MouseEventHandler(mainWindow.OnMouseMove);
            window.MouseDoubleClick += new MouseEventHandler(mainWindow.OnMouseDoubleClick);
            window.MouseWheel += new MouseEventHandler(mainWindow.OnMouseWheel);
            window.KeyDown += new KeyEventHandler(mainWindow.OnGKeyDown);
            window.KeyUp += new KeyEventHandler(mainWindow.OnGKeyUp);
            window.KeyPress += new KeyPressEventHandler(mainWindow.OnGKeyPress);
            window.AllowDrop = true;
            window.DragEnter += new DragEventHandler(mainWindow.Bririvel_DragEnter);
            window.DragDrop += new DragEventHandler(mainWindow.Bririvel_DragDrop);

            mainWindow.InitStuff();
            Global.LoadWindowOptions();
            window.StartPosition = FormStartPosition.Manual;
            window.Location = Properties.Settings.Default.Form1Location;
            window.Size = Properties.Settings.Default.Form1Size;
            window.WindowState = Properties.Settings.Default.Form1WindowState;

            framework.CreateDevice(0, true, window.ClientSize.Width, window.ClientSize.Height, mainWindow);
            Global.ComputeArgs(args, false);
            framework.MainLoop();

            Properties.Settings.Default.Save();
            Global.g_albumPlaylist.RefreshPlaylistFile();
            Player.Stop();
            Player.Deinit();
            Global.g_webThread.ThreadStop();
            return 1;
        }

        /// <summary>
        /// A second instance's arguments, joined with ';', are queued on the UI thread.
        /// </summary>
        public void OnMessageReceived(MessageEventArgs e)
        {
            string[] args = e.Message.ToString().Split(';');
            BeginInvoke(new MethodInvoker(delegate { Global.ComputeArgs(args, true); }));
        }

        public void ShowControl(int x, int y)
        {
            controlMenu.Show(Global.g_form, new Point(x, y));
        }
    }
}
