using Bririvel.Core.Audio;

namespace Bririvel.Core.SongType
{
    /// <summary>
    /// A song streamed from an http:// address.
    /// </summary>
    public class HttpSong : FileSong
    {
        public HttpSong(string url)
        {
            Path = url;
            name = url;
        }

        public override void Play()
        {
            Player.PlayHttpSong(this);
        }
    }
}
