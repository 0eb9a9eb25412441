// Stand-in for the BASS add-ons (Un4seen.Bass.AddOn.*): none of these formats has a decoder here,
// so every stream creation fails, as BASS does without the add-on.
namespace Un4seen.Bass.AddOn.Wma
{
    public static class BassWma
    {
        // The add-on library isn't there
        public static bool LoadMe()
        {
            return false;
        }

        /// <summary>
        /// Every argument is ignored and no file is opened, so a missing path gets the same format
        /// error as a readable WMA file, whereas the real add-on opens the file and reports one it
        /// cannot open as BASS_ERROR_FILEOPEN.
        /// </summary>
        public static int BASS_WMA_StreamCreateFile(string file, long offset, long length, BASSStream flags)
        {
            return Bass.SetError(BASSErrorCode.BASS_ERROR_FILEFORM);
        }

        public static int BASS_WMA_StreamCreateURL(string url, int offset, int length, BASSStream flags)
        {
            return Bass.SetError(BASSErrorCode.BASS_ERROR_FILEFORM);
        }
    }
}

namespace Un4seen.Bass.AddOn.Aac
{
    public static class BassAac
    {
        public static int BASS_AAC_StreamCreateFile(string file, long offset, long length, BASSStream flags)
        {
            return Bass.SetError(BASSErrorCode.BASS_ERROR_FILEFORM);
        }
    }
}

namespace Un4seen.Bass.AddOn.Ac3
{
    public static class BassAc3
    {
        public static int BASS_AC3_StreamCreateFile(string file, long offset, long length, BASSStream flags)
        {
            return Bass.SetError(BASSErrorCode.BASS_ERROR_FILEFORM);
        }
    }
}

namespace Un4seen.Bass.AddOn.Alac
{
    public static class BassAlac
    {
        public static int BASS_ALAC_StreamCreateFile(string file, long offset, long length, BASSStream flags)
        {
            return Bass.SetError(BASSErrorCode.BASS_ERROR_FILEFORM);
        }
    }
}

namespace Un4seen.Bass.AddOn.Ape
{
    public static class BassApe
    {
        public static int BASS_APE_StreamCreateFile(string file, long offset, long length, BASSStream flags)
        {
            return Bass.SetError(BASSErrorCode.BASS_ERROR_FILEFORM);
        }
    }
}

namespace Un4seen.Bass.AddOn.Flac
{
    public static class BassFlac
    {
        public static int BASS_FLAC_StreamCreateFile(string file, long offset, long length, BASSStream flags)
        {
            return Bass.SetError(BASSErrorCode.BASS_ERROR_FILEFORM);
        }
    }
}

namespace Un4seen.Bass.AddOn.Mpc
{
    public static class BassMpc
    {
        public static int BASS_MPC_StreamCreateFile(string file, long offset, long length, BASSStream flags)
        {
            return Bass.SetError(BASSErrorCode.BASS_ERROR_FILEFORM);
        }
    }
}

namespace Un4seen.Bass.AddOn.Tta
{
    public static class BassTta
    {
        public static int BASS_TTA_StreamCreateFile(string file, long offset, long length, BASSStream flags)
        {
            return Bass.SetError(BASSErrorCode.BASS_ERROR_FILEFORM);
        }
    }
}
