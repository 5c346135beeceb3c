using System;
using System.IO;

namespace DentrixId
{
    /// <summary>
    /// The managed side of DentrixID.dll's exports DentrixId_Open, DentrixId_Find and
    /// DentrixId_Close: the native library calls these with the caller's handle and ANSI char
    /// buffers. RalraTra.DentrixInterface is reached only through PatientFinder, so it is resolved
    /// after AssemblyResolver is hooked.
    /// </summary>
    static class DentrixIdExports
    {
        static DentrixIdExports()
        {
            AssemblyResolver.AssemblyPath = Path.GetDirectoryName(typeof(DentrixIdExports).Assembly.Location);
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolver.ResolveEventHandler;
        }

        public static uint Open(IntPtr fileName)
        {
            return PatientFinder.Open(fileName);
        }

        public static void Close(uint handle)
        {
            PatientFinder.Close(handle);
        }

        public static int Find(uint handle, IntPtr id, IntPtr uid, IntPtr last, IntPtr first, IntPtr middle, IntPtr dob, IntPtr ssn, IntPtr dentist)
        {
            return PatientFinder.Find(handle, id, uid, last, first, middle, dob, ssn, dentist);
        }
    }
}
