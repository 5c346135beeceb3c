/*
 * Declares the entry points of the native Xlicense.dll, reached through P/Invoke with the default
 * ANSI string marshalling. IntPtr arguments are unmanaged buffers that the caller passes in.
 */
using System;
using System.Runtime.InteropServices;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing
{
    /// <summary>
    /// The functions of the native licence library. Buffers are XLicenseInteropConstants.Banglibstrlength
    /// bytes; each component answer is masked and is unmasked by XLicenseWrapper.
    /// </summary>
    public static class XLicenseInterop
    {
        /// <summary>
        /// Found by the normal DLL search, so the file must sit where Windows looks, such as the
        /// application folder. A missing file raises DllNotFoundException on the first call, not
        /// when the class loads.
        /// </summary>
        private const string Library = "Xlicense.dll";

        [DllImport(Library)]
        public static extern int XlicenseInit(string homePath, string user, string code, string dataPath);

        [DllImport(Library)]
        public static extern int XlicenseRegisterComponent(string name, IntPtr expiration, string code);

        [DllImport(Library)]
        public static extern int XlicenseTestComponent(string name, IntPtr expiration);

        [DllImport(Library)]
        public static extern int XlicenseUseComponent(string name, IntPtr expiration);

        [DllImport(Library)]
        public static extern bool XlicenseTryGetPracticeName(IntPtr name);

        [DllImport(Library)]
        public static extern bool XlicenseTryGetPracticePhone(IntPtr phone);

        [DllImport(Library)]
        public static extern void XlicenseSetPracticeName(string name);

        [DllImport(Library)]
        public static extern void XlicenseSetPracticePhone(string phone);
    }
}
