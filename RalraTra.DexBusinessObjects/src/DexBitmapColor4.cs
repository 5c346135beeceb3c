/*
 * Holds a 4-bit indexed bitmap copied from a WPF source, keeps its palette, and decides once at
 * construction whether that palette is gray.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Size = System.Drawing.Size;

namespace RalraTra.DexBusinessObjects
{
    /// <summary>
    /// 4-bit indexed bitmap; its palette determines whether it is treated as grayscale.
    /// </summary>
    internal class DexBitmapColor4 : DexBitmapBase
    {
        /// <summary>
        /// Only the BitmapSource constructor computes this; the size, stride and pointer
        /// constructor leaves it false.
        /// </summary>
        private readonly bool _isGray;

        public DexBitmapColor4(BitmapSource bmp) : base(bmp, 4)
        {
            bmp.CopyPixels(
                System.Windows.Int32Rect.Empty,
                Scan,
                _bfrSize, Stride);

            // The palette is stored before the gray test reads it, and each 4-bit pixel value
            // indexes into it.
            Palette = bmp.Palette;
            _isGray = IsGrayScale(Palette);
        }

        public DexBitmapColor4(Size size, int stride, IntPtr scan) : base(size, stride, scan)
        {
        }

        public override int BitsPerPixel { get { return 4; } }
        public override bool IsGray { get { return _isGray; } }

        protected override System.Windows.Media.PixelFormat GetPixelFormat()
        {
            return PixelFormats.Indexed4;
        }

        protected override System.Drawing.Imaging.PixelFormat GetGdiPixelFormat()
        {
            return System.Drawing.Imaging.PixelFormat.Format4bppIndexed;
        }
    }
}
