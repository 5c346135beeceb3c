/*
 * Wraps WPF and GDI+ images in DexBitmapBase subclasses chosen by pixel format or bit depth, and
 * converts them back to BitmapSource. Every entry point returns null for a null image or for a
 * format it does not handle. GDI+ bitmaps go through a temporary GDI handle into a BitmapSource
 * and then through the same format dispatch.
 */
using System;
using RalraTra.DataLayer;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace RalraTra.DexBusinessObjects
{
    public static class DexBitmap
    {
        /// <summary>
        /// Releases the GDI bitmap handle that Bitmap.GetHbitmap allocates, which the garbage
        /// collector does not free.
        /// </summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Picks the wrapper class from the source's exact pixel format. Indexed8 goes through a
        /// factory method rather than a constructor. Any other format, such as Bgr32 or Pbgra32,
        /// returns null instead of being converted.
        /// </summary>
        public static DexBitmapBase Create(BitmapSource bmp)
        {
            if (bmp == null)
                return null;
            else if (bmp.Format == PixelFormats.Gray8)
            {
                return new DexBitmapGray8(bmp);
            }
            else if (bmp.Format == PixelFormats.Bgr24)
            {
                return new DexBitmapBgr24(bmp);
            }
            else if (bmp.Format == PixelFormats.Bgra32)
            {
                return new DexBitmapBgra32(bmp);
            }
            else if (bmp.Format == PixelFormats.Gray16)
            {
                return new DexBitmapGray16(bmp);
            }
            else if (bmp.Format == PixelFormats.Indexed8)
            {
                return DexBitmapColor8.Create(bmp);
            }
            else if (bmp.Format == PixelFormats.Indexed4)
            {
                return new DexBitmapColor4(bmp);
            }
            else if (bmp.Format == PixelFormats.Indexed1)
            {
                return new DexBitmapColor1(bmp);
            }
            else
                return null;
        }

        public static DexBitmapBase Create(Bitmap bmp)
        {
            if (bmp == null)
                return null;

            // GetHbitmap creates a new GDI object on each call, so it must be freed here.
            IntPtr hBitmap = bmp.GetHbitmap();
            try
            {
                return Create(Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, new Int32Rect(0, 0, bmp.Width, bmp.Height), BitmapSizeOptions.FromEmptyOptions()));
            }
            finally
            {
                // Runs even if the conversion throws, so the GDI handle does not leak.
                DeleteObject(hBitmap);
            }
        }

        /// <summary>
        /// This is used by database upgrades
        /// </summary>
        public static DexBitmapBase Create(int width, int height, int bitsPerPixel, bool isGray, int stride, IntPtr scan)
        {
            // Only bitsPerPixel picks the wrapper. Eight bits always becomes a gray image, and any
            // depth not listed returns null.
            System.Drawing.Size size = new System.Drawing.Size(width, height);

            switch (bitsPerPixel)
            {
                case 1: return new DexBitmapColor1(size, stride, scan);
                case 4: return new DexBitmapColor4(size, stride, scan);
                case 8: return new DexBitmapGray8(size, stride, scan);
                case 16: return new DexBitmapGray16(size, stride, scan);
                case 24: return new DexBitmapBgr24(size, stride, scan);
                case 32: return new DexBitmapBgra32(size, stride, scan);
            }

            return null;
        }

        /// <summary>
        /// This is used by CheckDeviceLib and Amalgaimager Doctor's Console.
        /// </summary>
        public static DexBitmapBase Create(BitmapSource bmp, Func<Bitmap> onErrorImg)
        {
            // The fallback delegate is called only when bmp is null. If the fallback itself
            // returns null, the result is null.
            return bmp == null ? Create(onErrorImg()) : Create(bmp);
        }

        public static BitmapSource ToBitmapSource(DexBitmapBase bmp)
        {
            if (bmp == null)
            {
                return null;
            }
            
            return bmp.ToBitmapSource();
        }

        public static System.Drawing.Size Size(this BitmapSource bmp)
        {
            // Uses pixel dimensions, not WPF device-independent units, so DPI does not change the
            // size.
            return new System.Drawing.Size(bmp.PixelWidth, bmp.PixelHeight);
        }
        
    }
} //  End RalraTra.DexBusinessObjects
