/*
 * Copies the contents of one window's device context into a GDI bitmap the size of the primary
 * screen and returns it as a managed Bitmap. It returns null if the GDI bitmap cannot be created.
 * The window is found with FindWindow on two fixed strings.
 */
using System;
using System.Drawing;

namespace CaptureScreen
{
    public class CaptureScreen
    {
        //
        // Returns the current desktop image
        //
        public static Bitmap GetDesktopImage()
        {

            SIZE size;

            IntPtr hDC = PlatformInvokeUSER32.GetDC(PlatformInvokeUSER32.FindWindow("Performance problem with Texture.FromBitmap - MSDN Forums - Mozilla Firefox", "MozillaUIWindowClass"));
            IntPtr hMemDC = PlatformInvokeGDI32.CreateCompatibleDC(hDC);

            // Indices 0 and 1 are SM_CXSCREEN and SM_CYSCREEN, the width and height of the primary
            // screen.
            size.cx = PlatformInvokeUSER32.GetSystemMetrics(0);
            size.cy = PlatformInvokeUSER32.GetSystemMetrics(1);

            IntPtr hBitmap = PlatformInvokeGDI32.CreateCompatibleBitmap(hDC, size.cx, size.cy);

            if (hBitmap != IntPtr.Zero)
            {

                // The bitmap is selected into the memory DC for the copy, then the old object is
                // put back before the DC is deleted, so the DC is not deleted while it still holds
                // the bitmap.
                IntPtr hOld = PlatformInvokeGDI32.SelectObject(hMemDC, hBitmap);
                PlatformInvokeGDI32.BitBlt(hMemDC, 0, 0, size.cx, size.cy, hDC, 0, 0, PlatformInvokeGDI32.SRCCOPY);
                PlatformInvokeGDI32.SelectObject(hMemDC, hOld);
                PlatformInvokeGDI32.DeleteDC(hMemDC);
                PlatformInvokeUSER32.ReleaseDC(PlatformInvokeUSER32.FindWindow("Performance problem with Texture.FromBitmap - MSDN Forums - Mozilla Firefox", "MozillaUIWindowClass"), hDC);

                // FromHbitmap makes a managed copy, which is why the GDI bitmap can be deleted on
                // the next line.
                Bitmap bmp = Image.FromHbitmap(hBitmap);
                PlatformInvokeGDI32.DeleteObject(hBitmap);
                System.GC.Collect();

                return bmp;
            }

            return null;
        }

    }
}
