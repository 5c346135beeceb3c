/*
 * Declares the winmm.dll MCI entry points used to send command strings and to turn their error
 * codes into text.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace RalraTra.Unified_Core.WinAPI
{
    /// <summary>
    /// Represents the static functions representing Windows mci communications.
    /// </summary>
    public class WinMM
    {
        [DllImport("winmm.dll", EntryPoint = "mciSendString")]
        public static extern int mciSendString(string command, StringBuilder returnString, int returnStringSize, System.IntPtr hwndCallback);

        /// <summary>
        /// Same entry point, taking a pointer as the reply buffer for commands whose reply is not
        /// read, for example IntPtr.Zero.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "mciSendString")]
        public static extern int mciSendString(string command, System.IntPtr returnString, int returnStringSize, System.IntPtr hwndCallback);

        [DllImport("winmm.dll", EntryPoint = "mciGetErrorString")]
        public static extern int mciGetErrorString(int errorCode, StringBuilder errorText, int errorTextSize);
    }
}
