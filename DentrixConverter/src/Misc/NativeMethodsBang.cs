/*
 * Declares the BANGLib.dll entry points for opening a database, patients and images, and for
 * adding images and providers. Handles form a chain: XdbOpen gives a database handle used by the
 * Xdb and Xpat open calls, XpatOpen or XpatUpdate gives a patient handle used by image calls and
 * XimgOpen, and each level has its own close call. No CharSet is set, so strings are marshaled as
 * ANSI, and bool returns are read as 4-byte Win32 BOOL values.
 */
namespace DentrixConverter.Misc
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    public static class NativeMethodsBang
    {
        private const string StrDllName = "BANGLib.dll";

        [DllImport(StrDllName)]
        public static extern void XdbInit(string HomePath, string User, string Code);
        /// <summary>
        /// StringBuilder arguments are passed as writable buffers that the native side can fill,
        /// and each buffer's capacity limits how much can come back.
        /// </summary>
        [DllImport(StrDllName)]
        public static extern IntPtr XdbOpen(StringBuilder iniFilePath, uint Mode);
        [DllImport(StrDllName)]
        public static extern void XdbClose(IntPtr Xdb);
        /// <summary>
        /// Gender and Result are passed by reference and the name fields are StringBuilders, so all
        /// of them can be written back. The returned IntPtr is the patient handle that XpatClose
        /// takes.
        /// </summary>
        [DllImport(StrDllName)]
        public static extern IntPtr XpatOpen(IntPtr Xdb, string PatId, StringBuilder Name, StringBuilder Dob, ref uint Gender, StringBuilder Ssn, StringBuilder ProviderId, StringBuilder ReferrerId, ref uint Result);
        [DllImport(StrDllName)]
        public static extern IntPtr XpatUpdate(IntPtr Xdb, string PatId, StringBuilder Name, StringBuilder Dob, ref uint Gender, StringBuilder Ssn, StringBuilder ProviderId, StringBuilder ReferrerId, ref uint Result);
        [DllImport(StrDllName)]
        public static extern void XpatClose(IntPtr Xpat);
        /// <summary>
        /// XdbTryGetPatientInfo.
        /// </summary>
        /// <param name="Xdb">Xdb.</param>
        /// <param name="PatId">Patient ID.</param>
        /// <param name="Name">Name.</param>
        /// <param name="Dob">Date of birth.</param>
        /// <param name="Gender">Gender.</param>
        /// <param name="Ssn">The Ssn.</param>
        /// <param name="ProviderId">Provider ID.</param>
        /// <param name="ReferrerId">Referrer ID.</param>
        /// <returns></returns>
        [DllImport(StrDllName)]
        // Returns True if patient exists, False if not.
        public static extern bool XdbTryGetPatientInfo(IntPtr Xdb, string PatId, StringBuilder Name, StringBuilder Dob, ref uint Gender, StringBuilder Ssn, StringBuilder ProviderId, StringBuilder ReferrerId);
        /// <summary>
        /// ImageId is a writable buffer, and XimgOpen takes an image id in the same StringBuilder
        /// form.
        /// </summary>
        [DllImport(StrDllName)]
        public static extern bool XpatTryAddImageFile(IntPtr Xpat, string Path, int Compression, int Orientation,
            int Type, int Teeth, string Date, string Time, string Comment, string SourceSystem, StringBuilder ImageId);
        /// <summary>
        /// XpatWasImageAdded.
        /// </summary>
        /// <param name="Xpat">Xpat.</param>
        /// <param name="Date">Image Date 'mm/dd/yyyy'.</param>
        /// <param name="Time">Image Time 'hh:mm:ss'.</param>
        /// <param name="SourceSystem">Source System.</param>
        /// <returns>Returns true if an image with this Date, Time, SourceSystem and Patient exists in the patient data base.</returns>
        [DllImport(StrDllName)]
        public static extern bool XpatWasImageAdded(IntPtr Xpat, string Date, string Time, string SourceSystem);
        /// <summary>
        /// Takes the same arguments as XpatTryAddImageFile, except that pixel data comes by pointer
        /// with Xsize and Ysize instead of a file path.
        /// </summary>
        [DllImport(StrDllName)]
        public static extern bool XpatTryAddImage(IntPtr Xpat, IntPtr Image, int Xsize, int Ysize, int Compression,
            int Orientation, int Type, int Teeth, string Date, string Time, string Comment, string SourceSystem, StringBuilder ImageId);
        [DllImport(StrDllName)]
        public static extern int XdbListProviderIds(IntPtr Xdb, StringBuilder IdBuf, int BufLen);
        /// <summary>
        /// Only Name is a StringBuilder, so only Name can carry text back; Initials, LicenseNo and
        /// LogoPath are string parameters and marshal one way only.
        /// </summary>
        [DllImport(StrDllName)]
        public static extern bool XdbTryGetProviderInfo(IntPtr Xdb, string ProviderID, StringBuilder Name, string Initials, string LicenseNo, string LogoPath);
        [DllImport(StrDllName)]
        public static extern void XdbAddProvider(IntPtr Xdb, StringBuilder ProviderID);
        [DllImport(StrDllName)]
        public static extern void XdbSetProviderInfo(IntPtr Xdb, StringBuilder ProviderID, StringBuilder Name, string Initials, string LicenseNo, string LogoPath);
        [DllImport(StrDllName)]
        public static extern IntPtr XimgOpen(IntPtr Xpat, StringBuilder ImageId);
        [DllImport(StrDllName)]
        public static extern bool XimgTryAddAudioFile(IntPtr Ximg, string srcFilename);
        [DllImport(StrDllName)]
        public static extern void XimgClose(IntPtr Ximg);
    }
}
