/*
 * An album entry that stands for an ad. BackupAd stores the ad, a copy of its picture and its two
 * names, and a click or double click opens the ad's address. A stored picture is handed back only
 * within 20 seconds of the last BackupAd call made with right set, and all instances share that
 * timestamp.
 */
using System;
using Bririvel._3D;
using System.Windows.Forms;
using System.Diagnostics;

namespace Bririvel.Core
{
    class AlbumAd : Album
    {
        /// <summary>
        /// Shared by every AlbumAd. MinValue makes GetBackup return null until some BackupAd call
        /// passes right as true.
        /// </summary>
        private static DateTime lastUpdate = DateTime.MinValue;

        private com.bririvel.ad.Ad ad = null;
        private System.Drawing.Bitmap bmp = null;
        public AlbumAd()
        {

        }
        /// <summary>
        /// Reads ad, so BackupAd must have run first.
        /// </summary>
        internal override void computeFullName()
        {
            fullname = ad.Name;
        }
        public override bool OnMouseDoubleclick(object sender, MouseEventArgs e)
        {
            if (ad != null)
                Global.Open(ad.Url);
            return true;
        }
        public override bool OnMouseUp(object sender, MouseEventArgs e)
        {
            if (ad != null)
                Global.Open(ad.Url);
            return true;
        }
        internal void BackupAd(com.bririvel.ad.Ad ad, System.Drawing.Bitmap picture, bool right)
        {
            // Clone gives this entry its own bitmap, separate from the caller's picture object.
            bmp = (System.Drawing.Bitmap) picture.Clone();
            if (right)
            { 
                lastUpdate = DateTime.Now;
            }
            this.ad = ad;
            name = ad.Name;
            fullname2 = ad.Name2;
            computeFullName();
        }
        internal System.Drawing.Bitmap GetBackup()
        {

            // For example, a stamp set 25 seconds ago gives 25 > 20, so the result is null even
            // though bmp is still held.
            if ((DateTime.Now - lastUpdate).TotalSeconds > 20)
            {
                return null;
            }
            return bmp;
        }
        public override int AddAlbumButtons(Cover cover)
        {
            // don't add while in ads
            return 0;
        }
    }
}
