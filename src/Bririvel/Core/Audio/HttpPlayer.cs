/*
 * Plays network streams over HTTP through the same shared stream slot as its base class. It
 * replaces only Play, so position, volume and pause calls act on the URL stream as they would on a
 * file. Status text that BASS passes to the download callback is shown through
 * Global.ForceDisplay.
 */
using System;
using System.Runtime.InteropServices;
using Un4seen.Bass.AddOn.Wma;
using Un4seen.Bass;
using Un4seen.Bass.AddOn.Aac;
using Un4seen.Bass.AddOn.Ac3;
using Un4seen.Bass.AddOn.Alac;
using Un4seen.Bass.AddOn.Ape;
using Un4seen.Bass.AddOn.Flac;
using Un4seen.Bass.AddOn.Mpc;
using Un4seen.Bass.AddOn.Tta;



namespace Bririvel.Core.Audio
{
    class HttpPlayer : BassPlayer
    {
        #region http

        public HttpPlayer()
        {
            // The delegate is kept in a field so it stays referenced for as long as native code
            // may call it.
            downloadProc = new DOWNLOADPROC(MyDownloadProc);
        }
        private DOWNLOADPROC downloadProc;
        private void MyDownloadProc(IntPtr buffer, int length, int user)
        {
            // Only calls with zero length and a non-null buffer are handled; these carry status
            // text rather than audio data.
            if (buffer != IntPtr.Zero && length == 0)
            {
                string meta = Marshal.PtrToStringAnsi(buffer);
                Global.ForceDisplay(meta, 1);
            }
        }
        #endregion
        public override bool Play(string _fileName)
        {


            // Always stops first, so a paused URL is reopened instead of resumed.
            Stop();


            int newstream = 0;


            try
            {
                newstream = Bass.BASS_StreamCreateURL(_fileName, 0, BASSStream.BASS_STREAM_STATUS, downloadProc, 0);
            }

            catch
            {
            }

            // Falls back to the WMA add-on when the core URL stream fails; this attempt has no try
            // block.
            if (newstream == 0)
                newstream = BassWma.BASS_WMA_StreamCreateURL(_fileName, 0, 0, BASSStream.BASS_STREAM_STATUS);

            _stream = newstream;
            // Returns true only when a stream was opened and playback started.
            return _stream != 0 && Bass.BASS_ChannelPlay(_stream, false);


        }


    }

}
