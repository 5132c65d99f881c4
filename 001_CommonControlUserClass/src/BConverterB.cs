/*
 * Static helpers that turn a System.Drawing Bitmap into WPF image objects. One encodes the bitmap
 * to an in-memory stream and decodes that as a frozen BitmapImage. The other wraps a GDI bitmap
 * handle, copies it into a BitmapSource and then frees the handle with gdi32 DeleteObject.
 */
using System;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Drawing;

namespace CommonControl.UserClass
{
    public static class BConverterB
    {
        /// <summary>
        /// Releases the GDI handle that GetHbitmap creates. Without it, each conversion would keep
        /// one GDI object alive.
        /// </summary>
        [DllImport("gdi32")]
        private static extern int DeleteObject(IntPtr o);

        public static BitmapImage BitmapToBitmapImage(Bitmap bitmap)
        {
            BitmapImage bitmapImage = new BitmapImage();
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Bitmaps built in memory report MemoryBmp as their RawFormat, which has no
                    // encoder, so those are saved as PNG. Bitmaps loaded from files keep their
                    // original format.
                    bitmap.Save(ms, bitmap.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.MemoryBmp.Guid ? System.Drawing.Imaging.ImageFormat.Png : bitmap.RawFormat);  // 也可以使用png等等 

                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = ms;
                    // Optimization to avoid storing both the memory stream and bitmap
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.EndInit();
                    // Freezing makes the image read-only, so it can be used from threads other
                    // than the one that created it.
                    bitmapImage.Freeze();
                }
            }
            catch
            {
                // ignored
            }
            // If saving or decoding fails, the caller gets an uninitialised BitmapImage rather
            // than null.
            return bitmapImage;
        }

        /// <summary>
        /// Bitmap to BitmapSource
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static BitmapSource BitmapToBitmapSource(Bitmap bitmap)
        {
            try
            {
                BitmapSource bitmapSource;

                IntPtr hBitmap = bitmap.GetHbitmap();
                // Int32Rect.Empty takes the whole bitmap. The resulting source no longer needs
                // hBitmap, so the handle can be deleted right after.
                bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(
                        hBitmap, IntPtr.Zero, Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

                DeleteObject(hBitmap);

                return bitmapSource;
            }
            catch
            {
                return null;
            }
        }
    }
}
