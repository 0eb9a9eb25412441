/*
 * Treats a playlist file as a song that expands into the songs it lists. The file is read line by
 * line, and each entry is turned into a song by SongManager and added to an album playlist.
 * ActionPlay first empties the global playlist, refills it, and starts playback at the first song
 * found. Add only appends, without playing.
 */
using System;
using System.IO;
using System.Text;

namespace Bririvel.Core.SongType
{
    public class PlaylistSong : Song
    {
        public FileInfo fi;
        /// <summary>
        /// ParseMe opens this path, so it must be set before ParseMe runs; the FileInfo constructor
        /// sets it, the parameterless one does not.
        /// </summary>
        public String Path;
        public PlaylistSong()
        {
            fi = null;
        }
        public PlaylistSong(FileInfo fi)
        {
            this.fi = fi;
            this.Path = fi.FullName;
        }
        public override string getAlbumName()
        {
            return null;
        }

        public override void ActionPlay(Album album)
        {
            // The album argument is ignored: the songs always go into the global playlist after it
            // is cleared.
            Global.CleanPlaylist();
            ParseMe(Global.g_albumPlaylist, true);
        }
        public override void Play()
            {
        }

        public override void Add(AlbumPlaylist album)
        {
            ParseMe(album, false);
        }
        public virtual void ParseMe(AlbumPlaylist album, Boolean andplay)
        {
            Boolean bFirst = true;
            try
            {
                // Encoding.Default is the system's default code page, so playlists saved in
                // another encoding may read wrongly.
                using (StreamReader sr = new StreamReader(Path, Encoding.Default))
                {
                    String line;
                    // Read lines from the file until the end of
                    // the file is reached.
                    String extInf = null;
                    while ((line = sr.ReadLine()) != null)
                    {
                        String absolutePath = Path.Substring(0, Math.Max(Path.LastIndexOf('\\'), Path.LastIndexOf('/'))) + "\\" + line;						

                        // An #EXTINF tag line is held back and handed over with the next line. For
                        // example, "#EXTINF:123,A - B" followed by "b.mp3" makes one call with
                        // "b.mp3" and that tag.
                        if (line.StartsWith("#EXTINF:"))
                        {
                            extInf = line;
                        }
                        else
                        {
                            // Every line that is not an #EXTINF tag is passed on as an entry; a
                            // null result means no song was made and the line is skipped.
                            Song song = SongManager.GetSongFromPathAndPlaylist(Path, line, extInf);

                            // Resetting here ties each tag to exactly one following entry.
                            extInf = null;
                            if (song != null)
                            {
                                // Only the first song found is played, and only when andplay is
                                // true; bFirst is cleared only in that case.
                                if (bFirst)
                                {
                                    if (andplay)
                                    {
                                        bFirst = false;
                                        Global.Play(song, true);
                                    }

                                }
                                // The played song is also added, so the playlist holds every
                                // listed song, starting with the one playing.
                                song.Add(album);
                            }
                        }

                    }
                }
            }
            catch (Exception e)
            {
                // Let the user know what went wrong.
                Console.WriteLine("The file could not be read:");
                Console.WriteLine(e.Message);
            }
        }

        public override string getArtistName()
        {
            return null;
        }

        public override void GetInfo()
        {
        }
        public override void GetExtendedInfo()
        {
        }
        public override void Remove()
        {
        }

        public override void WriteToPlaylist(TextWriter tw)
        {
        }
    }
}
