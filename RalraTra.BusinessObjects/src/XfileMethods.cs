/*
 * P/Invoke entry points of Xfile.dll for image files. They cover initialization and buffer
 * release; reading an image into a native pointer and freeing it; Try-read calls that fill caller
 * buffers or ref ints from a file path; and Scan/Make calls that parse or build tag strings in
 * memory. They also cover CRC helpers, Update calls that change an existing file, and XfileWrite.
 * The Set functions take no path or image, so they act on state held inside the native library. A
 * bool return uses the default marshalling as a 4-byte BOOL, where any nonzero value is true.
 */
using System;
using System.Runtime.InteropServices;

namespace RalraTra.BusinessObjects
{
    /// <summary>
    /// P/Invoke declarations of the native Xfile image-file library. Strings go in as ANSI; text
    /// outputs are written into caller-allocated buffers.
    /// </summary>
    internal static class XfileMethods
    {
        /// <summary>
        /// Every declaration binds to this one file name, so the usual native library search finds
        /// the DLL.
        /// </summary>
        private const string Dll = "Xfile.dll";

        /// <summary>
        /// CharSet.Ansi converts each string to the system ANSI code page; characters outside it
        /// may arrive as best-fit or '?' replacements.
        /// </summary>
        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern void XfileInit(string homePath, string user, string key);

        [DllImport(Dll)]
        public static extern void XfileReleaseBuffers();

        /// <summary>
        /// The pointer refers to native memory that the garbage collector does not track; each
        /// successful read needs a matching XfileFreeImg.
        /// </summary>
        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern IntPtr XfileReadImg(string path);

        [DllImport(Dll)]
        public static extern void XfileFreeImg(IntPtr img);

        /// <summary>
        /// The IntPtr outputs are caller-allocated buffers with no size argument, so each must be
        /// large enough for whatever the library writes there.
        /// </summary>
        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileTryReadPatientInfo(string path, IntPtr externalId, IntPtr patientName, IntPtr dateOfBirth, IntPtr providerName);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileTryReadPracticeInfo(string path, IntPtr practiceName);

        /// <summary>
        /// Unlike the Try-read calls, this one takes a byte size for each output buffer.
        /// </summary>
        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileReadNotes(string path, IntPtr description, int descriptionSize, IntPtr annotations, int annotationsSize);

        /// <summary>
        /// A ref int passes the address of a managed int, and the native side writes its result
        /// into it.
        /// </summary>
        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileTryReadTeeth(string path, ref int teeth);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileTryReadImageParams(string path, IntPtr mparams);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileTryReadAcquisitionDateTime(string path, IntPtr date, IntPtr time);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileTryReadPixelSpacing(string path, ref int width, ref int height);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileTryReadOriLux(string path, ref int rotation, ref int lx, ref int ly, ref int ux, ref int uy, ref int hue, ref int sat);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileTryReadBlackWhite(string path, ref int black, ref int white);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileTryReadCrownPos(string path, IntPtr crownPos);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileTryReadSOPInstanceUID(string path, IntPtr uid);

        /// <summary>
        /// The result is a number rather than a flag, so more than pass or fail can come back.
        /// </summary>
        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern int XfileCheckCrc(string path);

        /// <summary>
        /// Scan calls parse tag text that is already in memory, where the Try-read calls take a
        /// file path.
        /// </summary>
        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileScanNotesTag(string data, IntPtr description, int descriptionSize, IntPtr annotations, int annotationsSize);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileMakeNotesTag(IntPtr dest, int destSize, string description, string annotations);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileScanOriLuxTag(string data, ref int rotation, ref int lx, ref int ly, ref int ux, ref int uy, ref int hue, ref int sat);

        /// <summary>
        /// No CharSet is needed because no strings are passed; dest has no size, unlike
        /// XfileMakeNotesTag.
        /// </summary>
        [DllImport(Dll)]
        public static extern bool XfileMakeOriLuxTag(IntPtr dest, int rotation, int lx, int ly, int ux, int uy, int hue, int sat);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileTryScanParamsTag(string parameters, IntPtr manufacturer, IntPtr modelName, IntPtr serialNumber, IntPtr firmwareVersion,
                                                        IntPtr softwareVersion, IntPtr imageValues, ref int kvp, ref int ma, ref int ms, ref int dap);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileMakeParamsTag(IntPtr dest, string manufacturer, string modelName, string serialNumber, string firmwareVersion,
                                                     string softwareVersion, string imageValues, int kvp, int ma, int ms, int dap);

        /// <summary>
        /// ref byte passes the address of one element; callers pass ref array[0] with size as the
        /// length, so an empty array cannot be passed this way.
        /// </summary>
        [DllImport(Dll)]
        public static extern bool XfileMatchesCrcValue(ref byte data, int size, ushort crc);

        [DllImport(Dll)]
        public static extern ushort XfileCompCrcValue(ref byte data, int size);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileSetPatientInfo(string externalId, string patientName, string dateOfBirth, int gender, string providerName);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileSetDeviceInfo(string manufacturer, string modelName, string serialNumber, string technology);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileSetPracticeInfo(string practiceName);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileSetSOPInstanceUID(string uid);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileSetStationValues(string stationName, string other);

        [DllImport(Dll)]
        public static extern bool XfileOriginalImageFollows();

        /// <summary>
        /// ref IMG passes the struct by address, so its managed layout must match the native one
        /// field for field.
        /// </summary>
        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileWrite(ref IMG img, int pitchX, int pitchY, int compression, int type, int rotation, int teeth,
                                             string date, string time, string description, string mparams, string path);

        /// <summary>
        /// The Update calls rewrite values in a file that already exists, while XfileWrite creates
        /// a file from an image.
        /// </summary>
        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileUpdateOriLux(string path, int rotation, int lx, int ly, int ux, int uy, int hue, int sat);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileUpdateBlackWhite(string path, int black, int white);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileUpdateCrownPos(string path, string crownPos);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern bool XfileUpdateNotes(string path, string description, string annotations);
    }
}
