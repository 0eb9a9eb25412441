using System;
using Bririvel.Core.SongType;
using System.IO;

namespace Bririvel.Core.Audio
{
    static class Player
    {
        #region attributes

        private static FileSong mySong = null;

        public static bool paused = false;
        /// <summary>
        /// Stays null until a Play call succeeds. After that it always points at one of the players
        /// below.
        /// </summary>
        public static IPlayer cPlayer = null;

        private static DShowPlayer mDShowPlayer = new DShowPlayer();
        private static BassPlayer mBassPlayer = new BassPlayer();
        private static HttpPlayer mHttpPlayer = new HttpPlayer();

        /// <summary>
        /// Lock object for PlayThreadLoop, so only one playback thread at a time can pick a player
        /// and set cPlayer.
        /// </summary>
        private static string sem = "";
        private static System.Threading.Thread myThread = null;

        #endregion
        
        

        public static void Stop()
        {
            if (cPlayer != null)
                cPlayer.Stop();
        }

        public static void Deinit()
        {
            mBassPlayer.Deinit();
        }
        
        public static void Init(Int32 handle)
        {
            mBassPlayer.Init(handle);
        }

        public static float getCurrentPercent()
        {
            if (cPlayer != null)
                return cPlayer.getCurrentPercent();
            return 0.0f;
        }

        /// <summary>
        /// With no active player, returns the negation of paused without changing the flag.
        /// </summary>
        internal static bool Pause()
        {
            if (cPlayer != null)
                return cPlayer.Pause();

            return !paused;
            
        }

        internal static void setCurrentPercent(float percent)
        {
            if (cPlayer != null)
            {
                cPlayer.setCurrentPercent(percent);
            }
        }

        internal static void SetVolume(float volume)
        {
            if (cPlayer != null)
            {
                cPlayer.SetVolume(volume);
            }
        }

        internal static float getTotalTime()
        {
            if (cPlayer != null)
            {
                return cPlayer.getTotalTime();
            }
            // -1 marks "no active player", which is distinct from a song of zero length.
            return -1f;
        }

        internal static float getCurrentTime()
        {
            if (cPlayer != null)
            {
                return cPlayer.getCurrentTime();
            }
            return 0.0f;
        }

        internal static void PlayFileSong(FileSong fileSong)
        {
            Global.g_currentPlayingSong = fileSong;

            // cPlayer is replaced only on success. On failure the previous player stays current
            // and only a message is shown.
            if (mBassPlayer.Play(fileSong.Path))
                cPlayer = mBassPlayer;
            else
                Global.ForceDisplay("Unsupported file type", 2);
        }

        public static void PlayThreadLoop()
        {
            string path;
            // mySong is read under the lock, so the song chosen is whatever was stored most
            // recently before this thread took it.
            lock (sem)
            {
                if (mySong == null)
                    return;
                path = mySong.Path;
                // A remote song whose address could not be had has none.
                if (String.IsNullOrEmpty(path))
                    return;


                Global.g_text = "Buffering...";
                // HttpPlayer can sit in a BassPlayer variable, so it derives from BassPlayer and
                // shares its Play call.
                BassPlayer player = path.StartsWith("http://") ? mHttpPlayer : mBassPlayer;
                if (player.Play(path))
                    cPlayer = player;
                else
                    Global.ForceDisplay("Unsupported file type", 2);
            }
        }

        internal static void PlayRemoteSong(RemoteSong song)
        {

            Global.g_currentPlayingSong = song;


            Global.g_text = "Buffering...";
            mySong = song;

            // An earlier playback thread still running is aborted before the new one starts, so
            // normally only the newest request reaches Play. mySong is already replaced by this
            // point.
            if (myThread != null)
                if (myThread.IsAlive)
                    myThread.Abort();

            myThread = new System.Threading.Thread(new System.Threading.ThreadStart(Player.PlayThreadLoop));
            myThread.Start();
        }

        internal static void PlayHttpSong(HttpSong httpSong)
        {

            Global.g_text = "Buffering...";
            mySong = httpSong;

            if (myThread != null)
                if (myThread.IsAlive)
                    myThread.Abort();

            myThread = new System.Threading.Thread(new System.Threading.ThreadStart(Player.PlayThreadLoop));
            myThread.Start();
        }


        /// <summary>
        /// Samples always come from the Bass player, whatever cPlayer currently is.
        /// </summary>
        internal static bool GetData(ref float[] data)
        {
            return mBassPlayer != null && mBassPlayer.GetData(ref data);
        }

        internal static int GetDataSize(Single sec)
        {
            if (mBassPlayer != null)
                return mBassPlayer.GetDataSize(sec);
            return 0;
        }
    }
}
