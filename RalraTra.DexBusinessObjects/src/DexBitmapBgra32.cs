/*
 * Wraps a 32-bit BGRA bitmap on the base pixel buffer and reports its depth, its colour status and
 * the matching WPF and GDI+ pixel formats.
 */
using System;
using System.Drawing;

namespace RalraTra.DexBusinessObjects {
/// <summary>
/// This class is an internal wrapper around BGRA-32 bitmaps.
/// </summary>
internal class DexBitmapBgra32 : DexBitmapBase {
	public DexBitmapBgra32(System.Windows.Media.Imaging.BitmapSource bmp)
		: base(bmp, 32) {
		// Int32Rect.Empty copies the whole image into the buffer at Scan, using the buffer size
		// and stride the base constructor set up.
		bmp.CopyPixels(System.Windows.Int32Rect.Empty, Scan, _bfrSize, Stride);
	}
    public DexBitmapBgra32(Size size, Int32 stride, IntPtr scan) : base(size, stride, scan) {
    }
    public override Int32 BitsPerPixel {
        get {
            return 32;
        }
    }
    public override bool IsGray {
        get {
            return false;
        }
    }
    protected override System.Windows.Media.PixelFormat GetPixelFormat() {
        return System.Windows.Media.PixelFormats.Bgra32;
    }
    protected override System.Drawing.Imaging.PixelFormat GetGdiPixelFormat() {
        // GDI+ 32bppArgb lays out each pixel in memory as B, G, R, A, the same byte order as WPF
        // Bgra32.
        return System.Drawing.Imaging.PixelFormat.Format32bppArgb;
    }
}
}
