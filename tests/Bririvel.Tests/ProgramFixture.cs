using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Bririvel.Core;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bririvel.Tests
{
    /// <summary>
    /// Runs the program once for the whole test run, in this process, as its Main does, with the
    /// test albums in its content\music folder; the tests act on its UI thread.
    /// </summary>
    public class ProgramFixture : IDisposable
    {
        public static string Bin = Path.GetDirectoryName(typeof(Global).Assembly.Location);
        public static string Music = Path.Combine(Bin, "content", "music");
        private Thread thread;

        public ProgramFixture()
        {
            // A new user: no settings, albums, playlist or cover from an earlier run.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Bin, "userdata"));
            foreach (string dir in new[] { "userdata", "data", "CustomPlaylists", "content/music" })
                if (Directory.Exists(Path.Combine(Bin, dir)))
                    Directory.Delete(Path.Combine(Bin, dir), true);
            File.Delete(Path.Combine(Bin, "Playlist.m3u"));
            CopyDir(Path.Combine(Bin, "testdata", "music"), Music);

            // The program finds its folder through the entry assembly, which this one becomes.
            AppDomain.CurrentDomain.ExecuteAssembly(typeof(ProgramFixture).Assembly.Location);
            thread = new Thread(() => SingleInstancingTest.Program.GoGoGo(new string[0]));
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            Wait(() => Global.g_form != null && Global.g_form.Visible && Global.g_themeManager != null
                && Global.GetCurrentAlbum() != null, 60);
            Thread.Sleep(1000);
        }

        public static void CopyDir(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from))
                File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
            foreach (string d in Directory.GetDirectories(from))
                CopyDir(d, Path.Combine(to, Path.GetFileName(d)));
        }

        /// <summary>Runs the action on the program's UI thread.</summary>
        public static void Ui(Action action)
        {
            Global.g_form.Invoke(action);
        }

        public static T Ui<T>(Func<T> func)
        {
            return (T)Global.g_form.Invoke(func);
        }

        /// <summary>Waits until the condition, read on the UI thread, holds; fails after the timeout.</summary>
        public static void Wait(Func<bool> condition, double seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (true)
            {
                bool ok = false;
                try
                {
                    ok = Global.g_form != null && Global.g_form.IsHandleCreated ? Ui(condition) : condition();
                }
                catch (Exception)
                {
                }
                if (ok)
                    return;
                Assert.True(DateTime.Now < end, "timed out waiting");
                Thread.Sleep(50);
            }
        }

        /// <summary>Lets the program run a few frames.</summary>
        public static void Frames(int n)
        {
            Thread.Sleep(n * 20);
        }

        public static void Main()
        {
        }

        public void Dispose()
        {
            Ui(() => Global.Quit());
            thread.Join(10000);
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
