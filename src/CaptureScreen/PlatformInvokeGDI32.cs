/*
 * Win32 entry points for a screen copy, used in this order: make a memory DC and a bitmap
 * compatible with the source DC, select the bitmap into it, BitBlt the source onto it, then free
 * both with DeleteDC and DeleteObject.
 */
using System;
using System.Runtime.InteropServices;

namespace CaptureScreen
{
    /// <summary>
    /// gdi32.dll functions used to copy a device context into a bitmap.
    /// </summary>
    public class PlatformInvokeGDI32
    {
        /// <summary>
        /// BitBlt raster code that copies source pixels onto the destination unchanged.
        /// </summary>
        public const int SRCCOPY = 0x00CC0020;

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
