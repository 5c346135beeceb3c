namespace RalraTra.BusinessObjects
{
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;

    using RalraTra.DataLayer;

    /// <summary>
    /// Decodes BMP data through System.Drawing and converts it to a WPF bitmap. The decoder owns
    /// the stream and disposes it after one load.
    /// </summary>
    internal class WPFBmpImageDecoder : IImageDecoder
    {
        // The file we are loaded from
        private readonly Stream _imageFile;

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(System.IntPtr hObject);

        public WPFBmpImageDecoder(Stream imageFile)
        {
            _imageFile = imageFile;
        }

        public BitmapSource LoadImage()
        {
            if (_imageFile == null)
            {
                return null;
            }
            
            using (Stream bmpStream = _imageFile)
            {
                // Convert to BitmapSource using some cumbersome (but functional) code.
                using (var image = new Bitmap(_imageFile))
                {
                    // The HBITMAP from GetHbitmap is a GDI handle that is released once the
                    // BitmapSource has been created, and the Bitmap is disposed.
                    System.IntPtr hBitmap = image.GetHbitmap();
                    try
                    {
                        BitmapSource source = Imaging.CreateBitmapSourceFromHBitmap(
                            hBitmap,
                            System.IntPtr.Zero,
                            Int32Rect.Empty,
                            BitmapSizeOptions.FromEmptyOptions());
                        // Freezing makes the bitmap read-only, so other threads can use it.
                        source.Freeze();

                        return source;
                    }
                    finally
                    {
                        DeleteObject(hBitmap);
                    }
                }
            }
        }
    
        public TwoDImageValues LoadImageValues()
        {
            // Bmp files don't have rescale values
            return null;
        }

        public void Dispose()
        {
            _imageFile.Dispose();
        }
    }
}
