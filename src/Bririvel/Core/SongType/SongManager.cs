using System;

namespace Bririvel.Core.SongType
{
    class SongManager
    {

        public static Song GetSongFromPathAndPlaylist(String m3uPath, String line, String extinf)
        {
            Song s = null;

            // Blank lines and comment lines yield null, so callers must skip null results.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return null;
            }
            if (line.StartsWith("alco://"))
            {
                s = new RemotePlaylistSong(line);
            }
            else if (line.StartsWith("http://"))
            {
                s = new HttpSong(line);
            }
            else
            {
                String path;
                // A drive letter ("C:") or a leading slash marks the path as absolute.
                if (line[1] == ':' || line[0] == '/')
                {
                    path = line;
                }
                else
                {
                    if (m3uPath != null)
                    {
                        // Cuts at the last separator of either kind. For example,
                        // "C:\music\list.m3u" with "a.mp3" gives "C:\music\a.mp3".
                        path = m3uPath.Substring(0, Math.Max(m3uPath.LastIndexOf('\\'), m3uPath.LastIndexOf('/'))) + "\\" + line;
                    }
                    else
                    {
                        path = line;
                    }
                }

                // If the FileInfo or song construction throws, s stays null. If GetInfo throws,
                // the song is still returned, but without its tags.
                try
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(path);
                    s = GetSongFromFileInfo(fi);
                    // A song named by a path (an argument, a drop, a playlist line) reads its tags
                    // here; the library scan reads them in Album.getSongs.
                    s.GetInfo();
                }
                catch
                {
                    // probablement un lien vers un site web
                }
            }

            if (extinf != null && s != null)
            {
                try
                {
                    extinf = extinf.Substring(9);
                    // With "#EXTINF:123,Title" this yields "23" here and "Title" below. The name
                    // is everything after the first comma, so titles that contain commas stay
                    // whole. With no comma, Substring throws and the name is left unchanged.
                    String secs = extinf.Substring(0, extinf.IndexOf(','));
                    String nom = extinf.Substring(extinf.IndexOf(',') + 1);
                    s.Name = nom;
                }
                catch
                {
                }
            }
            return s;
        }

        /// <summary>
        /// Treats the path as a lone line with no playlist folder and no #EXTINF.
        /// </summary>
        internal static Song GetSongFromPath(string path, Album album)
        {
            return GetSongFromPathAndPlaylist(null, path, null);
        }

        internal static Song GetSongFromFileInfo(System.IO.FileInfo fi)
        {
            // The comparison is case-sensitive, so ".M3U" or ".URL" falls through to FileSong.
            if (fi.Extension == ".m3u")
            {
                return new PlaylistSong(fi);
            }
            else if (fi.Extension == ".url")
            {
                return new RemoteSong(fi);
            }
            return new FileSong(fi);
        }
    }
}
