/*
 * Wraps a Direct3D font so it can follow the same device lifecycle as other Objet instances. The
 * font is created on device creation from the stored height, weight and face name, notified on
 * device loss and reset, and disposed on device destruction. Both DrawText overloads forward to
 * it, so calling them before OnCreateDevice or after OnDestroyDevice fails on a null font.
 */
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using Bririvel.Core;
using Microsoft.DirectX;

namespace Bririvel._2D
{
    public class OFont : Objet
    {
        private Microsoft.DirectX.Direct3D.Font myFont;
        private int height;
        private FontWeight fontWeight;
        private string police;

        public OFont(int height, FontWeight fontWeight, string police)
        {
            this.fontWeight = fontWeight;
            this.height = height;
            this.police = police;
        }

        public override void OnCreateDevice(Microsoft.DirectX.Direct3D.Device dev)
        {
            // Uses Global.g_device rather than the dev argument. It passes width 0 and one mip
            // level, with italics off.
            myFont = new Microsoft.DirectX.Direct3D.Font(Bririvel.Core.Global.g_device, height, 0, fontWeight, 1, false, CharacterSet.Default, Precision.Default, FontQuality.Default, PitchAndFamily.DefaultPitch, police);
        }

        public override void OnResetDevice()
        {
            if (myFont != null)
            {
                myFont.OnResetDevice();
            }
        }

        public override void OnLostDevice()
        {
            if (myFont != null)
            {
                myFont.OnLostDevice();
            }

        }

        public override void OnDestroyDevice()
        {
            if (myFont != null)
            {
                myFont.Dispose();
                myFont = null;
            }
        }
        
        /// <summary>
        /// Returns whatever the Direct3D font's DrawText reports.
        /// </summary>
        public int DrawText(Microsoft.DirectX.Direct3D.Sprite sprite, string text, int x, int y, Color color)
        {
            return myFont.DrawText(sprite, text, x, y, color);
        }

        public int DrawText(Microsoft.DirectX.Direct3D.Sprite sprite, string text, Rectangle rect, DrawTextFormat format, Color color)
        {
            return myFont.DrawText(sprite, text, rect, format, color);
        }
        

    }
}
