/*
 * Declares ANSI P/Invoke entry points in DentrixID.dll: Open returns a uint handle that Find and
 * Close then take.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace DentrixConverter
{
    internal class DentrixIDClass
    {
        [DllImport("DentrixID.dll", CharSet = CharSet.Ansi)]
        public extern static uint DentrixId_Open(StringBuilder target);
        [DllImport("DentrixID.dll", CharSet = CharSet.Ansi)]
        public extern static void DentrixId_Close(uint handle);
        /// <summary>
        /// Find writes into each StringBuilder as an ANSI string, so every builder needs enough
        /// capacity before the call; the int result is passed back as is.
        /// </summary>
        [DllImport("DentrixID.dll", CharSet = CharSet.Ansi)]
        public static extern int DentrixId_Find(uint handle, [MarshalAs(UnmanagedType.LPStr)] StringBuilder id, [MarshalAs(UnmanagedType.LPStr)] StringBuilder uid, [MarshalAs(UnmanagedType.LPStr)] StringBuilder last, [MarshalAs(UnmanagedType.LPStr)] StringBuilder first, [MarshalAs(UnmanagedType.LPStr)] StringBuilder middle, [MarshalAs(UnmanagedType.LPStr)] StringBuilder dob, [MarshalAs(UnmanagedType.LPStr)] StringBuilder ssn, [MarshalAs(UnmanagedType.LPStr)] StringBuilder dentist);

    }
}
