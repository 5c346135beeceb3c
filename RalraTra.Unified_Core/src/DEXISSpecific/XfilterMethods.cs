using System.Runtime.InteropServices;
using System.Text;

namespace RalraTra.Unified_Core.DEXISSpecific
{
    /// <summary>
    /// Calls into the native image filter library.
    /// </summary>
    public static class XfilterMethods
    {
        /// <summary>
        /// Finds where the crown lies in an 8-bit gray X-ray: position receives "V0".."V2" or
        /// "H0".."H2", black and white the levels found. Returns false when no crown is found.
        /// </summary>
        [DllImport("Xfilter.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool XfilterTryFindCrownPos(ref Img img, StringBuilder position, ref int black, ref int white);
    }
}
