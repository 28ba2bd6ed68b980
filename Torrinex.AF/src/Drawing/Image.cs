/*
 * Shrinks a bitmap to fit within maxWidth by maxHeight while keeping its aspect ratio, and never
 * enlarges one that already fits.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Torrinex.AF.Drawing
{
    public class Image
    {
        public static System.Drawing.Image GetThumbnail(System.Drawing.Bitmap bitimg, int maxWidth, int maxHeight)
        {
            int thumbWidth = maxWidth;
            int thumbHeight = maxHeight;
            // If anything in the size logic throws, the box size itself is used, which may distort
            // the aspect ratio; a null bitmap then throws at GetThumbnailImage.
            try
            {
                // Wider than the box's own shape: the width bounds the thumbnail, else the height does.
                if (bitimg.Width * maxHeight > bitimg.Height * maxWidth)
                {
                    if (bitimg.Width > maxWidth)
                    {
                        thumbWidth = maxWidth;
                        // Example: 800x600 into a 200x200 box passes 800*200 > 600*200, so width
                        // becomes 200 and height 600*200/800 = 150.
                        thumbHeight = bitimg.Height * maxWidth / bitimg.Width;
                    }
                    else
                    {
                        thumbWidth = bitimg.Width;
                        thumbHeight = bitimg.Height;
                    }
                }
                else
                {
                    if (bitimg.Height > maxHeight)
                    {
                        thumbHeight = maxHeight;
                        thumbWidth = bitimg.Width * maxHeight / bitimg.Height;
                    }
                    else
                    {
                        thumbWidth = bitimg.Width;
                        thumbHeight = bitimg.Height;
                    }
                }
            }
            catch
            {
            }

            return bitimg.GetThumbnailImage(thumbWidth, thumbHeight, null, IntPtr.Zero);
        }
    }
}
