// Stand-in for the BASS audio library and BASS.NET (Un4seen.Bass): decodes for real, plays to no device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;

namespace Un4seen.Bass
{
    public static class BassNet
    {
        /// <summary>
        /// Both arguments are ignored; BASS.NET uses them to register its license.
        /// </summary>
        public static void Registration(string email, string key)
        {
        }
    }

    public class BASS_INFO
    {
        public override string ToString()
        {
            return "BASS stand-in: no output device, streams are decoded and timed only";
        }
    }

    public static class Bass
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<int, Channel> _channels = new Dictionary<int, Channel>();
        private static int _nextHandle = 1;
        private static readonly Dictionary<BASSConfig, int> _config = new Dictionary<BASSConfig, int>();
        private static readonly Dictionary<BASSConfig, string> _configStrings = new Dictionary<BASSConfig, string>();
        private static BASSErrorCode _error = BASSErrorCode.BASS_OK;

        // Set by BASS_Pause, cleared by BASS_Start
        internal static volatile bool OutputPaused;

        /// <summary>
        /// The last error is one field shared by all threads here, while BASS keeps it per thread.
        /// </summary>
        internal static int SetError(BASSErrorCode code)
        {
            _error = code;
            return 0;
        }

        private static Channel Get(int handle)
        {
            Channel ch;
            lock (_lock)
                _channels.TryGetValue(handle, out ch);
            if (ch == null)
                _error = BASSErrorCode.BASS_ERROR_HANDLE;
            return ch;
        }

        private static int Add(byte[] bytes, long offset, long length, string name, string ext)
        {
            if (offset < 0 || offset > bytes.Length)
                return SetError(BASSErrorCode.BASS_ERROR_FILEFORM);
            long count = bytes.Length - offset;
            if (length > 0 && length < count)
                count = length;

            Channel ch = Channel.Open(bytes, (int)offset, (int)count, name, ext);
            if (ch == null)
                return SetError(BASSErrorCode.BASS_ERROR_FILEFORM);
            lock (_lock)
            {
                int handle = _nextHandle++;
                _channels[handle] = ch;
                _error = BASSErrorCode.BASS_OK;
                return handle;
            }
        }

        /// <summary>
        /// Always succeeds without opening a device; BASS can fail here, for instance on a second
        /// call before BASS_Free.
        /// </summary>
        public static bool BASS_Init(int device, int freq, BASSInit flags, int win, object clsid)
        {
            return true;
        }

        public static bool BASS_Free()
        {
            lock (_lock)
            {
                foreach (Channel ch in _channels.Values)
                    ch.Free();
                _channels.Clear();
            }
            return true;
        }

        /// <summary>
        /// Writes nothing into info, where BASS fills in the device's details.
        /// </summary>
        public static bool BASS_GetInfo(BASS_INFO info)
        {
            return info != null;
        }

        // Returns the previous value
        public static int BASS_SetConfig(BASSConfig option, int newValue)
        {
            lock (_lock)
            {
                int old;
                _config.TryGetValue(option, out old);
                _config[option] = newValue;
                return old;
            }
        }

        public static bool BASS_SetConfig(BASSConfig option, string newValue)
        {
            lock (_lock)
                _configStrings[option] = newValue;
            return true;
        }

        public static string BASS_GetConfigString(BASSConfig option)
        {
            string value;
            lock (_lock)
                _configStrings.TryGetValue(option, out value);
            return value;
        }

        public static BASSErrorCode BASS_ErrorGetCode()
        {
            return _error;
        }

        // Pauses all output: every playing stream holds its position
        public static bool BASS_Pause()
        {
            lock (_lock)
            {
                if (!OutputPaused)
                {
                    foreach (Channel ch in _channels.Values)
                        ch.Hold();
                    OutputPaused = true;
                }
            }
            return true;
        }

        public static bool BASS_Start()
        {
            lock (_lock)
            {
                if (OutputPaused)
                {
                    foreach (Channel ch in _channels.Values)
                        ch.Resume();
                    OutputPaused = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the whole file into memory and ignores flags; only Ogg Vorbis and MPEG data open,
        /// so a WAV file that BASS plays fails here with BASS_ERROR_FILEFORM.
        /// </summary>
        public static int BASS_StreamCreateFile(string file, long offset, long length, BASSStream flags)
        {
            if (file == null)
                return SetError(BASSErrorCode.BASS_ERROR_FILEOPEN);
            string path = Path.DirectorySeparatorChar == '\\' ? file : file.Replace('\\', '/');
            byte[] bytes;
            try
            {
                bytes = File.ReadAllBytes(path);
            }
            catch
            {
                return SetError(BASSErrorCode.BASS_ERROR_FILEOPEN);
            }
            return Add(bytes, offset, length, path, Path.GetExtension(path));
        }

        // Downloads the whole address into memory (HTTP only), then decodes it like a file.
        public static int BASS_StreamCreateURL(string url, int offset, BASSStream flags, DOWNLOADPROC proc, int user)
        {
            // Returns only after the whole download, where BASS returns once its prebuffer is
            // filled and keeps downloading during playback.
            byte[] bytes;
            string status;
            string ext;
            try
            {
                ext = Path.GetExtension(new Uri(url).AbsolutePath);
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                using (Stream s = resp.GetResponseStream())
                using (MemoryStream ms = new MemoryStream())
                {
                    s.CopyTo(ms);
                    bytes = ms.ToArray();
                    status = "HTTP/" + resp.ProtocolVersion + " " + (int)resp.StatusCode + " " + resp.StatusDescription;
                }
            }
            catch
            {
                return SetError(BASSErrorCode.BASS_ERROR_FILEOPEN);
            }

            if (proc != null)
            {
                if ((flags & BASSStream.BASS_STREAM_STATUS) != 0)
                {
                    IntPtr text = Marshal.StringToHGlobalAnsi(status);
                    try
                    {
                        proc(text, 0, user);
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(text);
                    }
                }
                GCHandle pin = GCHandle.Alloc(bytes, GCHandleType.Pinned);
                try
                {
                    proc(pin.AddrOfPinnedObject(), bytes.Length, user);
                }
                finally
                {
                    pin.Free();
                }
                // Download finished
                proc(IntPtr.Zero, 0, user);
            }

            return Add(bytes, offset, 0, url, ext);
        }

        public static bool BASS_StreamFree(int handle)
        {
            Channel ch;
            lock (_lock)
            {
                if (!_channels.TryGetValue(handle, out ch))
                    return SetError(BASSErrorCode.BASS_ERROR_HANDLE) != 0;
                _channels.Remove(handle);
            }
            ch.Free();
            return true;
        }

        public static bool BASS_ChannelPlay(int handle, bool restart)
        {
            Channel ch = Get(handle);
            if (ch == null)
                return false;
            ch.Play(restart);
            return true;
        }

        public static bool BASS_ChannelStop(int handle)
        {
            Channel ch = Get(handle);
            if (ch == null)
                return false;
            ch.Stop();
            return true;
        }

        // No device, so volume and pan have nothing to act on
        public static bool BASS_ChannelSetAttributes(int handle, int freq, int volume, int pan)
        {
            return Get(handle) != null;
        }

        /// <summary>
        /// Byte counts here use 4-byte float samples even without BASS_SAMPLE_FLOAT, where BASS
        /// counts 16-bit samples; BASS_ChannelBytes2Seconds uses the same unit.
        /// </summary>
        public static long BASS_ChannelGetLength(int handle)
        {
            Channel ch = Get(handle);
            return ch == null ? -1 : ch.Length;
        }

        public static long BASS_ChannelGetPosition(int handle)
        {
            Channel ch = Get(handle);
            return ch == null ? -1 : ch.Position;
        }

        public static bool BASS_ChannelSetPosition(int handle, long pos)
        {
            Channel ch = Get(handle);
            if (ch == null)
                return false;
            ch.SetPosition(pos);
            return true;
        }

        public static float BASS_ChannelBytes2Seconds(int handle, long pos)
        {
            Channel ch = Get(handle);
            return ch == null ? -1f : ch.Bytes2Seconds(pos);
        }

        // Only BASS_DATA_FFT512: 256 magnitudes written from buffer on.
        public static int BASS_ChannelGetData(int handle, ref float buffer, int length)
        {
            Channel ch = Get(handle);
            if (ch == null || length != (int)BASSData.BASS_DATA_FFT512)
                return -1;

            float[] mags = Fft.Magnitudes(ch.MonoFrames(512));
            unsafe
            {
                fixed (float* p = &buffer)
                {
                    for (int i = 0; i < mags.Length; i++)
                        p[i] = mags[i];
                }
            }
            return 512 * ch.Chans * 4;
        }
    }
}
