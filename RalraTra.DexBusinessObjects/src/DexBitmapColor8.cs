using System;
using System.Runtime.InteropServices;

using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RalraTra.DexBusinessObjects
{
    /// <summary>
    /// Support for the special case of palette converting a Bgr24 image
    /// (i.e. color TIF with interleaved R, G, B pixels!!). 
    /// </summary>
    /// 
    /// <remarks>
    /// Since the sample(s) don't determine how to convert straight RGB or BGR to 
    /// anything other than either Gray8 or Bgr32, we'll be nice and create a
    /// full color image when the palette isn't a grayscale one.
    /// 
    /// TIFFs and BmpBitmapDecoders (in particular) don't fit neatly into a
    /// one-paradigm world. I've already handled three different and inconsistent 
    /// parameter orders for bitmap pixel data, not to mention reversed RGB
    /// orders! Gah!
    /// </remarks>
    static class DexBitmapColor8
    {
        /// <summary>
        /// Chooses grayscale output when the palette is grayscale and full-colour Bgr24 otherwise.
        /// </summary>
        public static DexBitmapBase Create(BitmapSource bmp)
        {
            // If this is actually a grayscale image, treat it specially...
            bool is_gray = DexBitmapBase.IsGrayScale(bmp.Palette);

            if (!is_gray)
                return CreateColor(bmp);
            else
                return CreateGrayscale(bmp);
        }

        private static DexBitmapBase CreateColor(BitmapSource bmp)
        {
            int new_stride = DexBitmapBase.CalculateStride(bmp.PixelWidth, 24);
            return new DexBitmapBgr24(DexBitmap.Size(bmp), new_stride, TransformPixelsToColor(new_stride, bmp));
        }

        private static IntPtr TransformPixelsToColor(int stride, BitmapSource bmp)
        {
            // The buffer is sized for 24-bit rows so the 8-bit indices can be expanded to three
            // bytes in place without a second array.
            int cb_new_buf = stride * bmp.PixelHeight; // Don't trim the high-order byte(s)...
            byte[] pixelset = new byte[cb_new_buf];
            // Copying the 8-bit source with the wider 24-bit stride leaves each row's indices at
            // the start of its row with unused space after them.
            bmp.CopyPixels(System.Windows.Int32Rect.Empty, pixelset, stride, 0);

            for (int cy = 0; cy < bmp.PixelHeight; cy++)
            {
                int i_row_src = cy * stride;

                // Right to left is required: pixel cx writes bytes 3cx to 3cx+2, which are at or
                // beyond index cx, so indices still to be read at lower positions are never
                // overwritten. For cx = 2, bytes 6 to 8 are written while index 2 is read.
                for (int cx = bmp.PixelWidth-1; cx >= 0; --cx)
                {
                    // Scan pixel data backwards, since we're expanding the buffer...
                    int i_pixel = i_row_src + (cx * 3);
                    int i_index = i_row_src + cx;

                    Color src = bmp.Palette.Colors[pixelset[i_index]];

                    // Bytes are written in B, G, R order to match Bgr24 layout.
                    pixelset[i_pixel]   = src.B;
                    pixelset[i_pixel+1] = src.G;
                    pixelset[i_pixel+2] = src.R;
                    // Note we will not copy the Alpha byte...
                }
            }

            // Unmanaged memory is handed to the new bitmap; this method does not free it.
            IntPtr ptr_gray = Marshal.AllocHGlobal(cb_new_buf);
            Marshal.Copy(pixelset, 0, ptr_gray, cb_new_buf);

            return ptr_gray;
        }


        private static DexBitmapBase CreateGrayscale(BitmapSource bmp)
        {
            int new_stride = DexBitmapBase.CalculateStride(bmp.PixelWidth, 8);

            //NOTE: Some TIF grayscale images don't have a palette! [This is OBE but still true.]
            if (bmp.Palette != null)
                return new DexBitmapGray8(DexBitmap.Size(bmp), new_stride, TransformPixelsToGray(new_stride, bmp)); 
            else
                return new DexBitmapGray8(bmp);
        }

        private static IntPtr TransformPixelsToGray(int stride, BitmapSource bmp)
        {
            int cb_new_buf = stride * bmp.PixelHeight; // No expansion or shrinkage...
            byte[] pixelset = new byte[cb_new_buf];
            bmp.CopyPixels(System.Windows.Int32Rect.Empty, pixelset, stride, 0);

            byte[] palette_xform = CalculateGrayPaletteTransform(bmp);

            for (int cy = 0; cy < bmp.PixelHeight; cy++)
            {
                int i_row_src = cy * stride;

                for (int cx = 0; cx < bmp.PixelWidth; cx++)
                {
                    int i_pixel = i_row_src + cx;

                    // Transform the pixel in place and overwrite(!) the palette index...
                    pixelset[i_pixel] = palette_xform[pixelset[i_pixel]];
                }
            }

            IntPtr ptr_gray = Marshal.AllocHGlobal(cb_new_buf);
            Marshal.Copy(pixelset, 0, ptr_gray, cb_new_buf);

            return ptr_gray;
        }

        #region Color Conversion Support Methods...

        private static byte[] CalculateGrayPaletteTransform(BitmapSource bmp)
        {
            int cColors = bmp.Palette.Colors.Count;
            byte[] palette_xform = new byte[cColors];

            for (int i = 0; i < cColors; i++)
            {
                palette_xform[i] = ConvertToGray(bmp.Palette.Colors[i]);
            }

            return palette_xform;
        }

        private static byte ConvertToGray(Color color)
        {
            // From 'http://en.wikipedia.org/wiki/Grayscale#Colorimetric_.28luminance-preserving.29_conversion_to_grayscale'
            //   Gray = (Red * 0.299) + (Green * 0.587) + (Blue * 0.114)
            // Scaling by 299/587/114, but we can only divide by 1,000...
            return (byte)((color.R * 299 + color.G * 587 + color.B * 114) / 1000);
        }

        #endregion
    }
}
