/*
 * Holds one unmanaged pixel buffer and converts it to and from other image forms: DexBitmap, GDI+
 * Bitmap, ImageData, preview strips, Img and Leadtools images. Resizing, bit-depth changes and
 * gray/color conversion copy the pixels into a temporary Leadtools image with CreateLeadtoolsImage
 * and run a Leadtools command on it. The result then either replaces this instance's buffer
 * through ConvertFromLeadtoolsImage or is wrapped in a new instance. Each export copies the
 * buffer, so callers never share Scan unless they use GetSafeScan or the public field. Painting
 * builds a temporary GDI+ bitmap on every call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Leadtools;
using Leadtools.Codecs;
using Leadtools.ImageProcessing;
using Leadtools.ImageProcessing.Color;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core.DEXISSpecific;
using RalraTra.Unified_Core.Properties;
using RalraTra.Unified_Core.WinAPI;
using RalraTra.Unified_Device_Interface;
using RalraTra.Unified_Device_Interface.v1;

namespace RalraTra.Unified_Core
{
    #region Raster Image

    /// <summary>
    /// Owns one unmanaged pixel buffer in Scan, allocated with AllocHGlobal and released by Dispose
    /// or the finalizer. Rows are packed with no padding, so Stride is always the row width in
    /// whole bytes, except when it is copied from a source.
    /// </summary>
    public unsafe class RasterImage : IDisposable
    {
        #region Constructors, Destructor

        /// <summary>
        /// The block returned by GetScanCopy becomes Scan, and FreeScan later releases it with
        /// FreeHGlobal.
        /// </summary>
        public RasterImage(DexBitmapBase dexBitmap)
        {
            this.Width = dexBitmap.Width;
            this.Height = dexBitmap.Height;
            this.BitsPerPixel = dexBitmap.BitsPerPixel;
            this.IsGray = dexBitmap.IsGray;
            this.Stride = dexBitmap.Stride;
            this.Scan = (byte*)dexBitmap.GetScanCopy();
        }

        public RasterImage(int width, int height, int bitsPerPixel, bool isGray)
        {
            this.Width = width;
            this.Height = height;
            this.BitsPerPixel = bitsPerPixel;
            this.IsGray = isGray;
            // Integer division gives bytes per pixel before multiplying, so 24 bpp at width 5
            // gives 15, while a depth below 8 gives 0.
            this.Stride = BitsPerPixel / 8 * Width;
            this.Scan = (byte*)Marshal.AllocHGlobal(Stride * Height);
            // AllocHGlobal does not clear memory, so the new image starts black only because of
            // this loop.
            for (int i = 0; i < Stride * Height; i++) Scan[i] = 0;
        }

        public RasterImage(Bitmap bitmap)
        {
            this.Width = bitmap.Width;
            this.Height = bitmap.Height;
            this.IsGray = false;
            switch (bitmap.PixelFormat)
            {
                case PixelFormat.Format1bppIndexed: BitsPerPixel = 1; break;
                case PixelFormat.Format4bppIndexed: BitsPerPixel = 4; break;
                // An 8-bit indexed bitmap counts as gray only if its palette is the identity ramp,
                // where entry i is (i, i, i) for all 256 entries.
                case PixelFormat.Format8bppIndexed:
                    {
                        BitsPerPixel = 8;
                        this.IsGray = true;
                        ColorPalette palette = bitmap.Palette;
                        for (int i = 0; i < 256; i++)
                        {
                            Color color = palette.Entries[i];
                            if (color.R != i || color.G != i || color.B != i)
                            {
                                this.IsGray = false;
                                break;
                            }
                        }
                    }
                    break;
                case PixelFormat.Format24bppRgb:
                // A 32bppRgb source is stored as 24 bpp. Its fourth byte per pixel is dropped by
                // the per-pixel copy below.
                case PixelFormat.Format32bppRgb: BitsPerPixel = 24; break;
                case PixelFormat.Format32bppArgb: BitsPerPixel = 32; break;
                default: throw new Exception(Resources.StringPixelFormatNotSupported);
            }
            // Rounds bits up to whole bytes, so 1 bpp at width 10 gives (10 + 7) / 8 = 2.
            Stride = (BitsPerPixel * Width + 7) / 8;
            Scan = (byte*)Marshal.AllocHGlobal(Stride * Height);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
            byte* pSrc = (byte*)data.Scan0;
            byte* pDst = Scan;
            if (bitmap.PixelFormat == PixelFormat.Format32bppRgb)
            {
                for (int y = 0; y < Height; y++, pSrc += data.Stride, pDst += Stride)
                {
                    // Copies the first 3 bytes of each 4-byte source pixel into the packed 3-byte
                    // slot at x * 3.
                    for (int x = 0; x < Width; x++) Kernel32.MoveMemory(pDst + x * 3, (int*)pSrc + x, 3);
                }
            }
            else
            {
                // The source advances by the locked data.Stride but only Stride bytes are copied,
                // so GDI+ row padding is left behind.
                for (int y = 0; y < Height; y++, pSrc += data.Stride, pDst += Stride)
                    Kernel32.MoveMemory(pDst, pSrc, Stride);
            }
            bitmap.UnlockBits(data);
        }

        /// <summary>
        /// Copies exactly Stride * Height bytes from Data, which must hold at least that many.
        /// </summary>
        public RasterImage(ImageData imageData)
        {
            this.Width = imageData.Width;
            this.Height = imageData.Height;
            this.BitsPerPixel = imageData.BitDepth;
            this.IsGray = imageData.IsGray;
            this.Stride = BitsPerPixel / 8 * Width;
            this.Scan = (byte*)Marshal.AllocHGlobal(Stride * Height);
            for (int i = 0; i < Stride * Height; i++) Scan[i] = imageData.Data[i];
        }

        /// <summary>
        /// Stitches preview strips into one 8-bit gray image. If previewType matches no case, Scan
        /// stays null and Width and Height stay 0.
        /// </summary>
        public RasterImage(PreviewType previewType, PreviewData[] previewData)
        {
            this.BitsPerPixel = 8;
            this.IsGray = true;
            switch (previewType)
            {
                case PreviewType.TopToBottom:
                    // Width comes from the first strip and the heights add up. Each strip's Width
                    // * Height bytes are appended in array order. Strips 100x10 and 100x20 give a
                    // 100x30 image with stride 100.
                    Width = previewData[0].Width;
                    foreach (PreviewData data in previewData) Height += data.Height;
                    Stride = BitsPerPixel / 8 * Width;
                    Scan = (byte*)Marshal.AllocHGlobal(Stride * Height);
                    int scanIndex = 0;
                    foreach (PreviewData data in previewData)
                        for (int i = 0; i < data.Width * data.Height; i++)
                            Scan[scanIndex++] = data.Data[i];
                    break;
                case PreviewType.BottomToTop:
                    Width = previewData[0].Width;
                    foreach (PreviewData data in previewData) Height += data.Height;
                    Stride = BitsPerPixel / 8 * Width;
                    Scan = (byte*)Marshal.AllocHGlobal(Stride * Height);
                    scanIndex = 0;
                    // Same layout as TopToBottom, but the last array element ends up at the top.
                    for (int d = previewData.Length - 1; d >= 0; d--)
                        for (int i = 0; i < previewData[d].Width * previewData[d].Height; i++)
                            Scan[scanIndex++] = previewData[d].Data[i];
                    break;
                case PreviewType.LeftToRight:
                    foreach (PreviewData data in previewData) Width += data.Width;
                    Height = previewData[0].Height;
                    Stride = BitsPerPixel / 8 * Width;
                    Scan = (byte*)Marshal.AllocHGlobal(Stride * Height);
                    // w is the column offset of the current strip. Looping from the last element
                    // means it lands at columns 0..: for widths 40 then 60, element 1 fills
                    // columns 0-59 and element 0 fills 60-99.
                    int w = 0;
                    for (int d = previewData.Length - 1; d >= 0; d--)
                    {
                        for (int j = 0; j < previewData[d].Height; j++)
                        {
                            scanIndex = Stride * j + w;
                            for (int i = 0; i < previewData[d].Width; i++)
                                Scan[scanIndex++] = previewData[d].Data[previewData[d].Width * j + i];
                        }
                        w += previewData[d].Width;
                    }
                    break;
                case PreviewType.RightToLeft:
                    foreach (PreviewData data in previewData) Width += data.Width;
                    Height = previewData[0].Height;
                    Stride = BitsPerPixel / 8 * Width;
                    Scan = (byte*)Marshal.AllocHGlobal(Stride * Height);
                    // Strips are placed in array order, so the first element is leftmost.
                    w = 0;
                    foreach (PreviewData data in previewData)
                    {
                        for (int j = 0; j < data.Height; j++)
                        {
                            scanIndex = Stride * j + w;
                            for (int i = 0; i < data.Width; i++)
                                Scan[scanIndex++] = data.Data[data.Width * j + i];
                        }
                        w += data.Width;
                    }
                    break;
                case PreviewType.TiffScanned:
                    // Only the last element is used. The others are ignored.
                    PreviewData tiffScanned = previewData[previewData.Length - 1];
                    Width = tiffScanned.Width;
                    Height = tiffScanned.Height;
                    Stride = BitsPerPixel / 8 * Width;
                    Scan = (byte*)Marshal.AllocHGlobal(Stride * Height);
                    for (int i = 0; i < Stride * Height; i++) Scan[i] = tiffScanned.Data[i];
                    break;
            }
        }

        public RasterImage(Img img)
        {
            this.Width = img.Width;
            this.Height = img.Height;
            this.BitsPerPixel = img.BitsPerPixel;
            this.IsGray = img.IsGray;
            // Takes the stride from WBys, so any row padding in the source is kept instead of
            // repacked.
            this.Stride = img.WBys;
            this.Scan = (byte*)Marshal.AllocHGlobal(Stride * Height);
            Kernel32.MoveMemory(GetSafeScan(), img.Data, Stride * Height);
        }

        /// <summary>
        /// Scan starts null, so the FreeScan inside ConvertFromLeadtoolsImage does nothing here.
        /// </summary>
        internal RasterImage(Leadtools.RasterImage rasterImage)
        {
            ConvertFromLeadtoolsImage(rasterImage);
        }

        /// <summary>
        /// Used by Clone, which fills every field itself.
        /// </summary>
        private RasterImage() { }

        ~RasterImage()
        {
            // FreeScan nulls Scan, so running after Dispose does not free the block twice.
            FreeScan();
        }

        public void Dispose()
        {
            FreeScan();
        }
        #endregion

        #region Create Images

        /// <summary>
        /// The pointer is valid only until Dispose, Resize, ChangeBPP or any other call that
        /// replaces the buffer.
        /// </summary>
        public IntPtr GetSafeScan() { return new IntPtr(Scan); }

        public DexBitmapBase CreateDexBitmap()
        {
            // A temporary copy is passed to DexBitmap.Create and released as soon as Create
            // returns. This instance's Scan is never handed over.
            IntPtr scan = Marshal.AllocHGlobal(Stride * Height);
            Kernel32.MoveMemory((byte*)scan, Scan, Stride * Height);
            DexBitmapBase dexBitmap = DexBitmap.Create(Width, Height, BitsPerPixel, IsGray, Stride, scan);
            Marshal.FreeHGlobal(scan);
            return dexBitmap;
        }

        public RasterImage Clone()
        {
            RasterImage rasterImage = new RasterImage();
            rasterImage.Width = this.Width;
            rasterImage.Height = this.Height;
            rasterImage.BitsPerPixel = this.BitsPerPixel;
            rasterImage.IsGray = this.IsGray;
            rasterImage.Stride = this.Stride;
            rasterImage.Scan = (byte*)Marshal.AllocHGlobal(Stride * Height);
            // A deep copy with the same stride, so padded layouts taken from an Img or DexBitmap
            // are kept.
            Kernel32.MoveMemory(rasterImage.Scan, this.Scan, Stride * Height);
            return rasterImage;
        }

        public RasterImage CreateColorCopy()
        {
            // Only gray images are accepted. The result is a new 24-bit BGR instance, and this one
            // is left unchanged.
            if (!IsGray) throw new Exception("Image is not Grayscale!");

            using (Leadtools.RasterImage rasterImage = CreateLeadtoolsImage())
            {
                ColorResolutionCommand colorResolution = new ColorResolutionCommand();
                colorResolution.BitsPerPixel = 24;
                colorResolution.Mode = ColorResolutionCommandMode.InPlace;
                colorResolution.Order = Leadtools.RasterByteOrder.Bgr;
                colorResolution.Run(rasterImage);
                // The new instance copies the rows out before the using block disposes the
                // Leadtools image.
                return new RasterImage(rasterImage);
            }
        }

        public RasterImage CreateGrayscaleCopy()
        {
            if (IsGray) throw new Exception("Image is not Color!");

            using (Leadtools.RasterImage rasterImage = CreateLeadtoolsImage())
            {
                ColorResolutionCommand colorResolution = new ColorResolutionCommand();
                // The conversion goes through 16-bit gray and is then reduced by
                // GrayscaleCommand(8), so the copy ends at 8 bits.
                colorResolution.BitsPerPixel = 16;
                colorResolution.Mode = ColorResolutionCommandMode.InPlace;
                colorResolution.Order = Leadtools.RasterByteOrder.Gray;
                colorResolution.Run(rasterImage);
                GrayscaleCommand grayscale = new GrayscaleCommand(8);
                grayscale.Run(rasterImage);
                return new RasterImage(rasterImage);
            }
        }

        public Bitmap CreateGdiPlusBitmap()
        {
            // 8 and 16 bpp both become 8bppIndexed, and any unlisted depth falls back to 24bppRgb.
            PixelFormat pixelFormat = PixelFormat.Format24bppRgb;
            switch (BitsPerPixel)
            {
                case 8:
                case 16: pixelFormat = PixelFormat.Format8bppIndexed; break;
                case 24: pixelFormat = PixelFormat.Format24bppRgb; break;
                case 32: pixelFormat = PixelFormat.Format32bppArgb; break;
            }
            Bitmap bitmap = new Bitmap(Width, Height, pixelFormat);
            // Only gray images get the identity ramp. A non-gray 8-bit image keeps the default
            // palette that GDI+ gives the bitmap.
            if (IsGray && pixelFormat == PixelFormat.Format8bppIndexed)
            {
                ColorPalette palette = bitmap.Palette;
                for (int i = 0; i < 256; i++) palette.Entries[i] = Color.FromArgb(i, i, i);
                bitmap.Palette = palette;
            }
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadWrite, bitmap.PixelFormat);
            byte* pSrc = Scan;
            byte* pDst = (byte*)bitmapData.Scan0;
            // Keeps the second byte of each 2-byte pixel, so bytes 0x34, 0x12 become 0x12,
            // matching CalculateHistogram. The x / 2 guard stops writes beyond the destination
            // row.
            if (BitsPerPixel == 16)
            {
                for (int y = 0; y < Height; y++, pSrc += Stride, pDst += bitmapData.Stride)
                {
                    for (int x = 1; x < Stride && x / 2 < bitmapData.Stride; x += 2) pDst[x / 2] = pSrc[x];
                }
            }
            else
            {
                // The destination advances by the bitmap's own stride, which GDI+ may pad to
                // 4-byte rows, while Stride bytes are copied.
                for (int y = 0; y < Height; y++, pSrc += Stride, pDst += bitmapData.Stride)
                    Kernel32.MoveMemory(pDst, pSrc, Stride);
            }
            bitmap.UnlockBits(bitmapData);
            return bitmap;
        }

        public Img CreateImg()
        {
            Img img;
            img.Width = this.Width;
            img.Height = this.Height;
            img.BitsPerPixel = this.BitsPerPixel;
            img.IsGray = this.IsGray;
            img.WBys = this.Stride;
            // Data is a fresh AllocHGlobal block that this class never frees.
            img.Data = Marshal.AllocHGlobal(Stride * Height);
            Kernel32.MoveMemory(img.Data, GetSafeScan(), Stride * Height);
            return img;
        }

        public void Paint(Graphics g, Rectangle dstRect, Rectangle srcRect, bool highQuality)
        {
            // A full GDI+ copy is built on every paint and disposed after drawing. The previous
            // interpolation mode is restored afterwards.
            using (Bitmap bitmap = CreateGdiPlusBitmap())
            {
                InterpolationMode mode = g.InterpolationMode;
                g.InterpolationMode = (highQuality) ? InterpolationMode.HighQualityBicubic : InterpolationMode.Default;
                g.DrawImage(bitmap, dstRect, srcRect, GraphicsUnit.Pixel);
                g.InterpolationMode = mode;
            }
        }

        public Rectangle Paint(Graphics g, Rectangle scaleRect, bool highQuality, ref Matrix m)
        {
            SizeF svp = new SizeF(scaleRect.Width, scaleRect.Height);
            SizeF img = new SizeF(Width, Height);
            float scale;
            // Fits the whole image inside scaleRect and centres it. For a 400x300 target and an
            // 800x400 image, 400/800*400 = 200 <= 300, so scale is 0.5: drawn 400x200 and offset
            // by (0, 50).
            if (svp.Width / img.Width * img.Height <= svp.Height)
                scale = svp.Width / img.Width;
            else scale = svp.Height / img.Height;
            // The caller's matrix is reset and filled with this image-to-viewport mapping:
            // translation, then scale. Callers can use it to map points, for example from the
            // mouse, but it excludes scaleRect's own X and Y.
            m.Reset();
            m.Translate((svp.Width - img.Width * scale) / 2, (svp.Height - img.Height * scale) / 2);
            m.Scale(scale, scale);
            Rectangle srcRect = Rectangle.Ceiling(new RectangleF(0, 0, img.Width, img.Height));
            // scaleRect's origin is added here, so the returned rectangle is in the Graphics'
            // coordinates.
            Rectangle dstRect = Rectangle.Ceiling(new RectangleF(scaleRect.X + m.OffsetX, scaleRect.Y + m.OffsetY, img.Width * scale, img.Height * scale));
            Paint(g, dstRect, srcRect, highQuality);
            return dstRect;
        }

        public void Paint(Graphics g, Rectangle scaleRect, bool highQuality)
        {
            // Used when the caller needs no mapping. The matrix is disposed in finally even if
            // drawing throws.
            Matrix matrix = new Matrix();
            try
            {
                Paint(g, scaleRect, highQuality, ref matrix);
            }
            finally { matrix.Dispose(); }
        }
        #endregion

        #region Resizing / Changing BPP

        public void Resize(int newWidth, int newHeight)
        {
            using (Leadtools.RasterImage rasterImage = CreateLeadtoolsImage())
            {
                // Bicubic resampling runs on a temporary Leadtools copy, whose result then
                // replaces this buffer and its dimensions.
                SizeCommand size = new SizeCommand(newWidth, newHeight, RasterSizeFlags.Bicubic);
                size.Run(rasterImage);
                ConvertFromLeadtoolsImage(rasterImage);
            }
        }

        public double ResizeToMaxThumbnail()
        {
            double maxThumbnailScale = CalculateMaxThumbnailScale();
            // The products are truncated to int, so the new size can be one pixel smaller than the
            // exact scale.
            Resize((int)(maxThumbnailScale * Width), (int)(maxThumbnailScale * Height));
            return maxThumbnailScale;
        }

        public double CalculateMaxThumbnailScale()
        {
            // Picks the smaller of the two ratios that fit 320x240, capped at 1 so images are
            // never enlarged. For 1600x900, 0.2 beats 0.267, giving 320x180.
            double maxX = 320.0 / Width;
            double maxY = 240.0 / Height;
            if (maxX > maxY) maxX = maxY;
            if (maxX > 1) maxX = 1;
            return maxX;
        }

        public void ChangeBPP(int newBPP, Leadtools.RasterByteOrder newByteOrder)
        {
            using (Leadtools.RasterImage rasterImage = CreateLeadtoolsImage())
            {
                ColorResolutionCommand colorResolution = new ColorResolutionCommand();
                colorResolution.BitsPerPixel = newBPP;
                colorResolution.Mode = ColorResolutionCommandMode.InPlace;
                colorResolution.Order = newByteOrder;
                // The converted image replaces this buffer. IsGray is recomputed from the result's
                // grayscale mode.
                colorResolution.Run(rasterImage);
                ConvertFromLeadtoolsImage(rasterImage);
            }
        }

        public RasterImage ExtractRectangle(Rectangle rect)
        {
            // The rectangle is clipped to the image first. With no overlap it becomes empty, and
            // the row loop never runs.
            rect.Intersect(new Rectangle(0, 0, Width, Height));
            RasterImage rasterImage = new RasterImage(rect.Width, rect.Height, BitsPerPixel, IsGray);
            // Byte offset of the top-left corner. For 24 bpp at (10, 5) with stride 300, this is
            // 10 * 3 + 5 * 300 = 1530.
            byte* pSrc = Scan + rect.Left * BitsPerPixel / 8 + rect.Top * Stride;
            byte* pDst = rasterImage.Scan;
            for (int y = rect.Top; y < rect.Bottom; y++, pSrc += Stride, pDst += rasterImage.Stride)
                Kernel32.MoveMemory(pDst, pSrc, rasterImage.Stride);
            return rasterImage;
        }
        #endregion

        #region Histogram

        public int[] CalculateHistogram()
        {
            int[] hist = new int[256]; //hisotgram range for either 8 bpp grey and 16bpp grey are [0 255]
            switch (BitsPerPixel)
            {
                case 8: for (int i = 0; i < Stride * Height; i++) hist[Scan[i]]++; break;
                // Counts only the second byte of each 2-byte pixel, the high byte of a little-endian value.
                case 16: for (int i = 0; i < Stride * Height; i += 2) hist[Scan[i + 1]]++; break;
                // A 24-bit pixel is binned by the average of its three bytes, so (30, 60, 90) goes
                // to bin 60. Other depths, including 32, return all zeros.
                case 24: for (int i = 0; i < Stride * Height; i += 3) hist[(Scan[i] + Scan[i + 1] + Scan[i + 2]) / 3]++; break;
            }
            return hist;
        }
        #endregion

        internal Leadtools.RasterImage CreateLeadtoolsImage()
        {
            // Color images use BGR byte order and gray images use Gray. The caller owns the
            // returned image and disposes it; the callers here do so with using.
            Leadtools.RasterImage rasterImage = new Leadtools.RasterImage(
                RasterMemoryFlags.Conventional, Width, Height, BitsPerPixel,
                (!IsGray) ? Leadtools.RasterByteOrder.Bgr : Leadtools.RasterByteOrder.Gray, RasterViewPerspective.TopLeft, null, IntPtr.Zero, 0);
            // The Leadtools image is converted to 8-bit gray before the rows are written.
            if (BitsPerPixel == 8 && IsGray)
            {
                GrayscaleCommand grayscale = new GrayscaleCommand(8);
                grayscale.Run(rasterImage);
            }
            // SetRow is given Stride bytes per row, so a padded stride from an Img or DexBitmap
            // passes its padding along too.
            for (int i = 0; i < Height; i++) rasterImage.SetRow(i, new IntPtr(Scan + i * Stride), Stride);
            return rasterImage;
        }

        internal void ConvertFromLeadtoolsImage(Leadtools.RasterImage rasterImage)
        {
            // The old buffer is freed first, so pointers taken earlier with GetSafeScan become
            // invalid.
            FreeScan();
            this.Width = rasterImage.Width;
            this.Height = rasterImage.Height;
            this.IsGray = rasterImage.GrayscaleMode != RasterGrayscaleMode.None;
            this.BitsPerPixel = rasterImage.BitsPerPixel;
            // The stride is recomputed as packed bytes, so any padding from the source is dropped.
            this.Stride = BitsPerPixel / 8 * Width;
            this.Scan = (byte*)Marshal.AllocHGlobal(Stride * Height);
            // Runs GrayscaleCommand on the caller's Leadtools image before reading rows, so that
            // image is changed as well.
            if (BitsPerPixel == 8 && IsGray)
            {
                GrayscaleCommand grayscale = new GrayscaleCommand(8);
                grayscale.Run(rasterImage);
            }
            for (int i = 0; i < Height; i++)
                rasterImage.GetRow(i, new IntPtr(Scan + i * Stride), Stride);
        }

        #region Helpers
        private void FreeScan()
        {
            // Scan is reset to null after freeing, so repeated calls from Dispose and the
            // finalizer do nothing.
            if (Scan != (byte*)0)
            {
                Marshal.FreeHGlobal(new IntPtr(Scan));
                Scan = (byte*)0;
            }
        }
        #endregion

        #region Public Variables
        public unsafe byte* Scan = null;
        public int Width;
        public int Height;
        public int BitsPerPixel;
        public bool IsGray;
        /// <summary>
        /// Bytes from one row start to the next. Every row loop and every Stride * Height
        /// allocation here depends on it.
        /// </summary>
        public int Stride;
        #endregion
    }

    #endregion
}
