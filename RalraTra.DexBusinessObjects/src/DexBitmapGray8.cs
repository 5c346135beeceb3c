using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using System.Drawing;

namespace RalraTra.DexBusinessObjects
{
    /// <summary>
    /// This is really an Indexed8 image but with a gray8 color table. We do this because a gray scale x-ray
    /// looks better than the Identity colors.
    /// </summary>
    class DexBitmapGray8 : DexBitmapBase
    {
        public DexBitmapGray8(BitmapSource bmp)
            : base(bmp, 8)
        {
            // An empty rectangle copies the whole image into the base buffer, using the base
            // class's stride and buffer size.
            bmp.CopyPixels
            (
                Int32Rect.Empty,
                base.Scan,
                base._bfrSize,
                base.Stride
            );
        }

        /// <summary>
        /// Builds the image over pixel data given by address, with no format check on it.
        /// </summary>
        public DexBitmapGray8(System.Drawing.Size size, int stride, IntPtr scan)
            : base(size, stride, scan)
        {
        }

        public override int BitsPerPixel { get { return 8; } }

        public override bool IsGray { get { return true; } }

        protected override System.Windows.Media.PixelFormat GetPixelFormat()
        {
            return PixelFormats.Gray8;
        }

        protected override System.Drawing.Imaging.PixelFormat GetGdiPixelFormat()
        {
            // GDI has no 8-bit gray format, so it uses indexed 8 bits, which relies on the gray
            // color table.
            return System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
        }
    }
} //  End RalraTra.DexBusinessObjects
