// Stand-in for Managed DirectX (Microsoft.DirectX.Direct3D): a font that draws nothing.
using System;
using System.Drawing;

namespace Microsoft.DirectX.Direct3D
{
    public class Font : IDisposable
    {
        private int height;

        public Font(Device device, int height, int width, FontWeight weight, int miplevels, bool italic, CharacterSet charset, Precision outputPrecision, FontQuality quality, PitchAndFamily pitchFamily, string faceName)
        {
            this.height = height;
        }

        // Returns the height of the text drawn, here one line of the font's height.
        public int DrawText(Sprite sprite, string text, int x, int y, Color color)
        {
            return height;
        }

        public int DrawText(Sprite sprite, string text, Rectangle rect, DrawTextFormat format, Color color)
        {
            return height;
        }

        public void OnLostDevice()
        {
        }

        public void OnResetDevice()
        {
        }

        public void Dispose()
        {
        }
    }
}
