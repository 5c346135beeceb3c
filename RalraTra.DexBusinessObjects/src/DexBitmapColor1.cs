/*
 * Represents a 1-bit indexed bitmap on top of DexBitmapBase. It either copies the pixels and
 * palette out of a WPF BitmapSource or wraps existing pixel memory with a black-and-white palette,
 * and it reports the matching WPF and GDI formats.
 */
using System;
using System.Drawing.Imaging;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Size = System.Drawing.Size;

namespace RalraTra.DexBusinessObjects
{
    internal class DexBitmapColor1 : DexBitmapBase
    {
        private readonly bool _isGray;

        public DexBitmapColor1(BitmapSource bmp) : base(bmp, 1)
        {
            // Int32Rect.Empty makes WPF copy the whole image into the base class's Scan buffer,
            // using its _bfrSize and Stride.
            bmp.CopyPixels(
                System.Windows.Int32Rect.Empty,
                Scan,
                _bfrSize, Stride);

            Palette = bmp.Palette;
            _isGray = IsGrayScale(Palette);
        }

        /// <summary>
        /// Wraps existing pixel memory, with a black-and-white palette and IsGray false.
        /// </summary>
        public DexBitmapColor1(Size size, int stride, IntPtr scan) : base(size, stride, scan)
        {
            Palette = BitmapPalettes.BlackAndWhite;
        }

        public override int BitsPerPixel { get { return 1; } }
        public override bool IsGray { get { return _isGray; } }

        protected override System.Windows.Media.PixelFormat GetPixelFormat()
        {
            return PixelFormats.Indexed1;
        }

        protected override System.Drawing.Imaging.PixelFormat GetGdiPixelFormat()
        {
            return System.Drawing.Imaging.PixelFormat.Format1bppIndexed;
        }
    }
}
