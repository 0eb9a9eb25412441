/*
 * Turns a PromoAlbum into a browsable album. BackupPromoAlbum copies the promo's artist, name, URL
 * and a clone of its bitmap, and wraps each of its songs as a RemoteSong. It then refreshes the
 * cover if this album is the current one. AddAlbumButtons builds the cover's buttons and stores
 * the info button, which starts disabled. CheckInfoButton reads that stored button, so it must run
 * after AddAlbumButtons, and enables it only when a URL exists. VisitArtistsWebsite follows the
 * same URL.
 */
using System;
using System.Diagnostics;
using Bririvel.com.bririvel.music;
using System.Drawing;
using Microsoft.DirectX.Direct3D;
using Bririvel._3D;
using Bririvel.Core.SongType;
using Bririvel._2D;

namespace Bririvel.Core
{
    class AlbumPromo: Album
    {
        public int id;
        private Bitmap bmp;
        private string Url;

        public AlbumPromo(int i)
        {
            id = i;
        }

        internal Bitmap GetBackup()
        {
            return bmp;
        }

        internal void BackupPromoAlbum(PromoAlbum pa, Bitmap bmp)
        {
            // The clone is a separate Bitmap object, so disposing the caller's bitmap does not
            // affect what GetBackup returns.
            this.bmp = (Bitmap)bmp.Clone();
            // lastUpdate is static, so it holds the time of the latest backup across all
            // instances.
            lastUpdate = DateTime.Now;

            artist = pa.Artist;
            name = pa.Name;
            Url = pa.Url;
            path_overide = pa.Url;

            int i = 0;
            // Songs are appended to the existing list, and i gives each one its position in
            // pa.songs, starting at 0.
            foreach (MWSSong ss in pa.songs)
            {
                RemoteSong rs = new RemoteSong(ss, pa, i++);
                songs.Add(rs);

            }

            computeFullName();
            // This is a reference comparison, so the cover reloads only when this exact instance
            // is current.
            if (this == Global.GetCurrentAlbum())
            {
                Global.g_cover.changeAlbum(this);
            }


        }



        private static DateTime lastUpdate = DateTime.MinValue;
        public void VisitArtistsWebsite()
        {
            if (Url != null)
            {
                string address;
                if (Url.StartsWith("http"))
                    address = Url;
                else
        			address = @"http://" + Url;

                Uri uri;
                // Only absolute http or https URIs are opened; anything else is ignored without an
                // error.
                if (Uri.TryCreate(address, UriKind.Absolute, out uri)
                    && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                    Global.Open(uri.AbsoluteUri);
            }
        }

        public override int AddAlbumButtons(Cover cover)
        {
            Button[] buttons = new Button[3];

            int i = 0;
            // Play and Close share the position 338,135.
            buttons[i] = new GlowingButton("bt_play", 338, 135, 192, 192, "Play all");
            buttons[i++].Click +=new Button.OnClick(Global.PlayNow);

            buttons[i] = new GlowingButton("bt_mode3", 1, 135, 192, 192, "More info on this album");
            buttons[i].Enabled = false;
            infoButton = buttons[i];
            buttons[i++].Click += new Button.OnClick(VisitArtistsWebsite);

            buttons[i] = new GlowingButton("bt_delete", 338, 135, 192, 192, "Close disc");
            buttons[i++].Click += new Button.OnClick(Global.CloseDisc);


            foreach (Button b in buttons)
            {
                cover.objets.Add(b);
                b.OnCreateDevice(Global.g_device);
                b.OnResetDevice();
            }



            // This returns 3, the number of buttons added.
            return i;
        }

        internal override void CheckInfoButton()
        {
            // Without a URL, the info button stays disabled.
            if(Url == null) return;
            infoButton.Enabled = true;
        }
    }
}
