/*
 * A playlist entry whose path carries an album GUID. ParseMe fetches that album from the music web
 * service, wraps each returned song as a RemoteSong in order, and adds each one to the given
 * album. When andplay is set, the first song is also started.
 */
using System;

namespace Bririvel.Core.SongType
{
    public class RemotePlaylistSong :PlaylistSong
    {
        public RemotePlaylistSong(string url)
            : base()
        {
            this.Path = url;
        }
        public override void ParseMe(AlbumPlaylist album, bool andplay)
        {
            try
            {
                com.bririvel.music.MusicWebService ws = null;
                // Drops the first seven characters, and the next line drops the last one, leaving
                // the GUID text. For example, a 7-character prefix, a 36-character GUID and a
                // closing "/" leave exactly the GUID. A shorter path or a malformed GUID throws,
                // and the catch below handles it.
                string guid = this.Path.Substring(7);
                //remove last slash
                guid = guid.Substring(0, guid.Length - 1);

                ws = new com.bririvel.music.MusicWebService();

                com.bririvel.music.PromoAlbum promoAlbum = ws.GetAlbumFromGuid(new Guid(guid));

                int i = 0;
                bool first = true;
                foreach (com.bririvel.music.MWSSong song in promoAlbum.songs)
                {
                    // The index counts up 0, 1, 2 in the order the service returns the songs.
                    RemoteSong remoteSong = new RemoteSong(song, promoAlbum, i++);
                    if (remoteSong != null)
                    {
                        if (first)
                        {
                            // first is cleared only when andplay is true, so at most one song, the
                            // first, is played.
                            if (andplay)
                            {
                                first = false;
                                Bririvel.Core.Global.Play(remoteSong, true);
                            }
                        }
                        album.Add(remoteSong);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("The file could not be read:");
                Console.WriteLine(ex.Message);
            }
        }
    }
}
