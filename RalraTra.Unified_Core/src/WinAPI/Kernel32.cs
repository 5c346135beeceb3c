using System;
using System.Runtime.InteropServices;
using System.Text;

namespace RalraTra.Unified_Core.WinAPI
{
    /// <summary>
    /// Represents the static functions of the Windows kernel used here: INI profile strings,
    /// memory moves and short path names.
    /// </summary>
    public class Kernel32
    {
        /// <summary>
        /// Copies the value of key in section of the INI file into returnedString (at most size
        /// characters, cut short if longer); def is copied when the file, section or key is absent.
        /// Returns the number of characters copied.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
        public static extern uint GetPrivateProfileString(string section, string key, string def, StringBuilder returnedString, uint size, string fileName);

        /// <summary>
        /// Writes key=value into section of the INI file, creating the file and section if needed.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileString")]
        public static extern bool WritePrivateProfileString(string section, string key, string value, string fileName);

        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        public static extern void MoveMemory(IntPtr destination, IntPtr source, int length);

        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        public static extern unsafe void MoveMemory(void* destination, void* source, int length);

        [DllImport("kernel32.dll", EntryPoint = "GetShortPathName")]
        public static extern int GetShortPathName(string longPath, StringBuilder shortPath, int bufferSize);
    }
}
