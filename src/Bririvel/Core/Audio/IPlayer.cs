/*
 * Declares an audio player contract: initialise with a handle, play a file, pause, stop, seek and
 * read position by percent or time, and set volume.
 */
using System;
using Un4seen.Bass;

namespace Bririvel.Core.Audio
{
    interface IPlayer
    {
        bool Play(String _fileName);
        void Stop();
        void Deinit();
        void Init(int handle);
        float getCurrentPercent();
        bool Pause();
        void setCurrentPercent(float percent);
        void SetVolume(float volume);
        float getTotalTime();
        float getCurrentTime();
    }
}
