/*
 * Finds out whether another copy of the program is running, using a named mutex keyed on the
 * assembly name plus an optional suffix and asking for ownership when it is created.
 * IsSingleInstance reports whether this instance got ownership. If it did not, RaiseOtherProcess
 * finds another process with the same name and brings its main window to the front. Dispose
 * releases ownership, closes the handle and cancels the finalizer, so the instance should be
 * created and disposed on the same thread.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Reflection;
using System.Diagnostics;


namespace Bririvel.Core
{
    public class SingleProgramInstance : IDisposable
    {
        // Win32
        private const Int32 SW_RESTORE = 9;

        [DllImport("user32.dll")]
        private static extern Boolean SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern Boolean ShowWindowAsync(IntPtr hWnd, Int32 nCmdShow);

        [DllImport("user32.dll")]
        private static extern Boolean IsIconic(IntPtr hWnd);

        // Sync object
        Mutex _processSync;
        /// <summary>
        /// True only while this instance holds the mutex it was granted at creation.
        /// </summary>
        Boolean _owned;
        //---------------------------------------------------------------------
        public SingleProgramInstance()
        {
            // The out flag is true only if this call created the mutex and so owns it. When
            // another process already made a mutex of that name, it is false.
            _processSync = new Mutex(true, Assembly.GetExecutingAssembly().GetName().Name, out _owned);
        }
        //---------------------------------------------------------------------
        public SingleProgramInstance(String identifier)
        {
            // The suffix gives a separate mutex name, so each identifier forms its own
            // single-instance group.
            _processSync = new Mutex(true, Assembly.GetExecutingAssembly().GetName().Name + identifier, out _owned);
        }
        //---------------------------------------------------------------------
        ~SingleProgramInstance()
        {
            // Only the owning thread may release the mutex, and the finalizer's thread never owns
            // it; the system frees it when its owner ends.
            try
            {
                Release();
            }
            catch (ApplicationException)
            {
            }
        }
        //---------------------------------------------------------------------
        public Boolean IsSingleInstance
        {
            get { return _owned; }
        }
        //---------------------------------------------------------------------
        public void RaiseOtherProcess()
        {
            Process current = Process.GetCurrentProcess();
            string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            // Matching relies on the process name being equal to the assembly name.
            foreach (Process process in Process.GetProcessesByName(assemblyName))
            {
                // Ignore current process
                if (current.Id != process.Id)
                {
                    // A process with no main window yields a zero handle here.
                    IntPtr handle = process.MainWindowHandle;
                    // If iconic, we need to restore the window
                    if (IsIconic(handle))
                        ShowWindowAsync(handle, SW_RESTORE);

                    // Bring it to the foreground
                    SetForegroundWindow(handle);
                    // Stops after the first other process found, so at most one window is raised.
                    break;
                }
            }
        }
        //---------------------------------------------------------------------
        // Private Members
        //---------------------------------------------------------------------
        #region IDisposable Members

        private void Release()
        {
            // The guard makes a second Release a no-op, for example Dispose followed by the
            // finalizer.
            if (_owned)
            {
                _processSync.ReleaseMutex();
                _owned = false;
            }
        }
        //---------------------------------------------------------------------
        public void Dispose()
        {
            Release();
            _processSync.Close();
            // After Dispose the finalizer is cancelled, so it never runs Release against a closed
            // handle.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
