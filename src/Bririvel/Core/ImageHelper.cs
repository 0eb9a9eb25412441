using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Bririvel.Core
{
    class ImageHelper
    {
        #region ImageToFile
        internal static void ImageToFile(Image origImage, ImageFormat imgFormat, string thumbFileName)
        {
            try
            {
                //Set a default scale
                float ratio;
                //Width of the scaled image inside the texture
                int thumbWidth;
                //Height of the scaled image inside the texture
                int thumbHeight;
                //Set the height and width of the texture
                int maxThumbWidth = Properties.Settings.Default.TextureSize;
                int maxThumbHeight = Properties.Settings.Default.TextureSize;
                //Test to see if the image is being scaled by width or height, and adjust accordingly
                if (origImage.Width > origImage.Height)
                {
                    thumbWidth = maxThumbWidth;
                    ratio = (float)maxThumbWidth / (float)origImage.Width;
                    thumbHeight = System.Convert.ToInt32(origImage.Height * ratio);
                }
                else
                {
                    thumbHeight = maxThumbHeight;
                    ratio = (float)maxThumbHeight / (float)origImage.Height;
                    thumbWidth = System.Convert.ToInt32(origImage.Width * ratio);
                }

                //Create the new image object using a the axises we retrieved from the settings
                //(an indexed format, as GIF's, takes no graphics context, so it is drawn in 32 bits)
                Image thumb = new Bitmap(maxThumbWidth, maxThumbHeight,
                    (origImage.PixelFormat & PixelFormat.Indexed) != 0 ? PixelFormat.Format32bppArgb : origImage.PixelFormat);
                //Get a graphics context
                Graphics graphic = Graphics.FromImage(thumb);
                //Define some higher quality settings for our image context
                graphic.CompositingQuality = CompositingQuality.HighQuality;
                graphic.SmoothingMode = SmoothingMode.HighQuality;
                graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;
                //Create the rectangle
                Rectangle rectangle = new Rectangle((maxThumbWidth - thumbWidth) / 2, (maxThumbHeight - thumbHeight) / 2,
                    thumbWidth, thumbHeight);
                graphic.DrawImage(origImage, rectangle);

                //Save the image to the appropriate location using the format we want
                thumb.Save(thumbFileName.Replace('\\', System.IO.Path.DirectorySeparatorChar), imgFormat);
                graphic.Dispose();
                thumb.Dispose();

                //If everything works, cleanup
                origImage.Dispose();
            }
            catch
            { }
        }
        #endregion

    }
}
