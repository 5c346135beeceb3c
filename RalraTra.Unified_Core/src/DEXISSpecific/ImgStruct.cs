/*
 * Interop types for native image code: a stdcall callback taking a context pointer and four points
 * of short coordinates, and an image header with size, bit depth, IsGray marshalled as a 4-byte
 * BOOL, WBys and a data pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace RalraTra.Unified_Core.DEXISSpecific
{
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int FoundPieceProc(IntPtr context, TagPoints first, TagPoints second, TagPoints third, TagPoints fourth);

    public struct Img
    {
        public int Width;
        public int Height;
        public int BitsPerPixel;

        [MarshalAs(UnmanagedType.Bool)]
        public Boolean IsGray;
        public int WBys;
        public IntPtr Data;
    };

    public struct TagPoints
    {
        public short X;
        public short Y;
    }
}
