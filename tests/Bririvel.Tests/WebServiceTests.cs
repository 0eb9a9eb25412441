using System;
using System.IO;
using System.Linq;
using Xunit;
using Bririvel.AWS;
using Bririvel.Core;
using Bririvel.Core.SongType;
using Bririvel.Properties;
using static Bririvel.Tests.ProgramFixture;
using static Bririvel.Tests.DialogTests;

namespace Bririvel.Tests
{
    [Collection("Program")]
    public class WebServiceTests
    {
        /// <summary>
        /// Base of every expected address below; it must match the test server's address and port.
        /// </summary>
        const string Server = "http://127.0.0.1:8731/";

        static string[] Names(Album album)
        {
            // The songs list is read on the UI thread, like all program state here.
            return Ui(() => album.songs.Cast<Song>().Select(s => s.Name).ToArray());
        }

        // Flips the album's case, as a double click on it does, and waits for the cover's buttons.
        static Bririvel._2D.Button Flip(Album album)
        {
            WaitLibrary();
            Ui(() => Global.g_themeManager.JumpTo(album, true));
            // Three conditions are awaited: the album is current, the cover is active and the
            // album's non-public infoButton field is set; callers then wait for the button to be
            // enabled.
            Wait(() => Global.GetCurrentAlbum() == album && Global.g_cover.Actif && Field(album, "infoButton") != null, 30);
            return Ui(() => (Bririvel._2D.Button)Field(album, "infoButton"));
        }

        [Fact]
        public void PromoSlotsAreFilledWithCoverTracksAndMoreInfo()
        {
            WaitLibrary();
            AlbumPromo[] promos = Ui(() => Global.g_albumLoader.lesAlbums.OfType<AlbumPromo>().ToArray());
            // The library is expected to hold exactly seven promo slots.
            Assert.Equal(7, promos.Length);
            // A promo slot is filled when the carousel shows it.
            Ui(() => Global.g_themeManager.JumpTo(promos[1], false));
            Wait(() => Global.GetCurrentAlbum() == promos[1], 30);
            // Both promos[0] and the slot jumped to must have a backup, and promos[1] its two
            // tracks, before names are compared.
            Wait(() => promos[0].GetBackup() != null && promos[1].GetBackup() != null && promos[1].songs.Count == 2, 30);
            Assert.Equal("Promo Artist One - Morning Tones", Ui(() => promos[0].fullname));
            Assert.Equal(new[] { "Dusk (E 330 Hz)", "Night (G 392 Hz)" }, Names(promos[1]));

            Bririvel._2D.Button info = Flip(promos[0]);
            // Url is read only after the button is enabled.
            Wait(() => info.Enabled, 10);
            // The address "More info on this album" opens.
            Assert.Equal(Server + "covers/promo-artist-one.jpg", Ui(() => (string)Field(promos[0], "Url")));
            // Closing the disc leaves no flipped case for the next test.
            Ui(() => Global.CloseDisc());
        }

        [Fact]
        public void PromoTrackPlaysThroughGetSongUrl()
        {
            WaitLibrary();
            AlbumPromo promo = Ui(() => Global.g_albumLoader.lesAlbums.OfType<AlbumPromo>().First());
            Ui(() => Global.g_themeManager.JumpTo(promo, false));
            Wait(() => promo.songs.Count == 2, 30);
            // songs[1] is the second track, so its Path is expected to end in morning-tones-2.mp3.
            RemoteSong song = Ui(() => (RemoteSong)promo.songs[1]);
            try
            {
                // As a double click on the flipped case's track does.
                Ui(() => song.ActionPlay(promo));
                // More than 0.2 s of playback shows that audio actually came from the URL.
                Wait(() => Bririvel.Core.Audio.Player.getCurrentTime() > 0.2f, 20);
                Assert.Equal(Server + "tracks/morning-tones-2.mp3", song.Path);
            }
            finally
            {
                // Stopping in finally keeps a failed assert from leaving playback running.
                Ui(() => Global.Stop());
            }
        }

        [Fact]
        public void AlcoPlaylistLineLoadsThatAlbumsSongs()
        {
            string m3u = Path.Combine(Bin, "alco.m3u");
            File.WriteAllText(m3u, "#EXTM3U\nalco://83c9e50d-c37e-40a6-9f66-6e6bf631686a/\n");
            // The earlier count lets the check and the cleanup skip songs that were already
            // queued.
            int before = Ui(() => Global.g_albumPlaylist.songs.Count);
            Ui(() => Global.Add(SongManager.GetSongFromPath(m3u, null), Global.g_albumPlaylist));
            try
            {
                Assert.Equal(new[] { "Dusk (E 330 Hz)", "Night (G 392 Hz)" }, Names(Global.g_albumPlaylist).Skip(before));
            }
            finally
            {
                Ui(() =>
                {
                    // ToArray copies the songs because Remove changes the list while it is walked.
                    foreach (Song s in Global.g_albumPlaylist.songs.Cast<Song>().Skip(before).ToArray())
                        Global.Remove(s);
                });
            }
        }

        [Fact]
        public void FlippingAnAlbumSearchesTheCatalogueAndEnablesMoreInfo()
        {
            WaitLibrary();
            Album album = Ui(() => AlbumNamed("Test Artist A - First Album"));
            Bririvel._2D.Button info = Flip(album);
            Wait(() => info.Enabled, 20);
            // The catalogue page the local server gives for this album.
            Assert.Equal(Server + "pages/first-album.html", Ui(() => ItemSearchResponseHelper.getBuyingUrl(album)));
            Ui(() => Global.CloseDisc());
        }

        [Fact]
        public void AlbumWithoutArtGetsTheCataloguesCover()
        {
            WaitLibrary();
            Album album = Ui(() => AlbumNamed("Test Artist B - Second Album"));
            // The data path is joined straight to the guid, so it must end with a separator;
            // backslashes are turned to slashes so the check works with forward-slash paths. The
            // cover is saved as <guid>.jpg.
            Wait(() => File.Exists(Global.GetDataPath().Replace('\\', '/') + album.guid + ".jpg"), 30);
            // CD texture slots 0 to 10 are searched for one that shows this album with a real
            // texture.
            Wait(() => Enumerable.Range(0, 11).Select(i => Global.g_themeManager.GetCDTexture(i))
                .Any(t => t.album == album && !t.notexture && t.texture != null), 30);
        }

        [Fact]
        public void ACoverThatCantBeHadLeavesTheWebThreadGoingOn()
        {
            // Each album gets a fresh guid, so cover file names can't collide, and one catalogue
            // item whose large image has the given URL.
            Func<string, Album> album = url => new Album { guid = Guid.NewGuid(), itemList = new System.Collections.Generic.List<Amazon.ECS.Model.Item>
                { new Amazon.ECS.Model.Item { LargeImage = new Amazon.ECS.Model.Image { URL = url } } } };
            Album missing = album(Server + "covers/missing.jpg"), good = album(Server + "covers/first-album.jpg");
            Ui(() =>
            {
                // The missing cover is queued first, so the good one arriving shows the web thread
                // went on after the failure.
                Global.g_webThread.DownloadImageFromAlbum(missing, null);
                Global.g_webThread.DownloadImageFromAlbum(good, null);
            });
            Wait(() => File.Exists(Global.GetDataPath().Replace('\\', '/') + good.guid + ".jpg"), 20);
            Assert.False(File.Exists(Global.GetDataPath().Replace('\\', '/') + missing.guid + ".jpg"));
        }

        [Fact]
        public void WithTheServerStoppedTheLibraryLoadsWithoutPromos()
        {
            // The service address is kept so finally can put it back.
            string url = Settings.Default.Bririvel_com_bririvel_music_MusicWebService;
            WaitLibrary();
            try
            {
                Ui(() =>
                {
                    // Nothing listens on port 1, so every request to the service fails.
                    Settings.Default.Bririvel_com_bririvel_music_MusicWebService = "http://127.0.0.1:1/MusicWebService.asmx";
                    Global.Refresh();
                });
                WaitLibrary();
                Assert.False(Ui(() => Global.g_albumLoader.lesAlbums.OfType<AlbumPromo>().Any()));
                Assert.NotNull(Ui(() => AlbumNamed("Test Artist B - Second Album")));
                // About 400 ms of frames give the carousel time to settle on a current album.
                Frames(20);
                Assert.NotNull(Ui(() => Global.GetCurrentAlbum()));
            }
            finally
            {
                Ui(() =>
                {
                    Settings.Default.Bririvel_com_bririvel_music_MusicWebService = url;
                    Global.Refresh();
                });
                WaitLibrary();
                // The library is back to normal only once the seven promos are loaded again.
                Wait(() => Global.g_albumLoader.lesAlbums.OfType<AlbumPromo>().Count() == 7, 30);
            }
        }
    }
}
