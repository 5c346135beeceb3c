/*
 * Turns a bitmap into a Windows cursor by writing a whole .cur file (directory, entry, 32-bit DIB
 * and AND mask) into a memory stream and loading a Cursor from it. GetCursor gives named tools
 * shared system cursors. Its brush and line cursors are drawn once on a transparent 32×32 picture
 * by Draw, wrapped by CustomCursor with the hot spot at the centre, and cached in _brushes for
 * later calls.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace RalraTra.Unified_Core.CustomCursors
{
    /// <summary>
    /// A cursor made from a 32-bit picture with its hot spot, through an in-memory .cur file.
    /// </summary>
    public class CustomCursor : IDisposable
    {
        public CustomCursor(Bitmap bitmap, int hotX, int hotY)
        {
            using (var stream = new MemoryStream())
            {
                WriteCursorFile(stream, bitmap, hotX, hotY);
                // Rewinds so that the Cursor constructor sees the file from its first byte; the
                // writer leaves the position at the end.
                stream.Position = 0;
                Cursor = new Cursor(stream);
            }
        }

        public Cursor Cursor { get; private set; }

        public void Dispose()
        {
            if (Cursor != null) Cursor.Dispose();
            Cursor = null;
        }

        private static void WriteCursorFile(Stream stream, Bitmap bitmap, int hotX, int hotY)
        {
            int width = bitmap.Width, height = bitmap.Height;
            // Each mask row is padded to a multiple of 32 bits: width 32 gives ((32 + 31) / 32) *
            // 4 = 4 bytes, width 33 gives 8.
            int maskStride = ((width + 31) / 32) * 4;
            // Bytes of image data after the directory: the 40-byte header, 4 bytes a pixel, then
            // the mask. For 32×32 that is 40 + 4096 + 128 = 4264.
            int imageSize = 40 + width * height * 4 + maskStride * height;
            var w = new BinaryWriter(stream);
            // ICONDIR and its one entry (type 2 = cursor, the planes and bit count fields hold the
            // hot spot).
            w.Write((short)0); w.Write((short)2); w.Write((short)1);
            // Width and height are single bytes in the entry, where 0 stands for 256, so 256 or
            // more is written as 0. The colour count and reserved byte follow as zero.
            w.Write((byte)(width >= 256 ? 0 : width)); w.Write((byte)(height >= 256 ? 0 : height));
            w.Write((byte)0); w.Write((byte)0);
            w.Write((short)hotX); w.Write((short)hotY);
            // Image byte count, then its offset: 22 is the 6-byte ICONDIR plus the one 16-byte
            // entry.
            w.Write(imageSize); w.Write(22);
            // BITMAPINFOHEADER: the height counts the colour rows and the mask rows.
            w.Write(40); w.Write(width); w.Write(height * 2); w.Write((short)1); w.Write((short)32);
            // No compression, then the image size without the 40-byte header, mask included, then
            // zero resolutions and palette counts.
            w.Write(0); w.Write(width * height * 4 + maskStride * height); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
            // Redrawing onto a fresh 32bppArgb bitmap gives any source format the same ARGB pixels
            // with alpha for the loops below to read.
            using (var argb = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(argb))
                    g.DrawImage(bitmap, new Rectangle(0, 0, width, height));
                // DIB rows are stored bottom-up, so y runs from the last row to the first. ToArgb
                // written little-endian lands as blue, green, red and alpha bytes, the 32-bit DIB
                // order.
                for (int y = height - 1; y >= 0; y--)
                    for (int x = 0; x < width; x++)
                        w.Write(argb.GetPixel(x, y).ToArgb());
                // AND mask: transparent where alpha is zero.
                for (int y = height - 1; y >= 0; y--)
                {
                    var row = new byte[maskStride];
                    // Bits go most significant first: x = 10 sets bit 0x20 of byte 1. Only pixels
                    // with alpha exactly zero set a bit.
                    for (int x = 0; x < width; x++)
                        if (argb.GetPixel(x, y).A == 0) row[x / 8] |= (byte)(0x80 >> (x % 8));
                    w.Write(row);
                }
            }
            // Pushes buffered bytes into the stream before the caller rewinds it. The writer is
            // left undisposed because disposing a BinaryWriter also closes its stream.
            w.Flush();
        }
    }

    /// <summary>
    /// The viewer's cursors. The commit holds no cursor pictures, so the named tools use the
    /// nearest system cursor and the brush cursors (R round, D diamond, HL and VL lines, sizes 1 to
    /// 10) are drawn.
    /// </summary>
    public static class GetCursor
    {
        public static Cursor CrossHair { get { return Cursors.Cross; } }
        public static Cursor Magnify { get { return Cursors.Cross; } }
        public static Cursor Pen { get { return Cursors.Cross; } }
        public static Cursor OneByOne { get { return Cursors.Cross; } }
        public static Cursor Shift { get { return Cursors.SizeAll; } }
        public static Cursor Rotate { get { return Cursors.Hand; } }
        public static Cursor Rotate3D { get { return Cursors.Hand; } }
        public static Cursor Flip { get { return Cursors.SizeNS; } }
        public static Cursor Mirror { get { return Cursors.SizeWE; } }
        public static Cursor RotateNE { get { return Cursors.SizeNESW; } }
        public static Cursor RotateSW { get { return Cursors.SizeNESW; } }
        public static Cursor RotateNW { get { return Cursors.SizeNWSE; } }
        public static Cursor RotateSE { get { return Cursors.SizeNWSE; } }

        public static Cursor R1 { get { return Brush(1, false); } }
        public static Cursor R2 { get { return Brush(2, false); } }
        public static Cursor R3 { get { return Brush(3, false); } }
        public static Cursor R4 { get { return Brush(4, false); } }
        public static Cursor R5 { get { return Brush(5, false); } }
        public static Cursor R6 { get { return Brush(6, false); } }
        public static Cursor R7 { get { return Brush(7, false); } }
        public static Cursor R8 { get { return Brush(8, false); } }
        public static Cursor R9 { get { return Brush(9, false); } }
        public static Cursor R10 { get { return Brush(10, false); } }
        public static Cursor D1 { get { return Brush(1, true); } }
        public static Cursor D2 { get { return Brush(2, true); } }
        public static Cursor D3 { get { return Brush(3, true); } }
        public static Cursor D4 { get { return Brush(4, true); } }
        public static Cursor D5 { get { return Brush(5, true); } }
        public static Cursor D6 { get { return Brush(6, true); } }
        public static Cursor D7 { get { return Brush(7, true); } }
        public static Cursor D8 { get { return Brush(8, true); } }
        public static Cursor D9 { get { return Brush(9, true); } }
        public static Cursor D10 { get { return Brush(10, true); } }
        public static Cursor HL { get { return Line(true); } }
        public static Cursor VL { get { return Line(false); } }

        /// <summary>
        /// Cursor cache with 22 slots: 0 is the horizontal line, 1 to 10 the round brushes, 11 to
        /// 20 the diamonds and 21 the vertical line. Nothing here clears them.
        /// </summary>
        private static readonly Cursor[] _brushes = new Cursor[22];

        private static Cursor Brush(int size, bool diamond)
        {
            // D3 gives 3 + 10 = 13 and R3 gives 3, so the two shapes never share a slot.
            int index = size + (diamond ? 10 : 0);
            if (_brushes[index] == null)
                _brushes[index] = Draw(g =>
                {
                    // The radius grows 1.5 pixels a size step from 2: size 3 gives 2 + 4.5 = 6.5,
                    // a shape 13 pixels across centred on (16, 16).
                    float r = 2 + size * 1.5f;
                    if (diamond)
                        g.DrawPolygon(Pens.Black, new[] { new PointF(16, 16 - r), new PointF(16 + r, 16), new PointF(16, 16 + r), new PointF(16 - r, 16) });
                    else
                        g.DrawEllipse(Pens.Black, 16 - r, 16 - r, 2 * r, 2 * r);
                });
            return _brushes[index];
        }

        private static Cursor Line(bool horizontal)
        {
            int index = horizontal ? 0 : 21;
            if (_brushes[index] == null)
                _brushes[index] = Draw(g =>
                {
                    if (horizontal) g.DrawLine(Pens.Black, 2, 16, 30, 16);
                    else g.DrawLine(Pens.Black, 16, 2, 16, 30);
                });
            return _brushes[index];
        }

        private static Cursor Draw(Action<Graphics> draw)
        {
            // A new 32bppArgb bitmap starts fully transparent, so every pixel the drawing leaves
            // untouched ends up set in the AND mask.
            using (var bitmap = new Bitmap(32, 32, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    draw(g);
                }
                // The hot spot is the picture's centre, where every shape is centred. Only the
                // Cursor is kept; the bitmap is disposed after the cursor file has been written
                // from it.
                return new CustomCursor(bitmap, 16, 16).Cursor;
            }
        }
    }
}
