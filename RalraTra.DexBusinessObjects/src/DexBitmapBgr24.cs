/*
 * Wraps an uncompressed 24-bit BGR bitmap held in a buffer that the base class addresses through
 * Scan and Stride.
 */
using System;
using System.Drawing;

namespace RalraTra.DexBusinessObjects {
/// <summary>
/// This class is an internal wrapper around BGR-24 bitmaps.
/// </summary>
internal class DexBitmapBgr24 : DexBitmapBase {
	public DexBitmapBgr24(System.Windows.Media.Imaging.BitmapSource bmp)
		: base(bmp, 24) {
		// Int32Rect.Empty copies the whole source image into the Scan buffer, and the buffer size
		// and Stride bound the write.
		bmp.CopyPixels(System.Windows.Int32Rect.Empty, Scan, _bfrSize, Stride);
	}
    public DexBitmapBgr24(Size size, Int32 stride, IntPtr scan) : base(size, stride, scan) {
    }
    public override Int32 BitsPerPixel {
        get {
            return 24;
        }
    }
    public override bool IsGray {
        get {
            return false;
        }
    }
    protected override System.Windows.Media.PixelFormat GetPixelFormat() {
        return System.Windows.Media.PixelFormats.Bgr24;
    }
    protected override System.Drawing.Imaging.PixelFormat GetGdiPixelFormat() {
        // GDI+ Format24bppRgb stores its bytes in blue, green, red order, so it matches Bgr24
        // without any byte swap.
        return System.Drawing.Imaging.PixelFormat.Format24bppRgb;
    }
}
}
