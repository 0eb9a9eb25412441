namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    /// <summary>
    /// Win32 values the framework hands to its window-message callback.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// The window messages the camera reads, with their Win32 WM_* values.
        /// </summary>
        public enum WindowMessage : uint
        {
            MouseMove = 0x0200,         // WM_MOUSEMOVE
            LeftButtonDown = 0x0201,    // WM_LBUTTONDOWN
            LeftButtonUp = 0x0202,      // WM_LBUTTONUP
            MouseWheel = 0x020A,        // WM_MOUSEWHEEL
        }
    }
}
