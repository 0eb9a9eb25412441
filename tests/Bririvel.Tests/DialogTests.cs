/*
 * Tests the program's dialogs, the Preferences window, the tag editor and the update and review
 * prompts, through their buttons and controls, and checks that the running program reacts. The
 * public static helpers open a modal dialog without blocking the test thread, find its controls by
 * name, press buttons and wait for the library and theme to settle. Each test saves the settings
 * it touches and restores them in a finally block, often through the same dialog, because all
 * tests share one program in the "Program" collection. Reflection reaches private members such as
 * the GUI's buttons, the control menu and the window's frame counter.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Bririvel.Core;
using Bririvel.Fenetre;
using Bririvel.Properties;
using static Bririvel.Tests.ProgramFixture;

namespace Bririvel.Tests
{
    [Collection("Program")]
    public class DialogTests
    {
        // Starts a modal dialog's action on the UI thread and returns the dialog once it shows.
        public static T Open<T>(Action action) where T : Form
        {
            // The action is queued with BeginInvoke instead of run through Ui, because a modal
            // ShowDialog does not return until the dialog closes; the test then polls OpenForms
            // for a visible T.
            Global.g_form.BeginInvoke(action);
            Wait(() => Application.OpenForms.OfType<T>().Any(f => f.Visible), 20);
            // Returns the first open T in OpenForms order.
            return Ui(() => Application.OpenForms.OfType<T>().First());
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            // Searches all nested controls; with no match, [0] throws IndexOutOfRangeException,
            // and a control of the wrong type throws InvalidCastException.
            return Ui(() => (T)form.Controls.Find(name, true)[0]);
        }

        public static void Press(Form form, string button, bool closes = true)
        {
            Ui(() => Find<System.Windows.Forms.Button>(form, button).PerformClick());
            // With closes false the wait is met at once, for buttons such as removeDirectoryButton
            // that leave the dialog open.
            Wait(() => !closes || !form.Visible, 20);
        }

        public static object Field(object o, string name)
        {
            // Walks from the runtime type up through each base class and takes public and
            // non-public fields, so fields declared on a parent are found; only a name missing
            // from the whole chain throws.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (f != null)
                    return f.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        public static void WaitLibrary()
        {
            // Settled means no refresh is running, a theme manager exists and no replacement
            // manager is pending.
            Wait(() => !Global.g_refreshing && Global.g_themeManager != null && Global.g_nextThemeManager == null, 60);
        }

        public static Album AlbumNamed(string fullname)
        {
            // Gives null when no album has that name; callers wait for it to become non-null.
            return Global.g_albumLoader.lesAlbums.OfType<Album>().FirstOrDefault(a => a.fullname == fullname);
        }

        // Gives the window the keyboard focus, as the user's click does, so its keys reach it.
        public static void FocusWindow()
        {
            Ui(() => Global.g_form.Focus());
            Wait(() => Global.g_sampleFrameWork.getState().IsActive, 10);
        }

        static MouseEventArgs Mouse(int x, int y)
        {
            return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
        }

        [Fact]
        public void PreferencesOpensFromItsButtonHotkeyAndControlMenu()
        {
            // The Preferences button, as the GUI wires it.
            Options o = Open<Options>(() => InvokeClick((Bririvel._2D.Button[])Field(Global.g_gui, "but_ctrl"), "Preferences"));
            // Each of the three routes is closed with Cancel, so no setting changes.
            Press(o, "cancelButton");
            // Its hotkey (O by default), through the window's key handler.
            FocusWindow();
            o = Open<Options>(() => Global.g_mainWindow.OnGKeyDown(Global.g_form, new KeyEventArgs(Keys.O)));
            Press(o, "cancelButton");
            // The control menu.
            o = Open<Options>(() => MenuItem("Preferences").PerformClick());
            Press(o, "cancelButton");
        }

        static ToolStripItem MenuItem(string text)
        {
            // Searches the items of the window's private control menu by text; First throws when
            // no item has that text.
            return ((ContextMenuStrip)Field(Global.g_fakeWindow, "controlMenu")).Items.Cast<ToolStripItem>().First(i => i.Text == text);
        }

        static void InvokeClick(Bririvel._2D.Button[] buttons, string tooltip)
        {
            // Finds the button by its private tooltip and calls its private delegate al with no
            // arguments; DynamicInvoke throws TargetParameterCountException if that delegate
            // expects any.
            Bririvel._2D.Button b = buttons.First(x => (string)Field(x, "tooltip") == tooltip);
            Delegate d = (Delegate)Field(b, "al");
            d.DynamicInvoke();
        }

        [Fact]
        public void FolderAddedInPreferencesIsScannedIntoTheCarousel()
        {
            // A folder without tags is named after the folder.
            string dir = Path.Combine(Bin, "extra", "Loose Tracks");
            Directory.CreateDirectory(dir);
            // Copies a track of album B and strips every tag, so that only the folder can name the
            // album.
            File.Copy(Path.Combine(Music, "B", "01.mp3"), Path.Combine(dir, "01.mp3"), true);
            using (TagLib.File f = TagLib.File.Create(Path.Combine(dir, "01.mp3")))
            {
                f.RemoveTags(TagLib.TagTypes.AllTags);
                f.Save();
            }
            // The library must be idle before the dialog is used, so the scan awaited is the one
            // started by OK.
            WaitLibrary();
            try
            {
                Options o = Open<Options>(Global.AfficheOptions);
                Ui(() => Find<ListBox>(o, "directoriesList").Items.Add(dir));
                Press(o, "okButton");
                // The first wait sees the album appear and the second lets the load finish; Single
                // then requires exactly one album for the folder.
                Wait(() => Global.g_albumLoader.lesAlbums.OfType<Album>().Any(a => a.path == dir), 60);
                WaitLibrary();
                Album loose = Ui(() => Global.g_albumLoader.lesAlbums.OfType<Album>().Single(a => a.path == dir));
                // The order is full name, artist, name: the folder name fills the first two and
                // the album name stays empty.
                Assert.Equal(new[] { "Loose Tracks", "Loose Tracks", "" }, new[] { loose.fullname, loose.artist, loose.name });
            }
            finally
            {
                Options o = Open<Options>(Global.AfficheOptions);
                Ui(() => Find<ListBox>(o, "directoriesList").SelectedItem = dir);
                // Removing the folder keeps the dialog open; OK applies the change, and album A
                // showing again means the library was reloaded without the folder.
                Press(o, "removeDirectoryButton", false);
                Press(o, "okButton");
                Wait(() => AlbumNamed("Test Artist A - First Album") != null, 60);
                WaitLibrary();
            }
            // After the removal the saved directory list must be empty.
            Assert.Equal("", Settings.Default.Directories);
        }

        [Fact]
        public void ChangedHotkeyWorksAtOnceAndAfterARestart()
        {
            string hotkeys = Settings.Default.Hotkeys;
            int mode = Settings.Default.CurPlayingMode;
            try
            {
                Options o = Open<Options>(Global.AfficheOptions);
                ListView list = Find<ListView>(o, "hotkeysList");
                TextBox keyBox = Find<TextBox>(o, "keyBox");
                // The action's row is selected first, so the next key press in the key box sets
                // that action's hotkey.
                Ui(() => list.Items.Cast<ListViewItem>().First(i => i.Text == "Change playing mode").Selected = true);
                // Pressing Ctrl+K in the key box, as the user does.
                Ui(() => typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(keyBox, new object[] { new KeyEventArgs(Keys.K | Keys.Control) }));
                Assert.Equal("Ctrl+K", Ui(() => keyBox.Text));
                Press(o, "okButton");

                FocusWindow();
                Ui(() =>
                {
                    // The modifier goes down first and comes up last, as with a real Ctrl+K; the
                    // playing mode must then move on by one, modulo 3.
                    Global.g_mainWindow.OnGKeyDown(Global.g_form, new KeyEventArgs(Keys.ControlKey | Keys.Control));
                    Global.g_mainWindow.OnGKeyDown(Global.g_form, new KeyEventArgs(Keys.K | Keys.Control));
                    Global.g_mainWindow.OnGKeyUp(Global.g_form, new KeyEventArgs(Keys.K | Keys.Control));
                    Global.g_mainWindow.OnGKeyUp(Global.g_form, new KeyEventArgs(Keys.ControlKey));
                });
                Assert.Equal((mode + 1) % 3, Settings.Default.CurPlayingMode);

                // A restart reads the saved settings and builds the hotkeys from them.
                Ui(() => Settings.Default.Reload());
                // Reload drops the in-memory values for the saved ones, so a HotkeyManager built
                // afterwards sees what a restart would load; entry 22 must be K with Control
                // alone.
                Bririvel.Core.Hotkey.HotkeyEvent h = Ui(() => new Bririvel.Core.Hotkey.HotkeyManager().listHotkeyEvents.First(e => e.uId == 22));
                Assert.Equal(Keys.K, h.keyCode);
                Assert.True(h.isControl && !h.isShift && !h.isAlt && !h.isWindows);

                // An Alt hotkey: the Alt key comes as Menu (18).
                int before = Settings.Default.CurPlayingMode;
                Ui(() =>
                {
                    // Writes entry 22's setting string directly and rebuilds the global manager
                    // from it without the dialog; the assertion below expects the mode moved on by
                    // one, modulo 4.
                    Settings.Default.Hotkeys = "22:K:0:0:0:0:1";
                    Global.g_HotkeyManager = new Bririvel.Core.Hotkey.HotkeyManager();
                    Global.g_mainWindow.OnGKeyDown(Global.g_form, new KeyEventArgs(Keys.Menu | Keys.Alt));
                    Global.g_mainWindow.OnGKeyDown(Global.g_form, new KeyEventArgs(Keys.K | Keys.Alt));
                    Global.g_mainWindow.OnGKeyUp(Global.g_form, new KeyEventArgs(Keys.K | Keys.Alt));
                    Global.g_mainWindow.OnGKeyUp(Global.g_form, new KeyEventArgs(Keys.Menu));
                });
                Assert.Equal((before + 1) % 4, Settings.Default.CurPlayingMode);
            }
            finally
            {
                Ui(() =>
                {
                    // Restores and saves the original hotkeys and mode, then rebuilds the manager
                    // so that later tests get the original bindings.
                    Settings.Default.Hotkeys = hotkeys;
                    Settings.Default.CurPlayingMode = mode;
                    Settings.Default.Save();
                    Global.g_HotkeyManager = new Bririvel.Core.Hotkey.HotkeyManager();
                });
            }
        }

        [Fact]
        public void SwitchingThemeAndSpectrumTakesEffect()
        {
            WaitLibrary();
            string theme = Settings.Default.Theme;
            bool spectrum = Settings.Default.DisplaySpectrum;
            try
            {
                // Cancel changes nothing.
                Options o = Open<Options>(Global.AfficheOptions);
                // Picking Circle and then cancelling must leave both the setting and the live
                // theme as they were.
                Ui(() => Find<ComboBox>(o, "themeCombo").SelectedItem = "Circle");
                Press(o, "cancelButton");
                Assert.Equal(theme, Settings.Default.Theme);
                Assert.IsNotType<Bririvel._3D.Theme.CircleTheme>(Ui(() => Global.g_themeManager.leTheme));

                o = Open<Options>(Global.AfficheOptions);
                Ui(() => Find<ComboBox>(o, "themeCombo").SelectedItem = "Circle");
                // With OK the theme becomes Circle and the spectrum option flips; the theme
                // manager must then hold a spectrum object exactly when the option is on.
                Ui(() => Find<CheckBox>(o, "spectrumCheck").Checked = !spectrum);
                Press(o, "okButton");
                Wait(() => Global.g_themeManager != null && Global.g_themeManager.leTheme is Bririvel._3D.Theme.CircleTheme, 20);
                Assert.Equal(!spectrum, Ui(() => Field(Global.g_themeManager, "spectrum") != null));
            }
            finally
            {
                Ui(() =>
                {
                    // The saved values go back and ReloadTheme rebuilds the earlier theme; waiting
                    // before and after keeps this reload from overlapping a pending one.
                    Settings.Default.Theme = theme;
                    Settings.Default.DisplaySpectrum = spectrum;
                    Settings.Default.Save();
                });
                WaitLibrary();
                Ui(() => Global.ReloadTheme());
                WaitLibrary();
            }
        }

        [Fact]
        public void WithWindowSizableUnsetTheEdgesNoLongerResize()
        {
            System.Drawing.Size size = Ui(() => Global.g_form.Size);
            bool was = Settings.Default.window_sizable;
            try
            {
                // Runs the same edge drag once with resizing on and once with it off.
                foreach (bool sizable in new[] { true, false })
                {
                    Options o = Open<Options>(Global.AfficheOptions);
                    Ui(() => Find<CheckBox>(o, "sizableCheck").Checked = sizable);
                    Press(o, "okButton");
                    int width = Ui(() => Global.g_form.Width);
                    // Drags the right edge 40 pixels outward.
                    Ui(() =>
                    {
                        int y = Global.g_window_sy / 2;
                        // g_window_sx - 1 is the last pixel column, on the right edge; the system
                        // cursor is moved along with each event, so both give the same position.
                        int x = Global.g_window_sx - 1;
                        Cursor.Position = Global.g_form.PointToScreen(new System.Drawing.Point(x, y));
                        Global.g_mainWindow.OnMouseDown(Global.g_form, Mouse(x, y));
                        Cursor.Position = Global.g_form.PointToScreen(new System.Drawing.Point(x + 40, y));
                        Global.g_mainWindow.OnMouseMove(Global.g_form, Mouse(x + 40, y));
                        Global.g_mainWindow.OnMouseUp(Global.g_form, Mouse(x + 40, y));
                    });
                    // For example, an 800 px wide window must become 840 px when sizable and stay
                    // at 800 px otherwise.
                    Assert.Equal(sizable ? width + 40 : width, Ui(() => Global.g_form.Width));
                }
            }
            finally
            {
                Ui(() =>
                {
                    Settings.Default.window_sizable = was;
                    Settings.Default.Save();
                    // Puts back the starting size, which the sizable pass changed.
                    Global.g_form.Size = size;
                });
            }
        }

        static void RefreshUntilTitle(string title)
        {
            // One refresh, a wait for the library to settle, then album A's track titles must
            // include the title; it asserts once and does not retry.
            Ui(() => Global.Refresh());
            WaitLibrary();
            Assert.Contains(title, Ui(() => AlbumNamed("Test Artist A - First Album").songs.Cast<Bririvel.Core.SongType.Song>().Select(s => s.Name).ToArray()));
        }

        [Fact]
        public void TagEditorWritesTheTitleShownAfterRefresh()
        {
            WaitLibrary();
            string file = Path.Combine(Music, "A", "01.mp3");
            Album album = Ui(() => AlbumNamed("Test Artist A - First Album"));
            // Album A is made current and the test waits for it before opening the editor.
            Ui(() => Global.g_themeManager.JumpTo(album, false));
            Wait(() => Global.GetCurrentAlbum() == album, 20);
            try
            {
                Editor editor = Open<Editor>(Global.TagEditor);
                DataGridView grid = Find<DataGridView>(editor, "grid");
                // The row whose first cell is the file name gets the new title in its second cell.
                Ui(() => grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "01.mp3").Cells[1].Value = "Alpha Edited");
                Press(editor, "okButton");
                // Reads the file back with TagLib to check that the editor wrote the title to
                // disk, before the refresh checks the library's copy.
                using (TagLib.File f = TagLib.File.Create(file))
                    Assert.Equal("Alpha Edited", f.Tag.Title);

                RefreshUntilTitle("Alpha Edited");
            }
            finally
            {
                // Writes the first title straight back to the file, then refreshes and checks that
                // the library shows it again.
                using (TagLib.File f = TagLib.File.Create(file))
                {
                    f.Tag.Title = "Alpha Song";
                    f.Save();
                }
                WaitLibrary();
                RefreshUntilTitle("Alpha Song");
            }
        }

        // A second stand-in server, on its own port, that knows a newer version.
        static Process StartNewerServer(int port)
        {
            string to = Path.Combine(Bin, "newer-server");
            // Copies the built web server from the stubs tree, found relative to the test output
            // folder, into newer-server, then overwrites its data version file.
            CopyDir(Path.Combine(Bin, "..", "..", "..", "..", "..", "stubs", "WebServer", "bin", "Debug", "net48"), to);
            File.WriteAllText(Path.Combine(to, "data", "version.txt"), "99.0.0.0");
            Process p = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(to, "bririvel-webserver.exe") + "\" " + port)
                { UseShellExecute = false, RedirectStandardOutput = true });
            // Reading one line of standard output blocks until the server prints its first line.
            p.StandardOutput.ReadLine();
            return p;
        }

        /// <summary>
        /// MainWindow's private frame counter; tests set it so that a frame at which the window
        /// shows a prompt comes soon after.
        /// </summary>
        static FieldInfo renderCount = typeof(MainWindow).GetField("renderCount", BindingFlags.NonPublic | BindingFlags.Instance);

        [Fact]
        public void UpdateCheckAndAutomaticCheckAskAsTheServerSays()
        {
            Action check = () => MenuItem("Check for update").PerformClick();
            // With the configured service, the check finds no newer version and shows
            // NoNewVersion.
            Press(Open<NoNewVersion>(check), "okButton");

            string url = Settings.Default.Bririvel_com_bririvel_music_MusicWebService;
            Process server = StartNewerServer(8741);
            WaitLibrary();
            try
            {
                // With the service URL pointed at the local server on port 8741, the same menu
                // check must show AskForReview.
                Settings.Default.Bririvel_com_bririvel_music_MusicWebService = "http://127.0.0.1:8741/MusicWebService.asmx";
                Press(Open<AskForReview>(check), "noButton");

                // The library load asks the service; frame 50 shows its answer.
                Ui(() => Global.Refresh());
                WaitLibrary();
                // A count of 40 puts the window ten frames before frame 50; the empty action means
                // the prompt has to appear without any user input.
                Ui(() => renderCount.SetValue(Global.g_mainWindow, 40L));
                Press(Open<AskForReview>(() => { }), "noButton");
            }
            finally
            {
                Settings.Default.Bririvel_com_bririvel_music_MusicWebService = url;
                server.Kill();
                // Clears the newversion flag so that the local server's answer does not carry into
                // later tests.
                Ui(() => Global.g_isAlive2.newversion = false);
            }
        }

        [Fact]
        public void TheThirtiethStartAsksForReview()
        {
            int uses = Settings.Default.NbrUse;
            try
            {
                Ui(() =>
                {
                    // With a use count of 30 and the counter at 140, the window must show
                    // AskForReview without any user input within the wait.
                    Settings.Default.NbrUse = 30;
                    renderCount.SetValue(Global.g_mainWindow, 140L);
                });
                Press(Open<AskForReview>(() => { }), "noButton");
            }
            finally
            {
                Ui(() =>
                {
                    Settings.Default.NbrUse = uses;
                    // Leaves the counter far beyond the 40 and 140 that the tests set.
                    renderCount.SetValue(Global.g_mainWindow, 99999L);
                });
            }
        }
    }
}
