// Stand-in for Managed DirectX (Microsoft.DirectX.AudioVideoPlayback): an audio clip that checks
// its file exists and tracks whether it is paused, but makes no sound.
using System;
using System.IO;

namespace Microsoft.DirectX.AudioVideoPlayback
{
    public class Audio : IDisposable
    {
        private bool paused;

        // Throws FileNotFoundException when the file is missing. Backslashes become slashes off
        // Windows.
        public Audio(string fileName, bool autoRun)
        {
            if (Path.DirectorySeparatorChar != '\\')
                fileName = fileName.Replace('\\', '/');
            if (!File.Exists(fileName))
                throw new FileNotFoundException("The file could not be found.", fileName);
        }

        public bool Paused
        {
            get { return paused; }
        }

        public void Pause()
        {
            paused = true;
        }

        public void Stop()
        {
            paused = false;
        }

        public void Dispose()
        {
        }
    }
}
