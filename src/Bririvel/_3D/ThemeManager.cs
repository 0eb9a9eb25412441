/*
 * Drives a carousel of 11 CD cases over the loaded album list. It owns 11 CDTexture objects, hands
 * them to a theme chosen from settings, and after each left or right step re-points every case to
 * the album at album_index plus an offset from the case's position. Jumps are deferred: JumpTo and
 * setCurrentPercent only set a target album, and OnFrameMove steps toward it once per frame,
 * flipping the case on arrival if asked. Mouse events are translated into the current case's
 * texture coordinates before they are handed on. Each step also refreshes the shared cover, the
 * now-playing flag and the position percent, and forces a full texture reload on the next render.
 */
using Bririvel._3D;
using Bririvel._3D.Theme;
using Bririvel.Core;
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.DirectX.Direct3D;

namespace Bririvel._3D
{
    public class ThemeManager : Bririvel.Core.Objet
    {
        /// <summary>
        /// Number of cases and textures. It also caps the steps in one Right or Left call, and
        /// doubled (22) it is the gap above which OnFrameMove takes big steps.
        /// </summary>
        private static int NBR = 11;
        /// <summary>
        /// Album that OnFrameMove steps toward; null when no move is pending.
        /// </summary>
        private Album moveToAlbum = null;
        private Album currentAlbum = null;
        private float moveToPercent = -1;
        private CDTexture currentCDTexture;
        public int album_index;
        public bool active;
        private float current_percent = 0;
        float deltaTime;
        /// <summary>
        /// When true, the current case is flipped once moveToAlbum is reached.
        /// </summary>
        bool flipWhenFound;

        CDTexture[] lesCDTextures;

        /// <summary>
        /// Texture indices in reload order: the middle index 5 comes first, then the order
        /// alternates outward to 0 and 10, and each index from 0 to 10 appears once.
        /// </summary>
        int[] assoc = { 5, 4, 6, 3, 7, 2, 8, 1, 9, 0, 10 };

        /// <summary>
        /// Elapsed time since the last full reload pass. Right and Left set it to 9999 to force a
        /// pass on the next render.
        /// </summary>
        float lastReload;
        int reloadCompteur;

        public Theme.Theme leTheme;
        private Spectrum spectrum;

        public ThemeManager()
        {
            // init tableau des textures 
            lesCDTextures = new CDTexture[NBR];
            for (int i = 0; i < NBR; i++)
            {
                // album_index is still 0 here, so texture i starts on the album getModuloAlbum
                // returns for i.
                lesCDTextures[i] = new CDTexture(Global.g_albumLoader.getModuloAlbum(album_index + i));
                objets.Add(lesCDTextures[i]);
            }
            album_index = 0;
            objets.Add(Global.g_cover);

            Global.g_cover.Actif = false;

            active = true;
            // The Theme setting names the theme class, CoverFlow when it names none.
            leTheme = (Theme.Theme)Activator.CreateInstance(Type.GetType("Bririvel._3D.Theme." + Properties.Settings.Default.Theme + "Theme") ?? typeof(CoverFlowTheme));
            leTheme.Init(lesCDTextures);
            objets.Add(leTheme);
            // This must be set here, because a null current album would make OnFrameMove's IndexOf
            // return -1 and cancel the first jump.
            this.currentAlbum = leTheme.GetCurrentCDCase().laCDTexture.album;
            currentCDTexture = leTheme.GetCurrentCDCase().laCDTexture;
            if (Properties.Settings.Default.DisplaySpectrum)
            {
                spectrum = new Spectrum();
                objets.Add(spectrum);
            }
        }

        /// <summary>
        /// Forwards the call to each of the 11 textures.
        /// </summary>
        public void GetReadyToBeDestroyed()
        {
            for (int i = 0; i < NBR; i++)
            {
                lesCDTextures[i].GetReadyToBeDestroyed();
            }

        }


        public override bool OnMouseDoubleclick(object sender, MouseEventArgs e)
        {
            int x, y;
            GetTextureCoord(sender, e, out x, out y);
            System.Windows.Forms.MouseEventArgs e2 = new System.Windows.Forms.MouseEventArgs(e.Button, e.Clicks, x, y, e.Delta);

            // si on a capture un clique  , on se prepare
            return base.OnMouseDoubleclick(sender, e2) || GetCurrentAlbum().OnMouseDoubleclick(sender, e2);
        }

        public Album GetCurrentAlbum()
        {
            return this.currentAlbum;
        }

        private void OnReverse()
        {
            // Flipping shows the cover overlay and asks the web thread about the current album;
            // OnDereverse undoes only the flip and the overlay.
            this.leTheme.OnReverse();
            Global.g_cover.Actif = true;
            Global.g_webThread.getAlbumItemSearchResponse(GetCurrentAlbum());

        }

        public void OnDereverse()
        {
            this.leTheme.OnDereverse();
            Global.g_cover.Actif = false;
        }


        public override bool OnMouseUp(object sender, EventArgs ea)
        {
            int x, y;
            System.Windows.Forms.MouseEventArgs e = (System.Windows.Forms.MouseEventArgs)ea;
            bool curOver = GetTextureCoord(sender, e, out x, out y);
            System.Windows.Forms.MouseEventArgs e2 = new System.Windows.Forms.MouseEventArgs(e.Button, e.Clicks, x, y, e.Delta);

            // While the case is not reversed and the pointer is over it, the album takes the
            // release and the base handler is skipped.
            if (!leTheme.GetCurrentCDCase().reverse)
            {
                if (curOver)
                {
                    return GetCurrentAlbum().OnMouseUp(sender, e2);
                }
            }
            return base.OnMouseUp(sender, e2);
        }

        public override bool OnMouseDown(object sender, EventArgs ea)
        {
            int x, y;
            System.Windows.Forms.MouseEventArgs e = (System.Windows.Forms.MouseEventArgs)ea;
            GetTextureCoord(sender, e, out x, out y);
            System.Windows.Forms.MouseEventArgs e2 = new System.Windows.Forms.MouseEventArgs(e.Button, e.Clicks, x, y, e.Delta);

            return base.OnMouseDown(sender, e2);
        }

        public override bool OnMouseMove(object sender, MouseEventArgs e)
        {
            int x, y;
            if (GetTextureCoord(sender, e, out x, out y))
            {
                MouseEventArgs e2 = new MouseEventArgs(e.Button, e.Clicks, x, y, e.Delta);
                bool res = base.OnMouseMove(sender, e2);
                // Over an unreversed case, moves are reported as handled whatever the base
                // returned; only a reversed case passes the base result through.
                if (leTheme.GetCurrentCDCase().reverse)
                {
                    return res;
                }
                else
                {
                    return true;
                }
            }
            // When the pointer is off the case, the base handler is never called.
            return false;
        }

        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            int x, y;
            if (GetTextureCoord(sender, e, out x, out y))
            {
                MouseEventArgs e2 = new MouseEventArgs(e.Button, e.Clicks, x, y, e.Delta);
                return base.OnMouseWheel(sender, e2);
            }
            return false;
        }

        /// <summary>
        /// A missing case or any exception gives (0, 0) and false. OnMouseDown and
        /// OnMouseDoubleclick ignore the result and forward (0, 0) anyway.
        /// </summary>
        private bool GetTextureCoord(object sender, System.EventArgs e2, out int x, out int y)
        {
            try
            {
                if (leTheme.GetCurrentCDCase() == null)
                {
                    x = 0;
                    y = 0;
                    return false;
                }
                return leTheme.GetCurrentCDCase().GetTextureCoord(sender, e2, out x, out y);
            }
            catch
            {
                x = 0;
                y = 0;
                return false;
            }
        }

        public override void OnFrameRender()
        {
            base.OnFrameRender();
            // The loop runs exactly NBR times and reloads each texture once in assoc order,
            // starting at reloadCompteur. Because the counter wraps at NBR, it ends where it began
            // (0 → 11 → 0).
            if (lastReload > 0.03f)
            {
                List<Album> albums = new List<Album>(NBR);
                foreach (CDTexture cdt in lesCDTextures)
                {
                    lesCDTextures[assoc[reloadCompteur]].ReloadTexture();
                    albums.Add(lesCDTextures[assoc[reloadCompteur]].album);
                    reloadCompteur++;
                    lastReload = 0;
                    if (reloadCompteur >= NBR)
                    {
                        reloadCompteur = 0;
                    }

                }
            }
            // ReloadTexture2 runs for every texture on every frame, in the same outward order.
            for (int i = 0; i < NBR; i++)
            {
                lesCDTextures[assoc[i]].ReloadTexture2();
            }
            // Sampler state persists on the device, so these filters apply to later draws that use
            // sampler 0.
            Global.g_device.SamplerState[0].MagFilter = TextureFilter.Anisotropic;
            Global.g_device.SamplerState[0].MinFilter = TextureFilter.Anisotropic;
        }

        private bool isAlbumVisible(int i)
        {
            Album album = (Album)Global.g_albumLoader.lesAlbums[i];
            return true;
        }



        public override void OnFrameMove(float elapsedTime)
        {

            lastReload += elapsedTime;

            this.deltaTime += elapsedTime;
            base.OnFrameMove(elapsedTime);

            if (moveToAlbum != null)
            {
                int currentIndex = Global.g_albumLoader.lesAlbums.IndexOf(GetCurrentAlbum());
                int destIndex = Global.g_albumLoader.lesAlbums.IndexOf(moveToAlbum);
                // If the target or the current album is no longer in the list, the move is
                // cancelled rather than stepping forever.
                if (currentIndex == -1 || destIndex == -1)
                {
                    moveToAlbum = null;
                    return;
                }
                // diff is a plain list-index difference, so travel follows list order and never
                // takes the shorter way across the wrap.
                int diff = destIndex - currentIndex;
                int absDiff = Math.Abs(diff);

                if (diff == 0)
                {

                    // The target is cleared before the flip so that the arrival handling runs only
                    // once.
                    moveToAlbum = null;
                    if (flipWhenFound)
                    {
                        // When the move arrives on the playlist album, the cover switches to it
                        // before the flip shows the cover.
                        if (Global.g_albumPlaylist == Global.GetCurrentAlbum())
                        {
                            Global.g_cover.changeAlbum(Global.g_albumPlaylist);
                        }
                        this.OnReverse();
                    }
                }
                else if (diff > 0)
                {
                    // For a gap over 22, Right(absDiff) moves album_index up to 11 places per
                    // frame; closer targets move one place per frame. For example, a gap of 30
                    // calls Right(30), which is clamped to 11 steps.
                    if (absDiff > NBR * 2)
                        Right(absDiff);
                    else
                        Right();
                }
                else
                {
                    if (absDiff > NBR * 2)
                        Left(absDiff);
                    else
                        Left();

                }


            }
        }

        /// <summary>
        /// current_percent = 100 * index / (Count - 1); for example, index 50 of 101 albums gives
        /// 50, and a single album gives 0. If the album is not found, index stays 0. With
        /// duplicates, the last match wins.
        /// </summary>
        private void computeCurrentPercent()
        {
            long index = 0;
            for (int i = 0; i < Global.g_albumLoader.lesAlbums.Count; i++)
            {
                if (Global.g_albumLoader.lesAlbums[i] == currentCDTexture.album)
                {
                    index = i;
                }
            }
            long total = Global.g_albumLoader.lesAlbums.Count - 1;
            current_percent = total > 0 ? 100f * index / total : 0;
        }
        public float getCurrentPercent()
        {
            return current_percent;
        }
        public void Right()
        {
            Right(1);
        }

        /// <summary>
        /// Advances album_index mega times (capped at NBR), wrapping to 0 at the end of the list,
        /// and on every pass rewrites each case's album. The theme itself is told to move only
        /// once.
        /// </summary>
        public void Right(int mega)
        {
            if (mega > NBR)
            {
                mega = NBR;
            }
            for (int j = 0; j < mega; j++)
            {
                album_index++;
                if (album_index >= Global.g_albumLoader.lesAlbums.Count)
                {
                    album_index = 0;
                }
                for (int i = 0; i < NBR; i++)
                {
                    CDCase cdc = leTheme.getCDCases(i);
                    // The case at position p gets the album at album_index + p - 1, and position 0
                    // takes album_index + 10 instead; with album_index 5, position 0 shows album
                    // 15, wrapped by getModuloAlbum.
                    int id = cdc.id_position - 1;
                    if (id == -1)
                    {
                        id = NBR - 1;
                    }
                    Album album = Global.g_albumLoader.getModuloAlbum(album_index + id);
                    cdc.laCDTexture.setAlbum(album, 0);
                }
            }
            // After the move, the current texture and album come from the theme's new current
            // case, and the shared cover is synced to them and hidden.
            leTheme.Right();
            currentCDTexture = this.leTheme.GetCurrentCDCase().laCDTexture;
            this.currentAlbum = leTheme.GetCurrentCDCase().laCDTexture.album;
            Global.g_cover.SetTexture(currentCDTexture);
            Global.g_cover.changeAlbum(currentCDTexture.album);
            Global.g_cover.Actif = false;
            // The flag becomes true only when the new current album contains the song being
            // played.
            Global.g_now_playing = false;

            if (this.currentCDTexture.album != null)
            {
                if (this.currentCDTexture.album.songs.Contains(Global.g_currentPlayingSong))
                {
                    Global.g_now_playing = true;
                }
            }

            this.computeCurrentPercent();
            // The next OnFrameRender then reloads all textures, starting from assoc[0].
            reloadCompteur = 0;
            lastReload = 9999;

        }

        /// <summary>
        /// Prints each case's album and position to the console; a playlist album prints a fixed
        /// label instead of a name.
        /// </summary>
        internal void PrintCases()
        {
            Console.WriteLine("*-*******");
            for (int i = 0; i < NBR; i++)
            {
                CDCase cdc = leTheme.getCDCases(i);
                if (cdc.laCDTexture.album is AlbumPlaylist)
                {
                    Console.WriteLine(i + " : plyalist (pos=" + cdc.id_position + ")");
                }
                else
                {
                    Console.WriteLine(i + " : " + cdc.laCDTexture.album.name + "(pos=" + cdc.id_position + ")");
                }
            }
            Console.WriteLine("*-*******");
            Console.WriteLine("curret : " + GetCurrentAlbum().name);
            Console.WriteLine("*-**************************");
        }

        public void Left()
        {
            Left(1);
        }

        /// <summary>
        /// Mirror of Right: album_index steps back, wrapping to the last album below 0, and
        /// position p gets album_index + (p + 1) mod 11, so position 10 takes album_index + 0.
        /// </summary>
        public void Left(int mega)
        {
            if (mega > NBR)
            {
                mega = NBR;
            }
            for (int j = 0; j < mega; j++)
            {
                album_index--;
                if (album_index < 0)
                {
                    album_index = Global.g_albumLoader.lesAlbums.Count - 1;
                }
                for (int i = 0; i < NBR; i++)
                {
                    CDCase cdc = leTheme.getCDCases(i);
                    int id = (cdc.id_position + 1) % NBR;
                    Album album = Global.g_albumLoader.getModuloAlbum(album_index + id);
                    cdc.laCDTexture.setAlbum(album, 0);
                }
            }
            this.leTheme.Left();


            currentCDTexture = this.leTheme.GetCurrentCDCase().laCDTexture;
            this.currentAlbum = leTheme.GetCurrentCDCase().laCDTexture.album;

            Global.g_cover.SetTexture(currentCDTexture);
            Global.g_cover.changeAlbum(currentCDTexture.album);
            Global.g_cover.Actif = false;
            Global.g_now_playing = false;

            if (this.currentCDTexture.album != null)
            {
                if (this.currentCDTexture.album.songs.Contains(Global.g_currentPlayingSong))
                {
                    Global.g_now_playing = true;
                }
            }
            this.computeCurrentPercent();
            reloadCompteur = 0;
            lastReload = 9999;
        }

        public override void OnCreateDevice(Device dev)
        {
            base.OnCreateDevice(dev);
        }

        public override void OnLostDevice()
        {
            base.OnLostDevice();
        }

        public override void OnDestroyDevice()
        {
            base.OnDestroyDevice();
        }
        public override void OnResetDevice()
        {
            base.OnResetDevice();
        }

        public void AfficheEqualiser()
        {

        }
        /// <summary>
        /// Does nothing when the playlist is already current. Otherwise it asks the loader to build
        /// the playlist for the current album, re-points every case, disposes textures whose album
        /// changed, and queues a flipped jump to the playlist album.
        /// </summary>
        public void AffichePlaylist()
        {
            if (this.GetCurrentAlbum() is AlbumPlaylist)
            {
                return;
            }
            Global.g_albumLoader.AffichePlaylist(GetCurrentAlbum());
            // on sauvegarde les textures actuellement utilisée
            // avant 
            Album[] albums = new Album[NBR];
            for (int i = 0; i < NBR; i++)
            {
                albums[i] = lesCDTextures[i].album;
            }
            for (int i = 0; i < NBR; i++)
            {
                CDCase cdc = leTheme.getCDCases(i);
                int index = cdc.id_position % NBR;
                Album album = Global.g_albumLoader.getModuloAlbum(album_index + index);
                cdc.laCDTexture.setAlbum(album, 0);
                if (cdc.laCDTexture.album != albums[i])
                {
                    // Only a texture whose album at this index changed is disposed, so unchanged
                    // textures keep their loaded image.
                    cdc.laCDTexture.DisposeTexture();
                }
            }
            this.JumpTo(Global.g_albumPlaylist, true);
        }

        internal void setCurrentPercent(float percent, bool fwf)
        {
            this.deltaTime = 9999;
            flipWhenFound = fwf;
            // Truncated and clamped to the range 0 to Count-1. For 101 albums, 50% gives 50.5 →
            // 50, and 100% gives 101, which is clamped to 100.
            int albumIndex = (int)((percent * Global.g_albumLoader.lesAlbums.Count) / 100);
            if (albumIndex < 0)
            {
                albumIndex = 0;
            }
            if (albumIndex >= Global.g_albumLoader.lesAlbums.Count)
            {
                albumIndex = Global.g_albumLoader.lesAlbums.Count - 1;
            }
            moveToAlbum = (Album)Global.g_albumLoader.lesAlbums[albumIndex];
        }



        /// <summary>
        /// va deplacer le theme jusqu'a l'album spécifié
        /// </summary>
        /// <param name="album"></param>
        /// <param name="reverse"></param>
        internal void JumpTo(Album album, bool reverse)
        {
            // Only the target is recorded here; OnFrameMove makes the journey over later frames
            // and flips on arrival when reverse is true.
            moveToAlbum = album;
            flipWhenFound = reverse;
        }

        public void AfficheCurrentPlaying(bool reverse)
        {
            // No jump happens unless a song is playing and its album is known.
            if (Global.g_currentPlayingSong != null && Global.getCurrentPlayingAlbum() != null)
            {
                JumpTo(Global.getCurrentPlayingAlbum(), reverse);
            }

        }

        internal void Reverse()
        {
            // Toggles the flip according to the current case's reverse flag.
            if (this.leTheme.GetCurrentCDCase().reverse)
            {
                this.OnDereverse();
            }
            else
            {
                OnReverse();
            }
        }

        internal void DisposeAll()
        {
            for (int i = 0; i < NBR; i++)
            {
                lesCDTextures[i].DisposeTexture();
            }
        }

        internal void DisposeCDCaseFromAlbum(Album album)
        {
            // Every texture showing the album is disposed, not just the first one found.
            foreach (CDTexture item in lesCDTextures)
            {
                if (item.album == album)
                {
                    item.DisposeTexture();
                }
            }
        }

        internal CDTexture GetCurrentCDTexture()
        {
            return currentCDTexture;
        }

        internal CDTexture GetCDTexture(int i)
        {
            return lesCDTextures[i];
        }

        internal void RenderSpectrum()
        {
            // spectrum is null when DisplaySpectrum was off at construction, which makes this a
            // no-op.
            if (spectrum != null)
            {
                spectrum.OnFrameRender2();
            }
        }
    }
}
