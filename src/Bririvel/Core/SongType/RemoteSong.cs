/*
 * Represents a song identified by a GUID and a track number whose playable URL comes from a music
 * web service. It is built either from a promo album entry or from a file named
 * "<guid>.<track>.url". Play resolves the URL on first use through one service client shared by
 * all instances. WriteToPlaylist writes that same file name, so a saved playlist line is turned
 * back into a RemoteSong by SongManager.GetSongFromFileInfo.
 */
using System;
using System.IO;
using Bririvel.Core.Audio;
using Bririvel.com.bririvel.music;
using Bririvel.Core;

namespace Bririvel.Core.SongType
{
    class RemoteSong : FileSong
    {
        Guid Id;
        int trackNumber;
        /// <summary>
        /// Shared by every RemoteSong and created by the first getUrl call that finds it null.
        /// </summary>
        public static MusicWebService mws;

        public RemoteSong(MWSSong mwssong, PromoAlbum pa, int trackNumber)
        {
            name = mwssong.name;
            this.trackNumber = trackNumber;
            Id = pa.Id;
        }

        public RemoteSong(FileInfo fi)
        {
            try
            {
                // For a name such as "<guid>.3.url", s[0] is the GUID text and s[1] is "3". A
                // parse failure is swallowed and leaves the fields at their defaults.
                String[] s = fi.Name.Split('.');
                Id = new Guid(s[0]);
                trackNumber = Int32.Parse(s[1]);
            }
            catch
            {

            }
        }

        private void getUrl()
        {
            try
            {
                if (mws == null)
                {
                    mws = new MusicWebService();
                }
                // Once Path is set, later Play calls skip the lookup. If the call throws, Path
                // stays null and the next Play tries again.
                Path = mws.GetSongUrl(Id, trackNumber);
            }
            catch
            {
                Global.ForceDisplay("Can't reach the music service", 2);
            }
        }

        public override void Play()
        {
            Global.g_now_playing = true;
            if (Path == null)
            {
                getUrl();
            }
            // Reached even when the lookup failed, so the player receives the song with a null
            // Path.
            Player.PlayRemoteSong(this);
        }

        public override void GetInfo()
        {
        }
        public override void GetExtendedInfo()
        {
        }
        public override String getAlbumName()
        {
            return "";
        }
        public override String getArtistName()
        {

            return "";
        }

        public override void WriteToPlaylist(TextWriter tw)
        {
            // The duration is always written as 0.
            tw.WriteLine("#EXTINF:" + 0 + "," + Name);
            tw.WriteLine(Id.ToString() + "." + trackNumber + ".url");
        }
    }
}
