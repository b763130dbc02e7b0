/*
 * Converts an image file into a new 1-bit indexed bitmap of the same size and resolution, setting
 * each pixel by a brightness threshold. The source bitmap is disposed on return, so the caller
 * owns only the returned bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace ImgExt
{
    internal static class Tiff
    {
        public static Bitmap GetBitonalImg(String file)
        {
            using (Bitmap source = new Bitmap(file))
            {
                Bitmap target = new Bitmap(source.Width, source.Height, PixelFormat.Format1bppIndexed);
                target.SetResolution(source.HorizontalResolution, source.VerticalResolution);
                Rectangle rect = new Rectangle(0, 0, source.Width, source.Height);
                BitmapData data = target.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
                byte[] row = new byte[data.Stride];
                for (int y = 0; y < source.Height; y++)
                {
                    Array.Clear(row, 0, row.Length);
                    for (int x = 0; x < source.Width; x++)
                    {
                        // Pixels with brightness of 0.5 or more set their bit, packed
                        // most-significant first: x = 10 lands in byte 1 under mask 0x20.
                        if (source.GetPixel(x, y).GetBrightness() >= 0.5f)
                        {
                            row[x >> 3] |= (byte)(0x80 >> (x & 7));
                        }
                    }
                    // The row is cleared before each line and copied at the full stride, so
                    // padding bytes past the last pixel stay zero.
                    Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                }
                target.UnlockBits(data);
                return target;
            }
        }
    }
}
