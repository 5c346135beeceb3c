using System;
using System.Drawing;

namespace RalraTra.DexBusinessObjects {
/// <summary>
/// This class is an internal wrapper around Gray16/Gray8 bitmaps, both image types are Grayscale gradient.
/// We use a Gray16 image as 2-byte per pixel buffer to create the bitmaps 
/// it is assumed that it does not matter wether the bitmaps to be converted is a 'real' Gray16 image.
/// </summary>
internal class DexBitmapGray16 : DexBitmapBase {
	/// <summary>
	/// Always ends up as an 8-bit image, whatever the source depth; the source is read as 16 bits
	/// per pixel.
	/// </summary>
	public DexBitmapGray16(System.Windows.Media.Imaging.BitmapSource bmp)
		: base(DexBitmap.Size(bmp), DexBitmapBase.CalculateStride(bmp.PixelWidth, 8),
		       ConvertScanDataTo8Bpp(bmp)) {
	}
    public DexBitmapGray16(Size size, Int32 stride, IntPtr scan)
        : base(size, DexBitmapBase.CalculateStride(size.Width, 8), ConvertScanDataTo8Bpp(size, stride, scan)) {
    }
    public override Int32 BitsPerPixel {
        get {
            return 8;
        }
    }
    public override bool IsGray {
        get {
            return true;
        }
    }
    private static IntPtr ConvertScanDataTo8Bpp(System.Windows.Media.Imaging.BitmapSource bmp) {
    	var size = DexBitmap.Size(bmp);
    	var stride16 = DexBitmapBase.CalculateStride(size.Width, 16);
    	var bfrSize16 = stride16 * size.Height;
    	var pixelData16 = new byte[bfrSize16];
    	bmp.CopyPixels(pixelData16, stride16, 0);
    
    	return ConvertScanDataTo8Bpp(size, stride16, pixelData16);
    }
    /// <summary>
    /// Converts a Gray-16-bit-depth bitmap to a Gray-8-bit-depth bitmap.
    /// </summary>
    /// <param name='size'>
    /// Size of the image in pixels.
    /// </param>
    /// <param name='stride16'>
    /// Stride of gray-16-image used.
    /// </param>
    /// <param name='scan'>
    /// Pointer to bitmap data.
    /// </param>
    private static IntPtr ConvertScanDataTo8Bpp(Size size, Int32 stride16, IntPtr scan)
    {
        // The scan pointer must address at least stride16 * height readable bytes.
        Int32 bfrSize16 = stride16 * size.Height;
        var pixelData16 = new byte[bfrSize16];
        System.Runtime.InteropServices.Marshal.Copy(scan, pixelData16, 0, bfrSize16);
        return ConvertScanDataTo8Bpp(size, stride16, pixelData16);
    }
    /// <summary>
    /// Converts a Gray-16-bit-depth bitmap to a Gray-8-bit-depth bitmap.
    /// </summary>
    /// <param name='size'>
    /// Size of the image in pixels.
    /// </param>
    /// <param name='stride16'>
    /// Stride of gray-16-image used.
    /// </param>
    /// <param name='pixelData16'>
    /// Bitmap data.
    /// </param>
    /// <remarks>
    /// Conversion is inplace.
    /// </remarks>
    private static IntPtr ConvertScanDataTo8Bpp(Size size, Int32 stride16, byte[] pixelData16) {
        // For a width of 3, the 8-bit stride is smaller than the 16-bit stride, so each 8-bit row
        // fits inside the space of its 16-bit row.
        var stride8 = DexBitmapBase.CalculateStride(size.Width, 8);
        var bfrSize8 = stride8 * size.Height;
        // The result of the pixel copy is not put in a different buffer, but in fact we use the 16-bit-buffer for the 8-bit data.
        for (var iRow = 0; iRow < size.Height; ++iRow) {
                var rowOffs16 = iRow * stride16;
                var rowOffs8 = iRow * stride8;
                for (var iCol = 0; iCol < size.Width; ++iCol) {
                    // Keeps only the high byte of each little-endian 16-bit sample, so 0x12AB
                    // becomes 0x12. The 8-bit row never overtakes the 16-bit row it reads from, so
                    // writing into the same buffer is fine.
                    pixelData16[rowOffs8 + iCol] = pixelData16[rowOffs16 + iCol * 2 + 1];
                }
            }
        // The caller owns this unmanaged block and must free it; only the first bfrSize8 bytes of
        // the reused buffer hold 8-bit data.
        var scan8 = System.Runtime.InteropServices.Marshal.AllocHGlobal(bfrSize8);
        System.Runtime.InteropServices.Marshal.Copy(pixelData16, 0, scan8, bfrSize8);
        return scan8;
    }
    protected override System.Windows.Media.PixelFormat GetPixelFormat() {
        return System.Windows.Media.PixelFormats.Gray8;
    }
    protected override System.Drawing.Imaging.PixelFormat GetGdiPixelFormat() {
        // Undefined means no GDI format is given for the 8-bit gray image.
        return System.Drawing.Imaging.PixelFormat.Undefined;
    }
}
}
