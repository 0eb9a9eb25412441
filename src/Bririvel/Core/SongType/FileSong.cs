using System;
using System.IO;
using Bririvel.Core.Audio;

namespace Bririvel.Core.SongType
{
    /// <summary>
    /// A song file; its title, album and artist come from the file's tags.
    /// </summary>
    public class FileSong : Song
    {
        public string Path;
        protected string albumName;
        protected string artistName;

        public FileSong()
        {
        }

        public FileSong(FileInfo fi)
        {
            Path = fi.FullName;
        }

        public override void ActionPlay(Album album)
        {
            Global.Play(this, true);
        }

        public override void Play()
        {
            Player.PlayFileSong(this);
        }

        public override void Add(AlbumPlaylist album)
        {
            album.Add(this);
        }

        public override void Remove()
        {
            Global.g_albumPlaylist.songs.Remove(this);
        }

        public override void GetInfo()
        {
            // A file whose tags can't be read keeps its file name as title.
            try
            {
                using (TagLib.File file = TagLib.File.Create(Path))
                {
                    name = file.Tag.Title;
                    albumName = file.Tag.Album;
                    artistName = file.Tag.FirstPerformer;
                }
            }
            catch
            {
            }
            if (string.IsNullOrEmpty(name))
            {
                name = System.IO.Path.GetFileNameWithoutExtension(Path.Substring(Path.LastIndexOf('\\') + 1));
            }
        }

        public override void GetExtendedInfo()
        {
        }

        public override string getAlbumName()
        {
            return albumName;
        }

        public override string getArtistName()
        {
            return artistName;
        }

        public override void WriteToPlaylist(TextWriter tw)
        {
            tw.WriteLine("#EXTINF:0," + Name);
            tw.WriteLine(Path);
        }
    }
}
