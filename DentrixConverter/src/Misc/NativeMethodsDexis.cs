/*
 * Declares P/Invoke entry points into one native library for opening a database, patient records
 * and images, and for adding images, audio files and providers. The calls nest by handle: the
 * IntPtr from XdbOpen goes to the patient and provider calls, the IntPtr from XpatOpen or
 * XpatUpdate goes to the image calls, and the result of XimgOpen goes to XimgTryAddAudioFile. Each
 * Open has a Close that takes the same handle. StringBuilder arguments are marshaled as writable
 * buffers the native side can fill, so their capacity sets the buffer size.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using DexCollection = System.Collections.Generic.Dictionary<string, string>;

namespace DentrixConverter.Misc
{
    public static class NativeMethodsDexis
    {
        /// <summary>
        /// The library is loaded through the normal Windows DLL search at the first call, so a
        /// missing DLL shows up only then, as a DllNotFoundException.
        /// </summary>
        const string StrDllName = "dexxdb.dll";

        /// <summary>
        /// No CharSet is given, so the string parameters in these declarations are marshaled as
        /// ANSI text by default.
        /// </summary>
        [DllImport(StrDllName)]
        public static extern void XdbInit(string HomePath, string User, string Code);

        [DllImport(StrDllName)]
        public static extern IntPtr XdbOpen(StringBuilder iniFilePath, UInt32 Mode);

        [DllImport(StrDllName)]
        public static extern void XdbClose(IntPtr Xdb);

        /// <summary>
        /// Gender and Result are passed by reference, so the native side can read and overwrite
        /// them. The returned patient handle is later released with XpatClose.
        /// </summary>
        [DllImport(StrDllName)]
        public static extern IntPtr XpatOpen(IntPtr Xdb, string PatId, StringBuilder Name, StringBuilder Dob,
            ref UInt32 Gender, StringBuilder Ssn, StringBuilder ProviderId, StringBuilder ReferrerId,
            ref UInt32 Result);

        [DllImport(StrDllName)]
        public static extern IntPtr XpatUpdate(IntPtr Xdb, string PatId, StringBuilder Name, StringBuilder Dob,
            ref UInt32 Gender, StringBuilder Ssn, StringBuilder ProviderId, StringBuilder ReferrerId,
            ref UInt32 Result);

        [DllImport(StrDllName)]
        public static extern void XpatClose(IntPtr Xpat);

        /// <summary>
        /// A bool return is marshaled by default as a four-byte Win32 BOOL.
        /// </summary>
        [DllImport(StrDllName)]
        public static extern bool XdbTryGetPatientInfo(IntPtr Xdb, string PatId,
            StringBuilder Name, StringBuilder Dob, ref UInt32 Gender, StringBuilder Ssn,
            StringBuilder ProviderId, StringBuilder ReferrerId);

        [DllImport(StrDllName)]
        public static extern bool XpatTryAddImageFile(IntPtr Xpat, string Path, int Compression,
            int Orientation, int Type, int Teeth, string Date, string Time, string Comment, string SourceSystem,
            StringBuilder ImageId);
        [DllImport(StrDllName)]
        public static extern bool XpatWasImageAdded(IntPtr Xpat, string Date, string Time, string SourceSystem);
        [DllImport(StrDllName)]
        public static extern bool XpatTryAddImage(IntPtr Xpat, IntPtr Image, int Xsize, int Ysize,
            int Compression, int Orientation, int Type, int Teeth, string Date, string Time, string Comment,
            string SourceSystem, StringBuilder ImageId);


        /// <summary>
        /// BufLen tells the native side how much it may write into IdBuf, so it should not exceed
        /// the capacity of IdBuf.
        /// </summary>
        [DllImport(StrDllName)]
        public static extern int XdbListProviderIds(IntPtr Xdb, StringBuilder IdBuf, int BufLen);

        [DllImport(StrDllName)]
        public static extern bool XdbTryGetProviderInfo(IntPtr Xdb, string ProviderID, StringBuilder Name, string Initials, string LicenseNo, string LogoPath);

        [DllImport(StrDllName)]
        public static extern void XdbAddProvider(IntPtr Xdb, StringBuilder ProviderID);
        [DllImport(StrDllName)]
        public static extern void XdbSetProviderInfo(IntPtr Xdb, StringBuilder ProviderID, StringBuilder Name, string Initials, string LicenseNo, string LogoPath);

        /// <summary>
        /// The returned handle is passed to XimgTryAddAudioFile and released with XimgClose.
        /// </summary>
        [DllImport(StrDllName)]
        public static extern IntPtr XimgOpen(IntPtr Xpat, StringBuilder ImageId);
        [DllImport(StrDllName)]
        public static extern bool XimgTryAddAudioFile(IntPtr Ximg, string srcFilename);
        [DllImport(StrDllName)]
        public static extern void XimgClose(IntPtr Ximg);
    }
}
