using System;
using System.Windows.Forms;

using RalraTra.Unified_Core.WinAPI;

namespace RalraTra.Unified_Core.DEXISSpecific.Help
{
    /// <summary>
    /// Helper class that emulates the caption Help button behaviour.
    /// </summary>
    public class HelpButtonEmulator
    {
        private const uint WM_SYSCOMMAND = 0x0112;
        private const int SC_CONTEXTHELP = 0xF180;

        /// <summary>
        /// Emulate pressing the Help button of the window that holds the control
        /// </summary>
        /// <param name="ctl">Control</param>
        public static void ContextHelp(Control ctl)
        {
            // Sending SC_CONTEXTHELP puts the window into help mode, just as the caption Help
            // button does. The next click then raises HelpRequested on the control clicked.
            User32.SendMessage(ctl.Handle, WM_SYSCOMMAND, new System.IntPtr(SC_CONTEXTHELP), System.IntPtr.Zero);
        }

        /// <summary>
        /// Emulate pressing Help Button
        /// </summary>
        /// <param name="ctl">HelpRequest target Control</param>
        /// <param name="btn">Button whose mouse capture is released</param>
        public static void ContextHelp(Control ctl, Button btn)
        {
            // Capture is released first so the button's own click does not keep the mouse and
            // swallow the help-mode click.
            btn.Capture = false;
            ContextHelp(ctl);
        }
    }
}
