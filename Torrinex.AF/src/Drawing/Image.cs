using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Torrinex.AF.Drawing
{
    public class Image
    {
        public static System.Drawing.Image GetThumbnail(System.Drawing.Bitmap bitimg, int maxWidth, int maxHeight)
        {
            System.Drawing.Size size = new System.Drawing.Size(0, 0);
            size.Height = bitimg.Height;
            size.Width = bitimg.Width;

            int dw = maxWidth;
            int dh = maxHeight;

            int clientWidth = maxWidth;
            int clientHeight = maxHeight;

            int difx = maxWidth;
            int dify = maxHeight;
            try
            {
                // Wider than the box's own shape: the width bounds the thumbnail, else the height does.
                if (bitimg.Width * maxHeight > bitimg.Height * maxWidth)
                {
                    if (bitimg.Width > dw)
                    {
                        difx = maxWidth;
                        dify = Convert.ToInt32((bitimg.Height * maxWidth) / bitimg.Width);
                    }
                    else
                    {
                        difx = bitimg.Width;
                        dify = bitimg.Height;
                    }
                }
                else
                {
                    if (bitimg.Height > dh)
                    {
                        dify = maxHeight;
                        difx = Convert.ToInt32((bitimg.Width * maxHeight) / bitimg.Height);
                    }
                    else
                    {
                        difx = bitimg.Width;
                        dify = bitimg.Height;
                    }
                }
            }
            catch
            {
            }

            dw = difx;
            dh = dify;

            return (System.Drawing.Image)bitimg.GetThumbnailImage(dw, dh, null, new IntPtr());
        }
    }
}
