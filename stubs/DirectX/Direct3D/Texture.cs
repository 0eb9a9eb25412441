// Stand-in for Managed DirectX (Microsoft.DirectX.Direct3D): textures and surfaces that hold no
// pixels, only the size they were made with (a loaded image keeps the size of its file).
using System;
using System.Drawing;
using System.IO;

namespace Microsoft.DirectX.Direct3D
{
    public struct SurfaceDescription
    {
        public int Width;
        public int Height;
    }

    public class Surface : IDisposable
    {
        private SurfaceDescription description;

        internal Surface(int width, int height, bool isBackBuffer)
        {
            description.Width = width;
            description.Height = height;
            IsBackBuffer = isBackBuffer;
        }

        internal bool IsBackBuffer { get; private set; }

        public SurfaceDescription Description
        {
            get { return description; }
        }

        public void Dispose()
        {
        }
    }

    public class Texture : IDisposable
    {
        private int width;
        private int height;

        public Texture(Device device, int width, int height, int numLevels, Usage usage, Format format, Pool pool)
        {
            this.width = width;
            this.height = height;
        }

        // Takes the bitmap's size only, so the caller may dispose the bitmap right after.
        public Texture(Device device, Bitmap image, Usage usage, Pool pool)
            : this(device, image.Width, image.Height, 1, usage, Format.A8R8G8B8, pool)
        {
        }

        public static Texture FromBitmap(Device device, Bitmap image, Usage usage, Pool pool)
        {
            return new Texture(device, image, usage, pool);
        }

        // Each further mip level halves the size, down to 1.
        public SurfaceDescription GetLevelDescription(int level)
        {
            SurfaceDescription d;
            d.Width = Math.Max(1, width >> level);
            d.Height = Math.Max(1, height >> level);
            return d;
        }

        public Surface GetSurfaceLevel(int level)
        {
            SurfaceDescription d = GetLevelDescription(level);
            return new Surface(d.Width, d.Height, false);
        }

        public void Dispose()
        {
        }
    }

    public static class TextureLoader
    {
        // Reads the image file for its size; a missing or unreadable file throws, as the real
        // loader does. Backslashes become slashes off Windows, where Image.FromFile needs them.
        public static Texture FromFile(Device device, string srcFile)
        {
            if (Path.DirectorySeparatorChar != '\\')
                srcFile = srcFile.Replace('\\', '/');
            using (Image image = Image.FromFile(srcFile))
            {
                return new Texture(device, image.Width, image.Height, 1, Usage.None, Format.A8R8G8B8, Pool.Managed);
            }
        }
    }
}
