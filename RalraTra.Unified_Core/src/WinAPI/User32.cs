/*
 * Declares P/Invoke entry points into user32.dll, with the flag, message and show-command values
 * they take. Drawing can be paused through SendMessage with WM_SETREDRAW and repainted with
 * RedrawWindow. EnumWindows with GetWindowText finds a top-level window by title, which IsIconic,
 * ShowWindowAsync with Restore, GetLastActivePopup and SetForegroundWindow then bring forward.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace RalraTra.Unified_Core.WinAPI
{
    /// <summary>
    /// Represents the static functions of the Windows user interface used here: messages, redraw,
    /// cursors and top-level window activation.
    /// </summary>
    public class User32
    {
        /// <summary>
        /// Called once for each top-level window; returning 0 stops the enumeration.
        /// </summary>
        public delegate int EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        /// <summary>
        /// Values combine by bitwise OR; for example Invalidate | Erase | Frame | AllChildren gives
        /// 0x0485.
        /// </summary>
        [Flags]
        public enum RedrawWindowFlags : uint
        {
            Invalidate = 0x0001,
            Erase = 0x0004,
            Frame = 0x0400,
            AllChildren = 0x0080,
        }

        /// <summary>
        /// The result depends on the message; with WM_SETREDRAW, a wParam of 0 stops redrawing and
        /// 1 resumes it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "RedrawWindow")]
        public static extern bool RedrawWindow(IntPtr hWnd, IntPtr updateRect, IntPtr updateRegion, RedrawWindowFlags flags);

        [DllImport("user32.dll", EntryPoint = "LoadCursorFromFile")]
        public static extern IntPtr LoadCursorFromFile(string fileName);

        [DllImport("user32.dll", EntryPoint = "EnumWindows")]
        public static extern bool EnumWindows(EnumWindowsProc callback, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "GetWindowTextLength")]
        public static extern int GetWindowTextLength(IntPtr hWnd);

        /// <summary>
        /// At most maxCount - 1 characters plus a terminating null are copied, so a whole title
        /// needs GetWindowTextLength(hWnd) + 1.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowText")]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);

        [DllImport("user32.dll", EntryPoint = "IsIconic")]
        public static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// Posts the command to the window's thread and returns without waiting for it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ShowWindowAsync")]
        public static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        [DllImport("user32.dll", EntryPoint = "GetLastActivePopup")]
        public static extern IntPtr GetLastActivePopup(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    }

    /// <summary>
    /// Window message numbers sent through User32.SendMessage.
    /// </summary>
    public enum WindowMessages : uint
    {
        WM_SETREDRAW = 0x000B,
    }

    /// <summary>
    /// Show commands for User32.ShowWindowAsync.
    /// </summary>
    public enum WindowShowStyle
    {
        Restore = 9,
    }
}
