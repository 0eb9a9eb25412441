// Stand-in for the BASS audio library and BASS.NET (Un4seen.Bass): flags, options and error codes.
using System;

namespace Un4seen.Bass
{
    public enum BASSInit
    {
        BASS_DEVICE_DEFAULT = 0
    }

    [Flags]
    public enum BASSStream
    {
        BASS_SAMPLE_FLOAT = 1,
        BASS_STREAM_PRESCAN = 2,
        BASS_STREAM_STATUS = 4
    }

    public enum BASSData
    {
        // Negative, so it can't be mistaken for a byte count
        BASS_DATA_FFT512 = -512
    }

    public enum BASSConfig
    {
        BASS_CONFIG_MAXVOL,
        BASS_CONFIG_NET_PREBUF,
        BASS_CONFIG_NET_AGENT,
        BASS_CONFIG_WMA_PREBUF
    }

    public enum BASSErrorCode
    {
        BASS_OK,
        BASS_ERROR_FILEOPEN,
        BASS_ERROR_HANDLE,
        BASS_ERROR_FILEFORM
    }

    // Called with download data, and with length 0 for status text
    public delegate void DOWNLOADPROC(IntPtr buffer, int length, int user);
}
