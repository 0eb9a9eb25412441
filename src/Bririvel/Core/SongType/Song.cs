using System;
using System.IO;

namespace Bririvel.Core.SongType
{
    /// <summary>
    /// Anything that can stand in a track row: a file, a whole album, a playlist or a remote track.
    /// </summary>
    public abstract class Song
    {
        protected string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public abstract void ActionPlay(Album album);
        public abstract void Play();
        public abstract void Add(AlbumPlaylist album);
        public abstract void Remove();
        public abstract void GetInfo();
        public abstract void GetExtendedInfo();
        public abstract string getAlbumName();
        public abstract string getArtistName();
        public abstract void WriteToPlaylist(TextWriter tw);
    }
}
