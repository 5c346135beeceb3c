using System.Windows.Forms;
using System.IO;

namespace RalraTra.Unified_Core.DEXISSpecific
{
    /// <summary>
    /// SYDAVIA has specific requirements for how single-key shortcuts translate to commands
    /// </summary>
    public static class SydaviaShortcuts
    {
        private const int WmKeydown = 0x100;

        /// <summary>
        /// Cached result of the disable-file check; null until the first call to TranslateShortcut,
        /// after which it is never recomputed, so adding or removing the file needs a restart.
        /// </summary>
        private static bool? killSwitch;

        /// <summary>
        /// Returns true if we want to process this key without changes
        /// </summary>
        public static bool IsSpecialKey(Keys key)
        {
            // Compares the whole value including modifiers, so Shift+Left, for example, is not
            // treated as special.
            switch (key)
            {
                case Keys.Return:
                case Keys.Escape:
                case Keys.Space:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                case Keys.Delete:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true if we want to apply our blanket Alt to this key
        /// </summary>
        public static bool IsKeptKey(Keys key)
        {
            // Masks off modifiers so Shift+A still matches A; only presses without Control or Alt
            // are kept, checked below.
            switch (key & Keys.KeyCode)
            {
                case Keys.Back:
                case Keys.Return:
                case Keys.Space:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                case Keys.Delete:
                case Keys.D0:
                case Keys.D1:
                case Keys.D2:
                case Keys.D3:
                case Keys.D4:
                case Keys.D5:
                case Keys.D6:
                case Keys.D7:
                case Keys.D8:
                case Keys.D9:
                case Keys.A:
                case Keys.B:
                case Keys.C:
                case Keys.D:
                case Keys.E:
                case Keys.F:
                case Keys.G:
                case Keys.H:
                case Keys.I:
                case Keys.J:
                case Keys.K:
                case Keys.L:
                case Keys.M:
                case Keys.N:
                case Keys.O:
                case Keys.P:
                case Keys.Q:
                case Keys.R:
                case Keys.S:
                case Keys.T:
                case Keys.U:
                case Keys.V:
                case Keys.W:
                case Keys.X:
                case Keys.Y:
                case Keys.Z:
                case Keys.NumPad0:
                case Keys.NumPad1:
                case Keys.NumPad2:
                case Keys.NumPad3:
                case Keys.NumPad4:
                case Keys.NumPad5:
                case Keys.NumPad6:
                case Keys.NumPad7:
                case Keys.NumPad8:
                case Keys.NumPad9:
                case Keys.Oemplus:
                case Keys.Oemcomma:
                case Keys.OemMinus:
                case Keys.OemPeriod:
                case Keys.OemQuestion:
                    // Shift alone is allowed, so Shift+2 also becomes Alt+Shift+2.
                    return (key & (Keys.Control | Keys.Alt)) == 0;
            }

            return false;
        }

        /// <summary>
        /// Convert certain keystrokes in shortcut keys to Alt+ that way a shortcut key like
        /// "2" will work X-ray mounts instead of just while the image window has focus.
        /// </summary>
        public static Keys TranslateShortcut(Keys keyData)
        {
            // The disable file is looked up next to the executable, once per process.
            if (!killSwitch.HasValue) killSwitch = File.Exists(Path.Combine(Application.StartupPath, "DisableSingleKeyCmd.txt"));
            if (killSwitch.HasValue && killSwitch.Value) return keyData; // in case of emergency

            // Keys already carrying Control or Alt pass through unchanged, which also keeps an
            // already translated Alt key from being translated again.
            if ((keyData & (Keys.Control | Keys.Alt)) != 0) return keyData; // to avoid crazy recursion
            // Return, Space, the arrows and Delete are kept as plain keys even though IsKeptKey
            // lists them.
            if (IsSpecialKey(keyData)) return keyData;

            if (!IsKeptKey(keyData)) return keyData;

            // Example: D2 becomes Alt+D2, so the shortcut fires anywhere in the window.
            return keyData | Keys.Alt;
        }
    }
}
