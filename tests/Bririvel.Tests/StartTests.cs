using System.Linq;
using Xunit;
using Bririvel.Core;
using static Bririvel.Tests.ProgramFixture;

namespace Bririvel.Tests
{
    [Collection("Program")]
    public class StartTests
    {
        [Fact]
        public void StartOpensTheWindowWithTheScannedAlbums()
        {
            Assert.True(Ui(() => Global.g_form.Visible));
            string[] names = Ui(() => Global.g_albumLoader.lesAlbums.Cast<Album>().Select(a => a.fullname).ToArray());
            Assert.Contains("Test Artist A - First Album", names);
            Assert.Contains("Test Artist B - Second Album", names);
        }
    }
}
