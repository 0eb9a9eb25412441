using System;
using System.Text;
using Bririvel.Core.SongType;
using System.IO;

namespace Bririvel.Core
{
    /// <summary>
    /// Custom Playlist Aka playlist file unmodifiable 
    /// </summary>
    public class AlbumCustomPlaylist : AlbumPlaylist
    {
        /// <summary>
        /// Effective constructor
        /// </summary>
        /// <param name="fi"></param>
        public AlbumCustomPlaylist(FileInfo fi)
        {
            fullname = "Custom Playlist";
            artist = "Playlist";
            path_overide = Global.g_basepath + "\\content\\playlist.jpg";
            path = fi.FullName;
            songs.Clear();
            ParseMe();
        }

        private void ParseMe()
        {
            try
            {
                using (StreamReader sr = new StreamReader(path, Encoding.Default))
                {
                    string song_load;
                    while ((song_load = sr.ReadLine()) != null)
                    {
                        Song song = SongManager.GetSongFromPathAndPlaylist(path, song_load, null);
                        if (song!=null)
                        {
                            song.Add(this);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("The file could not be read:");
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Compute the name of the playlist
        /// </summary>
        internal override void computeFullName()
        {
            fullname = "Playlist";
        }

        /// <summary>
        /// You cannot get song for the playlist Song.
        /// We use addsong for that
        /// </summary>
        public override void getSongs()
        {

        }

        /// <summary>
        /// Adding the song song
        /// </summary>
        /// <param name="song"></param>
        internal void Add(Song song)
        {
            songs.Add(song);
        }

        /// <summary>
        /// Clean all songs currently in the playlist
        /// </summary>
        internal void Clean()
        {
            songs.Clear();
        }

    }
}
