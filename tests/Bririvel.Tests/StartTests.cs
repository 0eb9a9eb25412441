/*
 * Checks start-up against the program the fixture runs: the window is visible and lists the albums
 * scanned from the test music folder, and a truncated albums.xml still yields those albums when a
 * new AlbumLoader loads. The second test keeps the global album playlist and puts it back with a
 * refresh in finally, so the later tests in the collection see the same library.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using Xunit;
using Bririvel.Core;
using static Bririvel.Tests.ProgramFixture;
using static Bririvel.Tests.DialogTests;

namespace Bririvel.Tests
{
    [Collection("Program")]
    public class StartTests
    {
        [Fact]
        public void StartOpensTheWindowWithTheScannedAlbums()
        {
            Assert.True(Ui(() => Global.g_form.Visible));
            // The names are gathered inside Ui so the album list is read on the thread that owns
            // it.
            string[] names = Ui(() => Global.g_albumLoader.lesAlbums.Cast<Album>().Select(a => a.fullname).ToArray());
            Assert.Contains("Test Artist A - First Album", names);
            Assert.Contains("Test Artist B - Second Album", names);
        }

        [Fact]
        public void AnAlbumsFileCutShortIsRebuiltFromTheMusicFolder()
        {
            WaitLibrary();
            AlbumPlaylist playlist = Ui(() => Global.g_albumPlaylist);
            try
            {
                // The XML stops inside an open guid element, so the file can't be parsed as a
                // whole.
                File.WriteAllText(Path.Combine(Bin, "data", "albums.xml"), "<root><album><guid>");
                // As the start loads the library; a debug build first says it can't read the file.
                AlbumLoader loader = new AlbumLoader(null, false);
                bool loaded = false;
                // BeginInvoke rather than Invoke leaves this thread free to close any message box
                // the load raises; the loaded flag turns true only once OnCreateDevice has
                // returned.
                Global.g_form.BeginInvoke((Action)(() => { loader.OnCreateDevice(); loaded = true; }));
                Wait(() =>
                {
                    // Boxes are matched by type name; ToArray copies the list because closing a
                    // form changes OpenForms.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                        box.Close();
                    return loaded;
                }, 60);
                Assert.Contains("Test Artist A - First Album", loader.lesAlbums.Cast<Album>().Select(a => a.fullname));
            }
            finally
            {
                // Putting the saved playlist back and refreshing returns the library to what the
                // other tests expect.
                Ui(() => { Global.g_albumPlaylist = playlist; Global.Refresh(); });
                WaitLibrary();
            }
        }
    }
}
