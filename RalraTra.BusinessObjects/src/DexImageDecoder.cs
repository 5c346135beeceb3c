/*
 * Reads an image file through the native Xfile library under a shared lock and turns the unmanaged
 * result into a WPF BitmapSource, freeing the native image afterwards.
 */
namespace RalraTra.BusinessObjects
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public class DexImageDecoder : XfileImageDecoder
    {
        public DexImageDecoder(string path)
            : base(path)
        {
        }

        public override BitmapSource LoadImage()
        {
            lock (_XfileLock)
            {
                // A zero pointer means the native read failed, and the caller then gets null
                // rather than an exception.
                IntPtr image = XfileMethods.XfileReadImg(_path);
                if (image == IntPtr.Zero)
                {
                    return null;
                }

                try
                {
                    XfileMethods.XfileReleaseBuffers();

                    // Create a bitmap from bitmap data
                    var bitmap = (IMG)Marshal.PtrToStructure(image, typeof(IMG));
                    // Gray images map to one byte per pixel; all others are read as 24-bit BGR.
                    var format = PixelFormats.Gray8;
                    if (!bitmap.IsGray)
                    {
                        format = PixelFormats.Bgr24;
                    }

                    // WBys is used as the row stride, so the buffer size is WBys times Height: for
                    // example, a WBys of 300 and a Height of 50 give 15000 bytes.
                    return BitmapSource.Create(
                        bitmap.Width,
                        bitmap.Height,
                        96,
                        96,
                        format,
                        null,
                        bitmap.Data,
                        bitmap.WBys * bitmap.Height,
                        bitmap.WBys);
                }
                finally
                {
                    XfileMethods.XfileFreeImg(image);
                }
            }
        }
    }
}
