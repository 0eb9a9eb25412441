/*
 * Keeps one carousel slot's cover picture in step with its album across two threads. ReloadTexture
 * starts LoadImage on a background thread, which picks a source and hands the bitmap over. That
 * source is a promo download, a local ad, an override path or the cached thumbnail. ReloadTexture2
 * later turns the bitmap into a Direct3D texture. The bitmap and imageReady pass between the
 * threads under lock(this), and a load whose album was replaced meanwhile is thrown away. Changing
 * the album, losing the device or calling DisposeTexture clears loadedAlbum, so the next
 * ReloadTexture reads again.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using Microsoft.DirectX.Direct3D;
using Bririvel.Core;
using Bririvel.Core.Advertisement;
using Bririvel.com.bririvel.music;

namespace Bririvel._3D
{
    /// <summary>
    /// One slot of the carousel: an album and its cover texture. The picture is read on a thread
    /// of its own (ReloadTexture) and made into a texture on the render thread (ReloadTexture2).
    /// </summary>
    public class CDTexture : Objet
    {
        public Album album;
        public Texture texture;
        /// <summary>
        /// Set when no thumbnail file exists; GetTexture then substitutes the shared unknown
        /// texture, and ReloadTexture turns to the web catalogue instead.
        /// </summary>
        public bool notexture = false;
        /// <summary>
        /// Set by the loader thread when bmp holds a new picture, and cleared by ReloadTexture2
        /// once it takes it.
        /// </summary>
        public bool imageReady = false;
        public Thread myThread;

        /// <summary>
        /// Bitmap waiting to become a texture; it is disposed once converted or when a newer one
        /// replaces it.
        /// </summary>
        private Bitmap bmp;
        // The album the loaded (or loading) picture belongs to.
        private Album loadedAlbum;

        public CDTexture(Album album)
        {
            this.album = album;
        }

        public Texture GetTexture()
        {
            if (notexture && Global.g_unknowntexture != null)
                return Global.g_unknowntexture.texture;
            // Can be null until the first load has been turned into a texture.
            return texture;
        }

        internal void setAlbum(Album album, int p)
        {
            // Only a real change drops the texture; DisposeTexture also clears loadedAlbum, so the
            // next ReloadTexture loads the new album.
            if (this.album != album)
            {
                this.album = album;
                notexture = false;
                DisposeTexture();
            }
        }

        /// <summary>
        /// Starts reading the slot's picture when it has not been read for this album. An album
        /// without art asks the catalogue, and once the search has found it, for a cover.
        /// </summary>
        internal void ReloadTexture()
        {
            if (album == null || (myThread != null && myThread.IsAlive))
                return;
            // This is also true after a read that threw, which leaves notexture false, so such an
            // album is not read again until loadedAlbum is cleared.
            if (loadedAlbum == album)
            {
                if (notexture)
                {
                    Global.g_webThread.getAlbumItemSearchResponse(album);
                    if (album.itemList != null && album.itemList.Count > 0)
                        Global.g_webThread.DownloadImageFromAlbum(album, this);
                }
                return;
            }
            loadedAlbum = album;
            myThread = new Thread(LoadImage);
            myThread.IsBackground = true;
            // The album is passed as the argument so that the thread can later tell whether the
            // slot moved on to another album.
            myThread.Start(album);
        }

        /// <summary>
        /// Makes the picture read by ReloadTexture into a texture; runs on the render thread.
        /// </summary>
        internal void ReloadTexture2()
        {
            // An unlocked check first lets frames without a new picture skip the lock.
            if (!imageReady)
                return;
            lock (this)
            {
                imageReady = false;
                if (bmp == null)
                    return;
                if (texture != null)
                    texture.Dispose();
                // The texture holds its own copy of the pixels, so bmp can be disposed right
                // after.
                texture = new Texture(Global.g_device, bmp, Usage.None, Pool.Managed);
                bmp.Dispose();
                bmp = null;
            }
        }

        private void LoadImage(object o)
        {
            Album a = (Album)o;
            Bitmap picture = null;
            bool missing = false;
            try
            {
                if (a is AlbumPromo)
                    picture = GetPromoImage((AlbumPromo)a);
                else if (a is AlbumAd)
                    picture = GetAdImage((AlbumAd)a);
                else if (a.path_overide != null)
                    picture = ReadImage(a.path_overide);
                else
                {
                    // A missing file sets the notexture flag, unlike a read that throws.
                    string thumb = Global.GetDataPath() + a.guid.ToString() + ".jpg";
                    if (File.Exists(thumb))
                    {
                        picture = ReadImage(thumb);
                    }
                    else
                        missing = true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            lock (this)
            {
                // The slot was given another album while this one loaded, so the picture is
                // discarded and never shows under the wrong album.
                if (a != album)
                {
                    if (picture != null)
                        picture.Dispose();
                    return;
                }
                notexture = missing;
                // An earlier bitmap that ReloadTexture2 has not yet taken is replaced and
                // disposed.
                if (bmp != null)
                    bmp.Dispose();
                bmp = picture;
                imageReady = picture != null;
            }
        }

        private static Bitmap ReadImage(string path)
        {
            // Backslash paths are mapped to the platform separator; the copy into a new Bitmap is
            // needed because Image.FromFile keeps the file locked until the image is disposed.
            using (Image img = Image.FromFile(path.Replace('\\', Path.DirectorySeparatorChar)))
            {
                return new Bitmap(img);
            }
        }

        private static Bitmap Download(string url)
        {
            using (WebClient wc = new WebClient())
            using (MemoryStream ms = new MemoryStream(wc.DownloadData(url)))
            using (Image img = Image.FromStream(ms))
            {
                // Image.FromStream needs its stream for the image's whole life, so the copy is
                // made before the stream closes.
                return new Bitmap(img);
            }
        }

        private static Bitmap GetPromoImage(AlbumPromo ap)
        {
            // Two slots may read the same promo at once; it is filled only once.
            lock (ap)
            {
                Bitmap backup = ap.GetBackup();
                // Each caller gets a clone because the slot disposes its bitmap after making a
                // texture.
                if (backup != null)
                    return (Bitmap)backup.Clone();
                // First use fetches the promo's record by id and downloads the image at its Url.
                PromoAlbum pa = new MusicWebService().GetPromoAlbum(ap.id);
                Bitmap picture = Download(pa.Url);
                ap.BackupPromoAlbum(pa, picture);
                return picture;
            }
        }

        private static Bitmap GetAdImage(AlbumAd aa)
        {
            Bitmap backup = aa.GetBackup();
            if (backup != null)
                return (Bitmap)backup.Clone();
            // First use picks a random local ad, whose index n names the image file under content.
            int n;
            com.bririvel.ad.Ad ad = AdManager.getRandomLocalAd(out n);
            Bitmap picture = ReadImage(Global.g_basepath + "\\content\\ad" + n + ".jpg");
            aa.BackupAd(ad, picture, true);
            return picture;
        }

        public void DisposeTexture()
        {
            // Locked like ReloadTexture2, which replaces texture under the same lock.
            lock (this)
            {
                if (texture != null)
                {
                    texture.Dispose();
                    texture = null;
                }
                // Clearing loadedAlbum makes the next ReloadTexture read the picture again.
                loadedAlbum = null;
            }
        }

        public void GetReadyToBeDestroyed()
        {
            // Blocks until a running load finishes, which may include a network download, before
            // the texture is released.
            if (myThread != null)
                myThread.Join();
            DisposeTexture();
        }

        public override void OnLostDevice()
        {
            // With loadedAlbum cleared, the next ReloadTexture and ReloadTexture2 can build the
            // texture again for the new device.
            DisposeTexture();
        }
    }
}
