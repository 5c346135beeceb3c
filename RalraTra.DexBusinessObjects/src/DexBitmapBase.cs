using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RalraTra.DexBusinessObjects
{
    public abstract class DexBitmapBase : IDisposable
    {
        #region Member Variables
        // General information about the image
        private readonly Size _size;

        // Pattern for Dispose and destructor
        private bool _disposed;
        /// <summary>
        /// Byte count of Scan. Only the BitmapSource constructor sets it.
        /// </summary>
        protected readonly int _bfrSize;

        // Moves from one memory region to another.
        // Both source and destination can overlap.
        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory")]
        private static extern void MoveMemory(IntPtr dest, IntPtr src, int size);
        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Constructs a DexBitmapBase using an existing BitmapSource
        /// </summary>
        /// <param name="bmp">Bitmap to take source data from</param>
        /// <param name="bpp">BitsPerPixel of the input and initial bitmap.</param>
        protected DexBitmapBase(BitmapSource bmp, int bpp)
        {
            _size = DexBitmap.Size(bmp);
            // Uses the bpp argument because BitsPerPixel is overridden in a derived class whose
            // constructor has not run yet.
            Stride = CalculateStride(bmp.PixelWidth, bpp);
            _bfrSize = Stride * Height;
            // The buffer is allocated but not filled. The derived class must write the pixel data.
            Scan = Marshal.AllocHGlobal(_bfrSize);
        }

        /// <summary>
        /// Construts a DexBitmapBase using an existing block of memory
        /// </summary>
        /// <param name="size">Size of the new bitmap</param>
        /// <param name="stride">The stride of the new bitmap</param>
        /// <param name="scan">Copies memory from this pointer to the new bitmap</param>
        protected DexBitmapBase(Size size, int stride, IntPtr scan)
        {
            _size = size;
            Stride = stride;
            // _size must already be set, because Height reads it.
            Scan = Marshal.AllocHGlobal(Stride * Height);
            // Copies Stride * Height bytes, so the source must hold at least that many. The caller
            // keeps ownership of its own buffer.
            MoveMemory(Scan, scan, Stride * Height);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~DexBitmapBase()
        {
            // Frees the unmanaged buffer when Dispose was never called.
            Dispose(false);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Width of the image in pixels
        /// </summary>
        public int Width { get { return _size.Width; } }

        /// <summary>
        /// Height of the image in pixels
        /// </summary>
        public int Height { get { return _size.Height; } }

        /// <summary>
        /// Stride, or number of bytes that make up each line of pixels.
        /// </summary>
        public int Stride { get; private set; }

        /// <summary>
        /// Palette of the bitmap.
        /// </summary>
        public BitmapPalette Palette { get; protected set; }

        /// <summary>
        /// Pointer to the first pixel
        /// </summary>
        protected IntPtr Scan { get; private set; }

        /// <summary>
        /// The BPP (bits per pixel) of the image.
        /// </summary>
        public abstract int BitsPerPixel { get; }

        /// <summary>
        /// Determines if the current bitmap is grey scale or not.
        /// </summary>
        public abstract bool IsGray { get; }

        #endregion

        #region Abstract Methods
        /// <summary>
        /// Retrieves the pixel format of the inheriting class.
        /// </summary>
        /// <returns>System.Windows.Media.PixelFormat</returns>
        protected abstract PixelFormat GetPixelFormat();

        /// <summary>
        /// Retrieves the GDI+ pixel format of the inheriting class.
        /// </summary>
        /// <returns>System.Drawing.Imaging.PixelFormat</returns>
        protected abstract System.Drawing.Imaging.PixelFormat GetGdiPixelFormat();
        #endregion

        #region Protected Methods
        /// <summary>
        /// Calculates the stride given a pixel width and bits per pixel
        /// </summary>
        /// <param name="pixelWidth">Pixels across the width of the bitmap</param>
        /// <param name="bpp">Bits per Pixel</param>
        /// <returns>Stride, or number of bytes per line</returns>
        internal static int CalculateStride(int pixelWidth, int bpp)
        {
            // Rounds the row up to a multiple of 32 bits, then converts it to bytes, so every row
            // starts on a 4-byte boundary. For example, width 10 at 24 bpp gives 240 bits, which
            // rounds up to 256 bits, or 32 bytes.
            return (((pixelWidth * bpp + 31) & ~31) >> 3);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Retrieves a COPY of the scan, given that the scan pointer is not accessible outside this class.
        /// </summary>
        /// <returns>A copy of the scan.</returns>
        public IntPtr GetScanCopy()
        {
            // The caller owns the returned block and must release it with Marshal.FreeHGlobal.
            IntPtr copy = Marshal.AllocHGlobal(Stride * Height);
            MoveMemory(copy, Scan, Stride * Height);
            return copy;
        }

        /// <summary>
        /// Creates a BitmapSource from the source data at 96 DPI.
        /// </summary>
        /// <returns>System.Windows.Media.Imaging.BitmapSource</returns>
        public BitmapSource ToBitmapSource()
        {
            // BitmapSource.Create copies the buffer, so the result does not depend on Scan after
            // this call.
            return BitmapSource.Create(Width, Height, 96d, 96d, GetPixelFormat(), Palette, Scan, Stride * Height, Stride);
        }

        /// <summary>
        /// Creates a GDI+ Bitmap instance from a copy of the source data.
        /// </summary>
        /// <returns>System.Drawing.Bitmap</returns>
        public Bitmap ToGdiBitmap()
        {
            // GDI+ would use a given pointer without copying it, so the rows are copied into a
            // Bitmap that owns its own memory.
            Bitmap bitmap = new Bitmap(Width, Height, GetGdiPixelFormat());
            System.Drawing.Imaging.BitmapData data = bitmap.LockBits(new Rectangle(0, 0, Width, Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, bitmap.PixelFormat);
            for (int y = 0; y < Height; y++)
                MoveMemory(data.Scan0 + y * data.Stride, Scan + y * Stride, Math.Min(Stride, data.Stride));
            bitmap.UnlockBits(data);
            return bitmap;
        }

        /// <summary>
        /// Determines if the color is a shade of gray, i.e. its R, G and B components differ by at most 2.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <returns>True if the color is gray.</returns>
        public static bool IsGrayScale(System.Windows.Media.Color color)
        {
            // Alpha is ignored. For example, (100, 102, 101) counts as gray, while (100, 103, 100)
            // does not.
            return (Math.Abs(color.R - color.G) <= 2 && Math.Abs(color.R - color.B) <= 2 &&
                    Math.Abs(color.G - color.B) <= 2);
        }

        /// <summary>
        /// Determines if the given palette is black&amp;white
        /// </summary>
        /// <param name="palette">Palette to check</param>
        /// <returns>True if the palette is null, OR if the palette only contains "gray" colors.</returns>
        public static bool IsGrayScale(BitmapPalette palette)
        {
            // A null palette counts as gray, and so does an empty one, because All returns true
            // for no colours.
            return palette == null || palette.Colors.All(IsGrayScale);
        }
        #endregion

        #region IDisposable Implementation
        /// <summary>
        /// Clean up pointers and managed resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The buffer is already freed, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This is actually the IDisposable pattern.  If you want to write an extension of this
        /// you have to know the pattern, which is really a contract.
        /// </summary>
        /// <param name="isDisposing">If we are disposing manually</param>
        protected void Dispose(bool isDisposing)
        {
            // Repeated calls do nothing.
            if (!_disposed)
            {
                if (isDisposing)
                {
                    // Clean up objects that implement IDisposable
                }

                // Clean up resources that don't implement IDisposable
                if (Scan != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(Scan);
                    // Clearing the pointer stops a second FreeHGlobal on the same block.
                    Scan = IntPtr.Zero;
                }
            }
            // Mark the object as disposed
            _disposed = true;
        }
        #endregion
    }
}
