// Stand-in for Managed DirectX (Microsoft.DirectX.Direct3D): a sprite batch that draws nothing.
using System;
using System.Drawing;

namespace Microsoft.DirectX.Direct3D
{
    /// <summary>
    /// Draw2D renders nothing and the device is ignored, unlike Managed DirectX, which renders
    /// through it.
    /// </summary>
    public class Sprite : IDisposable
    {
        public Sprite(Device device)
        {
            Transform = Matrix.Identity;
        }

        public Matrix Transform { get; set; }

        public void Begin(SpriteFlags flags)
        {
        }

        public void End()
        {
        }

        public void Draw2D(Texture srcTexture, PointF rotationCenter, float rotationAngle, PointF position, Color color)
        {
        }

        public void Draw2D(Texture srcTexture, Rectangle srcRectangle, SizeF destinationSize, PointF position, Color color)
        {
        }

        public void Dispose()
        {
        }
    }
}
