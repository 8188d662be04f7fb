// Stand-in for SkiaSharp.Views.Desktop's ToBitmap extension (package not served): a
// System.Drawing.Bitmap with the same pixels, alpha kept.
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace SkiaSharp.Views.Desktop
{
    public static class Extensions
    {
        public static Bitmap ToBitmap(this SKBitmap skiaBitmap)
        {
            var bitmap = new Bitmap(skiaBitmap.Width, skiaBitmap.Height, PixelFormat.Format32bppArgb);
            if (skiaBitmap.Width == 0 || skiaBitmap.Height == 0)
                return bitmap;
            // SKColor holds unpremultiplied ARGB as a uint, the layout of Format32bppArgb.
            SKColor[] pixels = skiaBitmap.Pixels;
            int[] argb = new int[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
                argb[i] = (int)(uint)pixels[i];
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < bitmap.Height; y++)
                Marshal.Copy(argb, y * bitmap.Width, data.Scan0 + y * data.Stride, bitmap.Width);
            bitmap.UnlockBits(data);
            return bitmap;
        }
    }
}
