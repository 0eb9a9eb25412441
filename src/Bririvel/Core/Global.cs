/*
 * Keeps the player's process-wide state in static fields and exposes the actions that the UI,
 * hotkeys and command line call: playback, playlist editing, volume, window placement, library
 * refresh, update checks and opening pages or folders. The static constructor runs before any
 * member is used. It finds the install folder, loads the saved volume and builds the shared cover,
 * font, texture, web thread and hotkey objects. Direct3D resources follow the device lifecycle:
 * OnCreateDevice and OnResetDevice build them, and OnLostDevice and OnDestroyDevice release them.
 * Most display actions pass through to g_themeManager, and playback decisions read the playing
 * mode stored in application settings.
 */
using System;
using System.Reflection;
using Bririvel.Core;
using Bririvel._3D;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Threading;
using Bririvel.Core.SongType;
using System.IO;
using Bririvel._2D;
using Bririvel.Core.Hotkey;
using Bririvel.com.bririvel.music;
using Bririvel.Fenetre;
using Microsoft.Win32;
using Bririvel.AWS;
using Microsoft.Samples.DirectX.UtilityToolkit;

namespace Bririvel.Core
{
    /// <summary>
    /// Every member is static, so callers reach the shared state as Global.x and never create an
    /// instance.
    /// </summary>
    class Global
    {

        /// <summary>
        /// The main queue, created when the type loads. Next, Previous and the Add methods work on
        /// it, and the cover is redrawn whenever it is the album on screen.
        /// </summary>
        public static AlbumPlaylist g_albumPlaylist = new AlbumPlaylist();
        /// <summary>
        /// Null until something plays. Next and getCurrentPlayingAlbum find this song by reference
        /// in album and playlist song lists.
        /// </summary>
        public static Song g_currentPlayingSong = null;

        public static ThemeManager g_themeManager = null;
        /// <summary>
        /// Holds the replacement theme manager that ReloadTheme or RefreshLibrary builds while
        /// g_themeManager is null.
        /// </summary>
        public static ThemeManager g_nextThemeManager = null;
        public static Gui g_gui = null;
        public static int g_window_sx = 0;
        public static int g_window_sy = 0;

        /// <summary>
        /// Every play path sets this true; Stop and mode 1 of Next set it false. PlayPause uses it
        /// to choose between Pause and Play.
        /// </summary>
        public static bool g_now_playing = false;
        public static bool g_ispaused = false;
        public static string g_tooltip = null;

        public static string g_basepath = null;
        public static AlbumLoader g_albumLoader = null;

        public static Device g_device = null;

        public static bool g_now_searching = false;
        public static string g_text = "";
        public static string g_search_string;
        public static string g_search_string2;
        public static string g_search_string3;
        /// <summary>
        /// Search sets this to 0 and SearchParKeyboard sets it to 1; nothing else differs between
        /// the two methods.
        /// </summary>
        public static int g_search_bidouille = 0;

        public static string g_unknownfile;

        public static Sprite g_sprite = null;
        public static Texture g_blacktexture = null;

        public static OTexture g_unknowntexture = null;
        public static Cover g_cover = null;
        public static ModelViewerCamera g_camera = null;
        public static OFont g_titleFont = null;

        public static int g_mouseX = 0;
        public static int g_mouseY = 0;
        public static int g_space_y = 20;
        public static int g_delta_y = 190;
        public static string g_ExeName = "bririvel.exe";

        public static float g_alpha = 1.0f;
        /// <summary>
        /// Stays true while a modal dialog opened from this class is showing, and is paired with a
        /// call to g_gui.WakeUp before the dialog appears.
        /// </summary>
        public static bool g_sleepymodeoverride = false;

        public static Control g_control;
        public static Form g_form;
        public static Form g_renderWindow;
        public static FakeWindow g_fakeWindow;
        public static Framework g_sampleFrameWork;

        public static MainWindow g_mainWindow;
        public static WebThread g_webThread;

        /// <summary>
        /// True from Refresh until the background RefreshLibrary thread has finished building the
        /// new library.
        /// </summary>
        public static bool g_refreshing = false;
        public static int g_refresh_percent = 0;

        /// <summary>
        /// The static constructor fills this with 11 extensions, including the .m3u playlist
        /// format.
        /// </summary>
        public static string[] g_FileTypes;

        public static string g_ForceDisplay = null;
        /// <summary>
        /// Number of seconds g_ForceDisplay stays visible. ForceDisplay sets it from whole seconds,
        /// and the volume tooltip uses 1.
        /// </summary>
        public static float g_ForceDisplayTime = 0.0f;

        public static HotkeyManager g_HotkeyManager = null;
        public static IsAlive2Reponse g_isAlive2;

        public static Cursor g_Cursor;

        /// <summary>
        /// Runs once, on first access to Global. OTexture and OFont are only constructed here;
        /// their device resources are created later through the device callbacks.
        /// </summary>
        static Global()
        {

            Assembly exe = System.Reflection.Assembly.GetEntryAssembly();
            // Every data, content and default path built below, and the one returned by
            // GetDataPath, starts from this folder.
            g_basepath = Path.GetDirectoryName(exe.Location);

            cur_volume = Properties.Settings.Default.Volume;
            // -1 means "not muted" and is the sentinel Mute checks. The volume setter never stores
            // a negative value, so a real saved volume cannot be mistaken for it.
            backupvolume = -1;


            string dataPath = g_basepath + "\\data";
            if (!File.Exists(dataPath))
            {
                // Directory.CreateDirectory leaves an existing folder untouched.
                Directory.CreateDirectory(dataPath);
            }

            // The size must match the eleven assignments below, so adding a file type means
            // raising it.
            g_FileTypes = new string[11];

            int i = 0;
            g_FileTypes[i] = ".mp3";
            i++;
            g_FileTypes[i] = ".aac";
            i++;
            g_FileTypes[i] = ".mpc";
            i++;
            g_FileTypes[i] = ".ac3";
            i++;
            g_FileTypes[i] = ".ape";
            i++;
            g_FileTypes[i] = ".fla";
            i++;
            g_FileTypes[i] = ".flac";
            i++;
            g_FileTypes[i] = ".ogg";
            i++;
            g_FileTypes[i] = ".wma";
            i++;
            g_FileTypes[i] = ".tta";
            i++;
            g_FileTypes[i] = ".m3u";

            g_unknownfile = g_basepath + "\\content\\unknown.jpg";
            // Fallback cover for albums without art. Its device texture is rebuilt in
            // OnResetDevice.
            g_unknowntexture = new OTexture(g_unknownfile);
            g_titleFont = new OFont(19, FontWeight.Normal, "Arial");
            g_cover = new Cover();
            g_webThread = new WebThread();
            g_HotkeyManager = new HotkeyManager();

        }

        private static string GetDefaultBrowserPath()
        {

            string keyPath = "HTTP\\shell\\open\\command";
            RegistryKey k = Registry.ClassesRoot.OpenSubKey(keyPath, false);
            return "";
        }

        /// <summary>
        /// Starts the program registered for http with Url as its argument. It reads the default
        /// value of HTTP\shell\open\command, replaces %1 with Url, and splits at the first ".exe":
        /// everything up to and including ".exe" is the program, and the text after the next
        /// character is the arguments. For the command C:\b\b.exe -u %1, the program is C:\b\b.exe
        /// and the arguments are -u followed by the URL. Any exception, such as a missing key or a
        /// command without ".exe", is swallowed, and the call then does nothing.
        /// </summary>
        public static void OpenUrlInNewBrowser(string Url)
        {
            try
            {


                string keyPath = "HTTP\\shell\\open\\command";
                RegistryKey k = Registry.ClassesRoot.OpenSubKey(keyPath, false);
                //get default Value for key. Contains path to exe
                string browserPath = (string)k.GetValue(null, null);
                k.Close();

                //replace fill replacement.
                browserPath = browserPath.Replace("%1", Url);

                //get browser path
                int iStart = browserPath.ToLower().IndexOf(".exe");

                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo.FileName = browserPath.Substring(0, iStart + 4);
                // The length is the total minus iStart+5, which is the rest of the string after
                // ".exe" and one separator character.
                process.StartInfo.Arguments = browserPath.Substring(iStart + 4 + 1, browserPath.Length - 4 - 1 - iStart);
                process.Start();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Opens a web page or a folder with the desktop. Mono's shell execute finds xdg-open but
        /// never runs it, so there xdg-open is started directly.
        /// </summary>
        internal static void Open(string target)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                System.Diagnostics.Process.Start("xdg-open", "\"" + target + "\"");
            else
                System.Diagnostics.Process.Start(target);
        }

        public static void OnCreateDevice(Device dev)
        {
            g_titleFont.OnCreateDevice(dev);
        }

        public static void OnDestroyDevice()
        {
            g_titleFont.OnDestroyDevice();
        }

        /// <summary>
        /// The sprite and the render-target texture live in the default pool, and Direct3D needs
        /// those released before a device reset. Both are disposed and set to null so OnResetDevice
        /// can build new ones. The shared texture and font release their own device resources.
        /// </summary>
        public static void OnLostDevice()
        {
            if (g_sprite != null)
            {
                g_sprite.Dispose();
                g_sprite = null;
            }
            if (g_blacktexture != null)
            {
                g_blacktexture.Dispose();
                g_blacktexture = null;
            }
            g_unknowntexture.OnLostDevice();
            g_titleFont.OnLostDevice();
        }

        /// <summary>
        /// The counterpart of OnLostDevice, called after g_device has been reset. It rebuilds the
        /// sprite and a 128x128 render-target texture.
        /// </summary>
        public static void OnResetDevice()
        {
            //initialize texture

            g_unknowntexture.OnResetDevice();

            g_sprite = new Sprite(g_device);

            g_blacktexture = new Texture(g_device, 128, 128, 1, Usage.RenderTarget, Format.A8R8G8B8, Pool.Default);
            // To draw into the texture it must be bound as render target 0. The current target is
            // saved first and restored afterwards, so later frames draw to the original surface.
            // The using blocks release both surface references.
            using (Surface oldRT = g_device.GetRenderTarget(0))
            {
                using (Surface saveTexture = g_blacktexture.GetSurfaceLevel(0))
                {
                    g_device.SetRenderTarget(0, saveTexture);
                    // Fills the texture with white, which is its only content.
                    g_device.Clear(ClearFlags.Target, Color.White, 1.0f, 0);
                }
                g_device.SetRenderTarget(0, oldRT);
            }


        }

        /// <summary>
        /// Cycles the mode 0 to 3 and back; for example, 3 becomes (3+1)%4 = 0. In Next, mode 0
        /// continues through the album and then the next regular album, 1 stops, 2 restarts the
        /// playlist, and 3 picks a random playlist song.
        /// </summary>
        public static void ChangePlayingMode()
        {

            //change default PlayingMode
            Properties.Settings.Default.CurPlayingMode = (Properties.Settings.Default.CurPlayingMode + 1) % 4;

        }

        public static void ChangePlayingMode(int mode)
        {
            Properties.Settings.Default.CurPlayingMode = mode;
        }

        /// <summary>
        /// Finds the album of the playing song by reference. A regular album that contains the song
        /// is returned at once. A playlist is returned only when no regular album holds the song,
        /// and if several playlists do, the last one scanned wins. Returns null when nothing is
        /// playing. g_albumLoader must already be set.
        /// </summary>
        public static Album getCurrentPlayingAlbum()
        {

            Album lastAlbum = null;

            if (g_currentPlayingSong == null)
                return null;

            foreach (Album album in g_albumLoader.lesAlbums)
            {

                if (album.songs.IndexOf(g_currentPlayingSong) != -1)
                {
                    if (album is AlbumPlaylist)
                    {
                        lastAlbum = album;
                    }
                    else
                    {
                        return album;
                    }
                }
            }
            return lastAlbum;
        }

        /// <summary>
        /// Moves playback past the current song. The playlist comes first: if the song is in it
        /// with an entry after it and the mode is not shuffle, that entry plays. Otherwise the mode
        /// decides. If the carousel setting is on and the album on screen was the playing album,
        /// the view then follows the new song.
        /// </summary>
        public static void Next()
        {


            bool gere_affichage_after = false;


            // This comparison is made before the song changes, because afterwards
            // getCurrentPlayingAlbum would answer for the new song.
            if (GetCurrentAlbum() == getCurrentPlayingAlbum())
                gere_affichage_after = true;


            // For example, with four queued songs and the current one at index 1, index 2 plays.
            // At index 3, or when the song is not queued (index -1), the mode switch below decides
            // instead.
            int index = g_albumPlaylist.songs.IndexOf(g_currentPlayingSong);

            //avant d'aller a la track suivante de la playlist, on check si la playlist est plus
            //importante que l'album sur lequel on est
            //si c'est le cas on joue la track suivante de la playlist sinon c'est la track suivante de l'album

            if (Properties.Settings.Default.CurPlayingMode != 3 && index < g_albumPlaylist.songs.Count - 1 && index >= 0)
            {
                PlayASongFromPlaylist((Song)g_albumPlaylist.songs[index + 1]);
            }
            else
            {
                switch (Properties.Settings.Default.CurPlayingMode)
                {
                    case 0:
                        if (g_currentPlayingSong != null && getCurrentPlayingAlbum() != null)
                        {

                            // A linear scan for the current song's position. i ends one past it,
                            // so i equal to Count means the current song was the album's last.
                            int i = 0;
                            foreach (Song s in getCurrentPlayingAlbum().songs)
                            {
                                if (s == g_currentPlayingSong)
                                    break;
                                i++;
                            }
                            i++;
                            if (i < getCurrentPlayingAlbum().songs.Count)
                            {
                                Play((Song)getCurrentPlayingAlbum().songs[i], false);
                            }
                            else
                            {

                                //ok on passe a la prochaine soluce !
                                //on va detecter l'album d'apres qui est pas une playlist

                                int albumIndex = g_albumLoader.lesAlbums.IndexOf(getCurrentPlayingAlbum());
                                // Searches forward for the next album that is not a playlist,
                                // promo or ad. If the end of the list is reached, Next returns
                                // without playing anything and without the carousel step, so
                                // playback does not wrap to the first album.
                                bool found = false;
                                Album first = null;
                                if (albumIndex != -1)
                                {
                                    while (found == false)
                                    {
                                        albumIndex++;
                                        if (albumIndex >= g_albumLoader.lesAlbums.Count)
                                        {
                                            albumIndex = 0;
                                            return;
                                        }
                                        Album al = (Album)g_albumLoader.lesAlbums[albumIndex];
                                        if (!(al is AlbumPlaylist) && !(al is AlbumPromo) && !(al is AlbumAd))
                                        {
                                            found = true;
                                            first = (Album)g_albumLoader.lesAlbums[albumIndex];


                                        }
                                    }


                                }

                                // Starts the album that was found at its first track, outside the
                                // playlist.
                                if (first != null && first.songs[0] != null)
                                    Play((Song)first.songs[0], false);

                            }


                        }
                        break;
                    case 1:
                        // Mode 1 stops after the current song simply by clearing the flag.
                        g_now_playing = false;
                        break;
                    case 2:
                        // Mode 2 only gets here at the end of the playlist or when the song is not
                        // queued, and it restarts from the first entry.
                        if (g_albumPlaylist.songs.Count > 0)
                            PlayASongFromPlaylist((Song)g_albumPlaylist.songs[0]);
                        break;
                    case 3:
                        {

                            // Draws up to 30 times to get an index other than the current one. For
                            // example, with five songs, current index 2 and NextDouble 0.73,
                            // (int)(3.65) = 3 is accepted. With one song every draw is 0, so after
                            // 30 tries the same song plays again. If the current song is not
                            // queued (-1), the first draw is accepted.
                            Random r = new System.Random(DateTime.Now.Millisecond);
                            int oldIndex = g_albumPlaylist.songs.IndexOf(g_currentPlayingSong);
                            bool hasFoundAnotherThanCurIndex = false;

                            int newIndex = oldIndex;
                            for (int i = 30; !hasFoundAnotherThanCurIndex && i > 0; i--)
                            {
                                newIndex = (int)(r.NextDouble() * g_albumPlaylist.songs.Count);
                                if (newIndex != oldIndex)
                                {
                                    hasFoundAnotherThanCurIndex = true;
                                }
                            }

                            // With an empty playlist the drawn index is never used and nothing
                            // plays.
                            if (g_albumPlaylist.songs.Count != 0)
                            {
                                PlayASongFromPlaylist((Song)g_albumPlaylist.songs[newIndex]);
                            }
                        }
                        break;
                }


            }

            if (Properties.Settings.Default.JukeboxCarrousel)
            {
                if (gere_affichage_after)
                    AfficheCurrentPlaying(false);
            }

        }

        /// <summary>
        /// Steps back only within the playlist. At the first entry, or when the current song is not
        /// queued, it wraps to the last entry in mode 2 and does nothing in any other mode.
        /// </summary>
        public static void Previous()
        {
            int index = g_albumPlaylist.songs.IndexOf(g_currentPlayingSong);
            if (index > 0)
            {
                PlayASongFromPlaylist((Song)g_albumPlaylist.songs[index - 1]);
            }
            else
            {
                //on recommence
                if (Properties.Settings.Default.CurPlayingMode == 2 && g_albumPlaylist.songs.Count > 0)
                    PlayASongFromPlaylist((Song)g_albumPlaylist.songs[g_albumPlaylist.songs.Count - 1]);
            }

        }

        /// <summary>
        /// Plays the current song through the playlist path. If there is no current song, it only
        /// sets g_now_playing.
        /// </summary>
        public static void Play()
        {
            Play(g_currentPlayingSong, true);
        }

        public static void PlayPause()
        {
            if ((g_now_playing))
                Pause();
            else
                Play();
        }

        /// <summary>
        /// The value returned by Player.Pause becomes the new paused state; g_now_playing is not
        /// changed.
        /// </summary>
        public static void Pause()
        {
            g_ispaused = Bririvel.Core.Audio.Player.Pause();
        }

        public static void Stop()
        {
            g_now_playing = false;
            Bririvel.Core.Audio.Player.Stop();
        }

        /// <summary>
        /// With playlist true the song goes through PlayASongFromPlaylist; with false it plays in
        /// the context of the album on screen. g_now_playing is set even when song is null. The
        /// cover is redrawn when the album on screen is the main playlist.
        /// </summary>
        public static void Play(Song song, bool playlist)
        {
            if (song != null)
            {
                g_currentPlayingSong = song;
                if (playlist)
                {
                    PlayASongFromPlaylist(song);
                }
                else
                {
                    song.ActionPlay(GetCurrentAlbum());
                }
            }
            g_now_playing = true;

            if (g_albumPlaylist == GetCurrentAlbum())
            {
                g_cover.changeAlbum(g_albumPlaylist);
            }
        }
        public static void Add(Song song, AlbumPlaylist album)
        {
            song.Add(album);
            if (g_albumPlaylist == GetCurrentAlbum())
            {
                g_cover.changeAlbum(g_albumPlaylist);
            }
        }
        /// <summary>
        /// If a custom playlist is on screen, the song is added to it and its cover redrawn.
        /// Otherwise the song is appended to the main playlist.
        /// </summary>
        public static void Add(Song song)
        {
            if (GetCurrentAlbum() is AlbumCustomPlaylist)
            {

                song.Add((AlbumPlaylist)GetCurrentAlbum());
                g_cover.changeAlbum(GetCurrentAlbum());
                return;
            }

            song.Add(g_albumPlaylist);

            if (g_albumPlaylist == GetCurrentAlbum())
            {
                g_cover.changeAlbum(g_albumPlaylist);
            }
        }
        internal static void Remove(Song song)
        {
            song.Remove();
            if (g_albumPlaylist == GetCurrentAlbum())
            {
                g_cover.changeAlbum(g_albumPlaylist);
            }
        }
        /// <summary>
        /// The shared final step of queue-based playback. Next, Previous and Play(song, true) all
        /// pass through it, so the current song and the playing flag change together.
        /// </summary>
        public static void PlayASongFromPlaylist(Song song)
        {
            song.Play();
            g_currentPlayingSong = song;
            g_now_playing = true;
        }

        public static void AddToCurrentPlaylist(Song song)
        {
            g_albumPlaylist.Add(song);
        }

        /// <summary>
        /// Unlike AddAndPlay, this leaves g_now_playing as it was.
        /// </summary>
        public static void AddToCurrentPlaylistAndPlay(Song song)
        {
            g_albumPlaylist.Add(song);
            song.Play();
            g_currentPlayingSong = song;
        }

        public static void AddAndPlay(Song song)
        {
            g_albumPlaylist.Add(song);
            song.Play();
            g_currentPlayingSong = song;
            g_now_playing = true;
        }

        internal static void CleanPlaylist()
        {
            g_albumPlaylist.Clean();
        }
        /// <summary>
        /// Opens the options dialog modally. The override flag stays true while ShowDialog blocks
        /// and is cleared once the dialog has closed and been disposed.
        /// </summary>
        public static void AfficheOptions()
        {
            g_sleepymodeoverride = true;
            g_gui.WakeUp();
            Options opt = new Options();
            opt.ShowDialog(g_form);
            opt.Dispose();
            g_sleepymodeoverride = false;
        }

        /// <summary>
        /// Runs on the background thread started by Refresh. It builds a new loader on g_device,
        /// puts a new theme manager in g_nextThemeManager, then clears g_refreshing. g_themeManager
        /// stays null the whole time.
        /// </summary>
        public static void RefreshLibrary()
        {
            g_albumLoader = new AlbumLoader(g_device,true);
            g_albumLoader.OnCreateDevice();
            g_nextThemeManager = new ThemeManager();
            g_refreshing = false;
        }

        private static void RefreshWindow()
        {

        }

        /// <summary>
        /// Tears down the current theme's device resources in order (prepare, lost, destroy) and
        /// drops it. It then refreshes the playlist file and rebuilds the library on a separate
        /// thread. Until a new theme manager takes over, g_themeManager is null: GetCurrentAlbum
        /// handles that, but pass-through methods such as Left and AffichePlaylist need it set.
        /// </summary>
        public static void Refresh()
        {

            g_themeManager.GetReadyToBeDestroyed();
            g_themeManager.OnLostDevice();
            g_themeManager.OnDestroyDevice();

            g_themeManager = null;

            g_refreshing = true;
            g_refresh_percent = 0;
            g_albumPlaylist.RefreshPlaylistFile();

            Thread runner = new Thread(RefreshLibrary);
            runner.Start();

        }

        /// <summary>
        /// The same teardown as Refresh, but synchronous and without reloading the library.
        /// </summary>
        internal static void ReloadTheme()
        {

            g_themeManager.GetReadyToBeDestroyed();
            g_themeManager.OnLostDevice();
            g_themeManager.OnDestroyDevice();

            g_themeManager = null;

            g_nextThemeManager = new ThemeManager();


        }

        public static void Minimize()
        {
            g_form.WindowState = FormWindowState.Minimized;
        }

        public static void Maximize()
        {
            if (g_form.WindowState == FormWindowState.Maximized)
                g_form.WindowState = FormWindowState.Normal;
            else
                g_form.WindowState = FormWindowState.Maximized;

        }

        public static void Quit()
        {
            Bririvel.Core.Audio.Player.Stop();
            g_fakeWindow.Close();
            g_form.Close();
        }

        public static void Search()
        {
            g_now_searching = true;
            Global.g_search_string = "";
            Global.g_search_string2 = "";
            Global.g_search_string3 = "";

            g_search_bidouille = 0;

        }

        public static void SearchParKeyboard()
        {
            g_now_searching = true;
            Global.g_search_string = "";
            Global.g_search_string2 = "";
            Global.g_search_string3 = "";
            g_search_bidouille = 1;
        }

        /// <summary>
        /// Volume on a 0 to 255 scale. The setter clamps the value, then applies and saves it
        /// through SetVolume; for example, 254 + 2.5 = 256.5 becomes 255.
        /// </summary>
        public static float Cur_volume
        {
            get { return cur_volume; }
            set
            {
                cur_volume = value;
                if (cur_volume < 0.0f)
                    cur_volume = 0.0f;


                if (cur_volume > 255.0f)
                    cur_volume = 255.0f;

                SetVolume(cur_volume);
            }
        }


        private static float cur_volume;
        public static float backupvolume;

        /// <summary>
        /// Reapplies the borderless style and the desktop pinning. The form leaves the maximized
        /// state while its parent changes and is maximized again afterwards.
        /// </summary>
        public static void LoadWindowOptions()
        {

            bool wasmaximized = false;

            if (g_form.WindowState == FormWindowState.Maximized)
            {
                wasmaximized = true;
                g_form.WindowState = FormWindowState.Normal;
            }

            g_form.FormBorderStyle = FormBorderStyle.None;

            if (Bririvel.Properties.Settings.Default.window_pintodesktop)
            {


                // Progman is the window class of the desktop shell. Making it the form's parent
                // keeps the form on the desktop beneath other windows.
                IntPtr progman = CaptureScreen.PlatformInvokeUSER32.FindWindow("Progman", null);

                IntPtr previewHwnd = g_form.Handle;

                g_form.SendToBack();
                CaptureScreen.PlatformInvokeUSER32.SetParent(previewHwnd, IntPtr.Zero); // assume no error
                CaptureScreen.PlatformInvokeUSER32.SetParent(previewHwnd, progman);

            }
            else
            {
                g_form.BringToFront();
                IntPtr previewHwnd = g_form.Handle;

                // A zero parent makes the form a top-level window again, undoing any earlier
                // pinning.
                CaptureScreen.PlatformInvokeUSER32.SetParent(previewHwnd, IntPtr.Zero); // assume no error
            }

            if (wasmaximized)
                g_form.WindowState = FormWindowState.Maximized;

        }

        public static void BuyCDFromAmazon()
        {
            string url = ItemSearchResponseHelper.getBuyingUrl(GetCurrentAlbum());
            Open(url);
        }

        public static string GetDataPath()
        {
            return g_basepath + "\\data\\";
        }

        /// <summary>
        /// Settings keep the truncated integer (127.5 is saved as 127), while the player gets the
        /// exact float.
        /// </summary>
        internal static void SetVolume(float volume)
        {
            Properties.Settings.Default.Volume = (int)volume;
            Audio.Player.SetVolume(volume);
        }

        /// <summary>
        /// Handles a verb and a path. {"open", path} plays the file at once and shows it; {"add",
        /// path} queues it. forcequeue makes "open" queue the file too. Fewer than two arguments
        /// are ignored, and any other verb only brings the form to the front.
        /// </summary>
        internal static void ComputeArgs(string[] args, bool forcequeue)
        {
            if (args.Length > 1)
            {
                Song song = SongManager.GetSongFromPath(args[1], null);


                if (args[0].Equals("open"))
                {
                    if (forcequeue)
                    {
                        Add(song);
                    }
                    else
                    {
                        Play(song, false);
                        AfficheCurrentPlaying(true);
                    }
                }
                else if (args[0].Equals("add"))
                {
                    Add(song);
                }
                if (g_form != null)
                g_form.BringToFront();
            }
        }

        public static void AfficheCurrentPlaying()
        {
            AfficheCurrentPlaying(true);
        }
        public static void AfficheCurrentPlaying(bool reverse)
        {
            g_themeManager.AfficheCurrentPlaying(reverse);
        }
        public static void AffichePlaylist()
        {
            g_themeManager.AffichePlaylist();
        }
        public static void Left()
        {
            g_themeManager.Left();
        }
        public static void Right()
        {
            g_themeManager.Right();
        }

        /// <summary>
        /// The album the theme shows, or null when there is no theme manager, as during a refresh
        /// or theme reload.
        /// </summary>
        internal static Album GetCurrentAlbum()
        {
            if (g_themeManager != null)
                return g_themeManager.GetCurrentAlbum();
            else
                return null;
        }

        /// <summary>
        /// Wraps the album on screen in an AllSongsSong and plays it in that album's context.
        /// </summary>
        public static void PlayNow()
        {
            Song song = new AllSongsSong((GetCurrentAlbum()));
            song.ActionPlay(GetCurrentAlbum());
        }

        public static void TagEditor()
        {
            Editor edit = new Editor();
            edit.ShowDialog(g_form);
            edit.Dispose();
        }
        public static void FindCover()
        {

            Album album = GetCurrentAlbum();
            if (album == null)
            {
                Open("http://www.musicjukebox.example/Findcover/");
                return;
            }

            // Artist and name are escaped as query values, and null values become empty strings.
            Open("http://www.musicjukebox.example/Findcover/?artist=" + Uri.EscapeDataString(album.artist ?? "") + "&name=" + Uri.EscapeDataString(album.name ?? ""));
        }
        public static Album getCurrentSelectedAlbum()
        {
            if (g_themeManager != null)
            {
                return g_themeManager.GetCurrentAlbum();
            }

            return null;
        }
        public static void CloseDisc()
        {
            g_themeManager.OnDereverse();
        }
        public static void OpenInWindowsExplorer()
        {
            if (getCurrentSelectedAlbum() != null)
            {
                Album album = getCurrentSelectedAlbum();
                Open(album.path);
            }
        }

        /// <summary>
        /// Shows the text for the given number of seconds through g_ForceDisplay and
        /// g_ForceDisplayTime.
        /// </summary>
        internal static void ForceDisplay(string text, int seconds)
        {
            g_ForceDisplay = text;
            g_ForceDisplayTime = seconds;

        }

        /// <summary>
        /// Steps of 2.5 on the 0 to 255 scale, about 1% each; the setter clamps at the limits.
        /// </summary>
        public static void SetVolumeUp()
        {
            Cur_volume += 2.5f;
            computeVolumeToolTip();
        }

        public static void SetVolumeDown()
        {
            Cur_volume -= 2.5f;
            computeVolumeToolTip();
        }

        /// <summary>
        /// A toggle. The first call saves the volume in backupvolume and sets 0; the next call
        /// restores it and resets the sentinel to -1.
        /// </summary>
        public static void Mute()
        {

            if (backupvolume != -1.0f)
            {
                Cur_volume = backupvolume;
                backupvolume = -1.0f;
            }
            else
            {
                backupvolume = Cur_volume;
                Cur_volume = 0;
            }

        }

        public static void computeVolumeToolTip()
        {
            // Converts to a percent with truncation; for example, 127.5 * 100 / 255 = 50.
            int percent = (int)(cur_volume * 100.0f / 255.0f);
            g_ForceDisplay = "Volume : " + percent.ToString() + "%";
            g_ForceDisplayTime = 1;
        }

        /// <summary>
        /// Asks a yes/no question. Only Yes opens the page, with src passed as the ref value.
        /// </summary>
        internal static void GoToPro(string s,string src)
        {
            DialogResult res = MessageBox.Show(g_form, s, "Get PRO version ?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (res == System.Windows.Forms.DialogResult.Yes)
            {
                Open("http://www.musicjukebox.example/Pro/?ref=" + src);
            }
        }

        /// <summary>
        /// A minimized form is restored to normal before it is activated.
        /// </summary>
        internal static void ToForeground()
        {

            if (g_form != null)
            {
                if(g_form.WindowState == FormWindowState.Minimized)
                {
                    g_form.WindowState = FormWindowState.Normal;
                }
                g_form.Activate();
            }
        }

        /// <summary>
        /// Shows the update dialog only when the setting is on and the stored response reports a
        /// new version. It reads g_isAlive2, so an earlier check must have filled it.
        /// </summary>
        internal static void AutoCheckForUpdate()
        {
            if (Bririvel.Properties.Settings.Default.AutoCheckForNewerVersion)
            {

                if (g_isAlive2.newversion == true)
                {


                    g_sleepymodeoverride = true;
                    g_gui.WakeUp();
                    AskForReview reply = new AskForReview();
                    reply.ShowDialog(g_form);
                    reply.Dispose();
                    g_sleepymodeoverride = false;
                }
            }

        }

        /// <summary>
        /// Asks the web service about the running assembly's version, with a 3-second timeout. Any
        /// failure is replaced by a response with both flags false, so the user then sees the
        /// no-new-version dialog. Both results are shown in a modal dialog with the same override
        /// handling as AfficheOptions.
        /// </summary>
        internal static void CheckForUpdate()
        {
            // Call the web service's method.
            MusicWebService service = new MusicWebService();
       

            try
            {
                service.Timeout = 3000;
            
                g_isAlive2 = service.IsAlive2(Assembly.GetExecutingAssembly().GetName().Version.ToString(), -1);

            }
            catch
            {
                g_isAlive2 = new IsAlive2Reponse();
                g_isAlive2.newversion = false;
                g_isAlive2.showmusic = false;

            }
            if (g_isAlive2.newversion == true)
            {

                g_sleepymodeoverride = true;
                g_gui.WakeUp();
                AskForReview reply = new AskForReview();
                reply.ShowDialog(g_form);
                reply.Dispose();
                g_sleepymodeoverride = false;
            }
            else
            {
                g_sleepymodeoverride = true;
                g_gui.WakeUp();
                NoNewVersion reply = new NoNewVersion();
                reply.ShowDialog(g_form);
                reply.Dispose();
                g_sleepymodeoverride = false;

            }
        }

        /// <summary>
        /// Empties the main playlist and redraws the cover if that playlist is on screen.
        /// </summary>
        public static void ClearCurrentPlaylist()
        {
            Global.g_albumPlaylist.Clean();
            if (g_albumPlaylist == GetCurrentAlbum())
            {
                g_cover.changeAlbum(g_albumPlaylist);
            }
        }

        public static void CreateNewCustomPlaylist()
        {


        }

        public static void CreateNewCustomPlaylistFromPlaylist()
        {

        }

        /// <summary>
        /// Shows the review dialog with the same wake-up and override handling as the other
        /// dialogs.
        /// </summary>
        internal static void AskForReview()
        {
            g_sleepymodeoverride = true;
            g_gui.WakeUp();
            AskForReview reply = new AskForReview();
            reply.ShowDialog(g_form);
            reply.Dispose();
            g_sleepymodeoverride = false;
        }
    }
}
