/*
 * Acts as a pseudo-song named "Everything" that stands for the whole album given at construction.
 * When the current album is a playlist, ActionPlay plays only the first song of the album passed
 * in. Otherwise it replaces the playlist with that album's songs and plays the first one. Add
 * queues only those songs of the stored album that are not already in the global playlist.
 */
using System;
using System.IO;
using Bririvel._2D;
using Bririvel._3D;

namespace Bririvel.Core.SongType
{
    public class AllSongsSong : Song
    {
        private Album album;

        public AllSongsSong(Album album)
        {
            this.album = album;
            Name = "Everything";
        }

        public override void ActionPlay(Album album)
        {
            if (Global.GetCurrentAlbum() is AlbumPlaylist)
            {
                // Each check guards the songs[0] access against a null album, a null list, an
                // empty list or a null first entry.
                if (album != null && album.songs != null && album.songs.Count>0 && album.songs[0]!=null)
                    Global.Play(((Song)album.songs[0]), true);
                return;
            }
            Global.CleanPlaylist();
            int i = 0;
            // This uses the parameter album, not the field.
            foreach(Song s in album.songs)
            {
                if (i++ == 0) Global.AddAndPlay(s);
                else Global.Add(s);
            }
        }

        public override void Add(AlbumPlaylist album)
        {
            foreach (Song s in this.album.songs)
            {
                // IndexOf returns -1 only for songs not yet queued, so no song is added twice.
                if (Global.g_albumPlaylist.songs.IndexOf(s) == -1)
                    Global.Add(s);
            }
        }

        public override void Remove()
        {
            // This clears the entire playlist, not only this album's songs.
            Global.CleanPlaylist();
        }

        public override void GetInfo()
        {
            
        }

        public override void GetExtendedInfo()
        {
            
        }

        public override string getAlbumName()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override string getArtistName()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void Play()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void WriteToPlaylist(TextWriter tw)
        {
            
        }
    }
}
