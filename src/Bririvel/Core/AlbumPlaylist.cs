using System;
using System.Collections.Generic;
using System.IO;
using Bririvel.Core.SongType;
using Bririvel._3D;

/// <summary>
/// Playlist type. Which is a special Album.
/// The m3u file is singular since  it will be updated often, we handle
/// it automatically.
/// </summary>

namespace Bririvel.Core
{
    /// <summary>
    /// AlbumPlaylist is a special Album
    /// </summary>
    public class AlbumPlaylist : Album
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public AlbumPlaylist()
        {
            fullname = "Playlist";
            artist = "Playlist";
            path_overide = Global.g_basepath+"\\content\\playlist.jpg";
            PlaylistSong song = new PlaylistSong(new FileInfo(Global.g_basepath + "\\Playlist.m3u"));
            song.ParseMe(this, false);
        }

        /// <summary>
        /// Refresh the playlist file, the local Playlist.m3u file
        /// </summary>
        public void RefreshPlaylistFile()
        {
            TextWriter tw = new StreamWriter(Global.g_basepath + "\\Playlist.m3u");
            foreach (Song song in songs)
            {
                song.WriteToPlaylist(tw);
            }
            tw.Close();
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

        internal override void ChangeOrder(Song dragSong, Song dest_song)
        {
            int index = songs.IndexOf(dest_song);
            if (index != -1)
            {
                // Counted without the dragged song, so it lands under the destination (or stays,
                // dropped under itself).
                if (songs.IndexOf(dragSong) <= index)
                    index--;
                songs.Remove(dragSong);
                if (index + 1 <= songs.Count)
                {
                    songs.Insert(index + 1, dragSong);
                }
                else
                {
                    songs.Add(dragSong);
                }
            }
            else
            {
                /// special case where the destination song
                /// is the all song song because we pointed the top of 
                /// the list
                if (dest_song is AllSongsSong)
                {
                    songs.Remove(dragSong);
                    songs.Insert(0, dragSong);
                }
            }
            RefreshPlaylistFile();
        }

        public override int AddAlbumButtons(Cover cover)
        {
            _2D.Button[] buttons = new _2D.Button[3];
            int i = 0;
            buttons[i] = new _2D.GlowingButton("bt_play", 338, 135, 192, 192, "Play all");
            buttons[i++].Click += new _2D.Button.OnClick(Global.PlayNow);
            buttons[i] = new _2D.GlowingButton("bt_clean", 338, 135, 192, 192, "Clear playlist");
            buttons[i++].Click += new _2D.Button.OnClick(Global.ClearCurrentPlaylist);
            buttons[i] = new _2D.GlowingButton("bt_delete", 338, 135, 192, 192, "Close disc");
            buttons[i++].Click += new _2D.Button.OnClick(Global.CloseDisc);

            foreach (_2D.Button b in buttons)
            {
                cover.objets.Add(b);
                b.OnCreateDevice(Global.g_device);
                b.OnResetDevice();
            }
            return i;
        }
    }
}
