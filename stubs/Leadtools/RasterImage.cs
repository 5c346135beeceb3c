// Stand-in for the imaging toolkit's RasterImage (Leadtools namespace): an in-memory pixel buffer
// of 8/16 bpp gray (16 bpp little-endian) or 24/32 bpp BGR(A) rows, top-left first.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Leadtools
{
    /// <summary>
    /// The enums here hold only some of the toolkit's members (its view perspectives also include
    /// bottom-left orders, its byte orders also include Rgb), and the image keeps its pixels in a
    /// managed byte array of rows (width × bits per pixel + 7) / 8 bytes long, top row first; for
    /// example, 640 pixels at 24 bpp give 1920-byte rows.
    /// </summary>
    public enum RasterByteOrder
    {
        Bgr,
        Gray
    }

    public enum RasterMemoryFlags
    {
        Conventional
    }

    public enum RasterViewPerspective
    {
        TopLeft
    }

    public enum RasterGrayscaleMode
    {
        None,
        Normal
    }

    public enum RasterSizeFlags
    {
        Bicubic
    }

    public class RasterImage : IDisposable
    {
        internal byte[] Data;
        internal int Stride;

        /// <summary>
        /// This stub ignores the memory flags, view perspective, palette and user data, unlike the
        /// toolkit, which uses a palette for low-depth images and can wrap caller memory. It always
        /// allocates a zeroed top-left buffer in the requested depth and byte order.
        /// </summary>
        public RasterImage(RasterMemoryFlags flags, int width, int height, int bitsPerPixel, RasterByteOrder order,
            RasterViewPerspective viewPerspective, Color[] palette, IntPtr userData, long userDataLength)
        {
            Allocate(width, height, bitsPerPixel, order);
        }

        /// <summary>
        /// Copies a GDI+ image: an 8 bpp image with a gray palette stays 8 bpp gray, an image with
        /// alpha becomes 32 bpp, any other 24 bpp.
        /// </summary>
        public RasterImage(Image image)
        {
            if (image.PixelFormat == PixelFormat.Format8bppIndexed && IsGrayPalette(image.Palette))
            {
                Allocate(image.Width, image.Height, 8, RasterByteOrder.Gray);
                Bitmap bitmap = (Bitmap)image;
                Color[] entries = image.Palette.Entries;
                BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
                byte[] row = new byte[Stride];
                for (int y = 0; y < Height; y++)
                {
                    Marshal.Copy(bits.Scan0 + y * bits.Stride, row, 0, Stride);
                    for (int x = 0; x < Width; x++) Data[y * Stride + x] = entries[row[x]].R;
                }
                bitmap.UnlockBits(bits);
                return;
            }
            bool alpha = Image.IsAlphaPixelFormat(image.PixelFormat);
            Allocate(image.Width, image.Height, alpha ? 32 : 24, RasterByteOrder.Bgr);
            PixelFormat format = alpha ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb;
            using (Bitmap copy = new Bitmap(Width, Height, format))
            {
                using (Graphics graphics = Graphics.FromImage(copy))
                {
                    graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                    graphics.DrawImage(image, new Rectangle(0, 0, Width, Height), 0, 0, Width, Height, GraphicsUnit.Pixel);
                }
                CopyRows(copy, format, true);
            }
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public int BitsPerPixel { get; private set; }

        public RasterGrayscaleMode GrayscaleMode { get; private set; }

        public void SetRow(int row, IntPtr buffer, int bufferCount)
        {
            Marshal.Copy(buffer, Data, row * Stride, Math.Min(bufferCount, Stride));
        }

        public void GetRow(int row, IntPtr buffer, int bufferCount)
        {
            Marshal.Copy(Data, row * Stride, buffer, Math.Min(bufferCount, Stride));
        }

        /// <summary>
        /// Gray images come back as 8 bpp indexed with a gray palette (16 bpp keeps its high
        /// byte), colour as 24 or 32 bpp.
        /// </summary>
        public Image ConvertToGdiPlusImage()
        {
            PixelFormat format = BitsPerPixel == 32 ? PixelFormat.Format32bppArgb
                : BitsPerPixel == 24 ? PixelFormat.Format24bppRgb : PixelFormat.Format8bppIndexed;
            Bitmap bitmap = new Bitmap(Width, Height, format);
            if (format == PixelFormat.Format8bppIndexed)
            {
                ColorPalette palette = bitmap.Palette;
                for (int i = 0; i < 256; i++) palette.Entries[i] = Color.FromArgb(i, i, i);
                bitmap.Palette = palette;
            }
            CopyRows(bitmap, format, false);
            return bitmap;
        }

        public void Dispose()
        {
            Data = null;
        }

        internal bool IsGray
        {
            get { return GrayscaleMode != RasterGrayscaleMode.None; }
        }

        /// <summary>Samples a pixel has: 1 for gray, 3 for BGR, 4 for BGRA.</summary>
        internal int Channels
        {
            get { return IsGray ? 1 : BitsPerPixel / 8; }
        }

        internal int MaxValue
        {
            get { return BitsPerPixel == 16 ? 65535 : 255; }
        }

        internal int GetSample(int x, int y, int channel)
        {
            int i = y * Stride + x * (BitsPerPixel / 8);
            return BitsPerPixel == 16 ? Data[i] | Data[i + 1] << 8 : Data[i + channel];
        }

        internal void SetSample(int x, int y, int channel, int value)
        {
            int i = y * Stride + x * (BitsPerPixel / 8);
            if (value < 0) value = 0;
            if (value > MaxValue) value = MaxValue;
            if (BitsPerPixel == 16)
            {
                Data[i] = (byte)value;
                Data[i + 1] = (byte)(value >> 8);
            }
            else Data[i + channel] = (byte)value;
        }

        /// <summary>Gray level of a pixel, scaled to 0..65535.</summary>
        internal int GetLevel16(int x, int y)
        {
            if (IsGray) return BitsPerPixel == 16 ? GetSample(x, y, 0) : GetSample(x, y, 0) * 257;
            return (GetSample(x, y, 2) * 299 + GetSample(x, y, 1) * 587 + GetSample(x, y, 0) * 114) / 1000 * 257;
        }

        /// <summary>Takes over the size, depth and pixels of another image.</summary>
        internal void TakeFrom(RasterImage other)
        {
            Width = other.Width;
            Height = other.Height;
            BitsPerPixel = other.BitsPerPixel;
            GrayscaleMode = other.GrayscaleMode;
            Stride = other.Stride;
            Data = other.Data;
        }

        internal RasterImage(int width, int height, int bitsPerPixel, RasterByteOrder order)
        {
            Allocate(width, height, bitsPerPixel, order);
        }

        private void Allocate(int width, int height, int bitsPerPixel, RasterByteOrder order)
        {
            Width = width;
            Height = height;
            BitsPerPixel = bitsPerPixel;
            GrayscaleMode = order == RasterByteOrder.Gray ? RasterGrayscaleMode.Normal : RasterGrayscaleMode.None;
            Stride = (width * bitsPerPixel + 7) / 8;
            Data = new byte[Stride * height];
        }

        private void CopyRows(Bitmap bitmap, PixelFormat format, bool toData)
        {
            BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, Width, Height),
                toData ? ImageLockMode.ReadOnly : ImageLockMode.WriteOnly, format);
            byte[] row = new byte[Width];
            for (int y = 0; y < Height; y++)
            {
                IntPtr line = bits.Scan0 + y * bits.Stride;
                if (toData) Marshal.Copy(line, Data, y * Stride, Stride);
                else if (BitsPerPixel == 16)
                {
                    for (int x = 0; x < Width; x++) row[x] = Data[y * Stride + x * 2 + 1];
                    Marshal.Copy(row, 0, line, Width);
                }
                else Marshal.Copy(Data, y * Stride, line, Stride);
            }
            bitmap.UnlockBits(bits);
        }

        private static bool IsGrayPalette(ColorPalette palette)
        {
            foreach (Color c in palette.Entries)
                if (c.R != c.G || c.G != c.B) return false;
            return true;
        }
    }
}
