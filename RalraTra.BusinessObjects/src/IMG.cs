/*
 * Image buffer descriptor laid out in sequence for native interop; IsGray is marshalled as a
 * four-byte Win32 BOOL and Data is a raw pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace RalraTra.BusinessObjects
{


    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct IMG
    {
        public Int32              Width;
        public Int32              Height;
        public Int32              BitsPerPixel;
        [MarshalAs(UnmanagedType.Bool)]
        public bool               IsGray;
        public Int32              WBys;
        public IntPtr             Data;
    }
}
