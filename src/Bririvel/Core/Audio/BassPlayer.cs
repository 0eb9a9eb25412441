/*
 * Plays local audio files through the BASS library and reports position, length, volume and
 * spectrum data for the single stream it holds. Play first resumes or releases any current stream.
 * It then tries the core decoder and each add-on decoder in turn until one returns a nonzero
 * handle, and starts playback at the stored volume setting. _stream and _file are static, so every
 * instance (HttpPlayer included) shares one stream, and all other methods read it. Pause toggles
 * the shared Player.paused flag, and Stop clears it before freeing the stream.
 */
using System;
using Un4seen.Bass.AddOn.Wma;
using Un4seen.Bass;
using Un4seen.Bass.AddOn.Aac;
using Un4seen.Bass.AddOn.Ac3;
using Un4seen.Bass.AddOn.Alac;
using Un4seen.Bass.AddOn.Ape;
using Un4seen.Bass.AddOn.Flac;
using Un4seen.Bass.AddOn.Mpc;
using Un4seen.Bass.AddOn.Tta;

using Bririvel.Properties;

namespace Bririvel.Core.Audio
{
    class BassPlayer : IPlayer
    {
        /// <summary>
        /// Zero means no stream; every query method checks it first and returns a neutral value.
        /// Being static, it is shared with HttpPlayer and any other instance.
        /// </summary>
        protected static int _stream;
        private static string _file;
        /// <summary>
        /// Fills data from index 0 with FFT magnitudes of the currently playing audio, so the
        /// caller's array must hold as many bins as a 512-sample FFT yields. Returns false, leaving
        /// data untouched, when nothing is loaded.
        /// </summary>
        public bool GetData(ref float[] data)
        {
            if (_stream == 0)
                return false;

            Bass.BASS_ChannelGetData(_stream, ref data[0], (int)BASSData.BASS_DATA_FFT512);

            return true;
        }

        /// <summary>
        /// The sec argument is ignored; the size matches the FFT512 request made by GetData.
        /// </summary>
        internal int GetDataSize(float sec)
        {
            return 512;
        }

        /// <summary>
        /// Returns true if the file is playing afterwards, either resumed or newly opened, and
        /// false if no decoder could open it.
        /// </summary>
        public virtual bool Play(string _fileName)
        {
            if (_stream != 0)
            {


                // Only the paused file itself resumes; another one starts in its place.
                if (Player.paused == true && Player.cPlayer == this && _fileName == _file)
                {
                    Pause();
                    return true;
                }
                else
                {

                    Stop();
                }
            }


            try
            {
                // Each attempt below runs only while _stream is still zero, and exceptions are
                // swallowed, so a decoder that throws or is unavailable just passes the file on to
                // the next one.
                _stream = Bass.BASS_StreamCreateFile(_fileName, 0L, 0L, BASSStream.BASS_SAMPLE_FLOAT | BASSStream.BASS_STREAM_PRESCAN);
            }

            catch
            {
            }


            try
            {
                if (_stream == 0)
                    _stream = BassMpc.BASS_MPC_StreamCreateFile(_fileName, 0L, 0L, BASSStream.BASS_SAMPLE_FLOAT | BASSStream.BASS_STREAM_PRESCAN);
            }
            catch
            {
            }


            try
            {
                if (_stream == 0)
                    _stream = BassAac.BASS_AAC_StreamCreateFile(_fileName, 0L, 0L, BASSStream.BASS_SAMPLE_FLOAT | BASSStream.BASS_STREAM_PRESCAN);
            }
            catch
            {
            }



            try
            {
                if (_stream == 0)
                    _stream = BassAc3.BASS_AC3_StreamCreateFile(_fileName, 0L, 0L, BASSStream.BASS_SAMPLE_FLOAT | BASSStream.BASS_STREAM_PRESCAN);
            }
            catch
            {
            }


            try
            {
                if (_stream == 0)
                    _stream = BassAlac.BASS_ALAC_StreamCreateFile(_fileName, 0L, 0L, BASSStream.BASS_SAMPLE_FLOAT | BASSStream.BASS_STREAM_PRESCAN);
            }
            catch
            {
            }


            try
            {
                if (_stream == 0)
                    _stream = BassApe.BASS_APE_StreamCreateFile(_fileName, 0L, 0L, BASSStream.BASS_SAMPLE_FLOAT | BASSStream.BASS_STREAM_PRESCAN);
            }
            catch
            {
            }


            try
            {
                if (_stream == 0)
                    _stream = BassFlac.BASS_FLAC_StreamCreateFile(_fileName, 0L, 0L, BASSStream.BASS_SAMPLE_FLOAT | BASSStream.BASS_STREAM_PRESCAN);
            }
            catch
            {
            }


            try
            {
                if (_stream == 0)
                    _stream = BassFlac.BASS_FLAC_StreamCreateFile(_fileName, 0L, 0L, BASSStream.BASS_SAMPLE_FLOAT | BASSStream.BASS_STREAM_PRESCAN);
            }
            catch
            {
            }


            try
            {
                if (_stream == 0)
                    _stream = BassTta.BASS_TTA_StreamCreateFile(_fileName, 0L, 0L, BASSStream.BASS_SAMPLE_FLOAT | BASSStream.BASS_STREAM_PRESCAN);
            }
            catch
            {
            }




            try
            {
                // The WMA attempt is the last fallback and the only one created without
                // BASS_STREAM_PRESCAN.
                if (_stream == 0)
                    _stream = BassWma.BASS_WMA_StreamCreateFile(_fileName, 0L, 0L, BASSStream.BASS_SAMPLE_FLOAT);
            }
            catch
            {
            }

            if (_stream != 0)
            {

                SetVolume(Bririvel.Properties.Settings.Default.Volume);
                Bass.BASS_ChannelPlay(_stream, false);
                // Recorded so a later Play of the same name while paused resumes instead of
                // reopening.
                _file = _fileName;
                return true;
            }

            return false;
        }

        public void Stop()
        {
            // A stop ends a pause too, or the next stream would start with the output paused.
            if (Player.paused) Pause();
            Bass.BASS_ChannelStop(_stream);
            Bass.BASS_StreamFree(_stream);
            _stream = 0;
        }

        public void Deinit()
        {
            Bass.BASS_Free();
        }

        public void Init(int handle)
        {



            // Register BASS.NET
            BassNet.Registration("registration@mail.example", "YOUR_BASSNET_REGISTRATION_KEY");



            string netAgent = Bass.BASS_GetConfigString(BASSConfig.BASS_CONFIG_NET_AGENT);
            Bass.BASS_SetConfig(BASSConfig.BASS_CONFIG_NET_AGENT, netAgent);

            // Caps volumes at 100, the upper end of the range SetVolume computes.
            Bass.BASS_SetConfig(BASSConfig.BASS_CONFIG_MAXVOL, 100);
            Bass.BASS_SetConfig(BASSConfig.BASS_CONFIG_NET_PREBUF, 0);


            // Uses the default output device at 44100 Hz; the WMA add-on is loaded only if this
            // succeeds.
            if (Bass.BASS_Init(-1, 44100, BASSInit.BASS_DEVICE_DEFAULT, 0, null))
            {
                // Show device info
                BASS_INFO info = new BASS_INFO();
                Bass.BASS_GetInfo(info);
                Console.WriteLine(info.ToString());

                BassWma.LoadMe();

                if (Bass.BASS_SetConfig(BASSConfig.BASS_CONFIG_WMA_PREBUF, 0) < 0)
                    Console.WriteLine("ERROR: " + Enum.GetName(typeof(BASSErrorCode), Bass.BASS_ErrorGetCode()));

            }


            // Has no effect until a stream exists, because SetVolume returns early when _stream is
            // zero.
            SetVolume(Bririvel.Properties.Settings.Default.Volume);
        }

        public float getCurrentPercent()
        {

            if (_stream == 0)
            {
                return 0f;
            }

            // Position and length are in bytes, not seconds.
            long pos = Bass.BASS_ChannelGetPosition(_stream);
            long len = Bass.BASS_ChannelGetLength(_stream);

            // Within the last 1000 bytes the playlist advances, e.g. len 5,000,000 and pos
            // 4,999,500; pos > 10 keeps a zero-length or just-opened stream from skipping
            // immediately.
            if (pos >= len - 1000)
            {
                if (pos > 10)
                    Global.Next();
            }

            // E.g. pos 2,500,000 of len 5,000,000 gives 50.
            return 100f * ((float)pos / len);
        }

        /// <summary>
        /// Returns true when output is now running. With no stream, the flag is returned unchanged.
        /// </summary>
        public bool Pause()
        {
            if (_stream == 0)
                return Player.paused;

            if (Player.paused == false)
            {
                // BASS_Pause and BASS_Start act on the whole output rather than on _stream alone.
                Bass.BASS_Pause();
                Player.paused = true;
            }
            else
            {
                Bass.BASS_Start();
                Player.paused = false;
            }
            return !Player.paused;
        }

        public void setCurrentPercent(float percent)
        {
            if (_stream == 0)
            {
                return;
            }
            long len = Bass.BASS_ChannelGetLength(_stream);
            // Converts a 0–100 percent to a byte offset, e.g. 25 of len 8,000,000 gives 2,000,000.
            long pos = (long)(len * percent / 100f);
            Bass.BASS_ChannelSetPosition(_stream, pos);
        }

        public void SetVolume(float volume)
        {
            if (_stream == 0)
            {
                return;
            }
            // Maps a 0–255 volume onto 0–100 with truncation, e.g. 255 gives 100 and 127 gives 49.
            Bass.BASS_ChannelSetAttributes(_stream, 0, (int)(100f * volume / 255f), -101);

        }

        public float getTotalTime()
        {
            if (_stream == 0)
            {
                // Returns -1 rather than 0 so callers can tell an absent stream from a zero-length
                // one.
                return -1f;
            }
            long len = Bass.BASS_ChannelGetLength(_stream);
            float total_time = Bass.BASS_ChannelBytes2Seconds(_stream, len);
            return total_time;
        }

        public float getCurrentTime()
        {
            if (_stream == 0)
            {
                return 0f;
            }
            long pos = Bass.BASS_ChannelGetPosition(_stream);
            float time_played = Bass.BASS_ChannelBytes2Seconds(_stream, pos);
            return time_played;
        }



    }
}
