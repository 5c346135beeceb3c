using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DentrixConverter
{
    /// <summary>
    /// A class to launch help from a file in the Tool's dir
    /// </summary>
    /// <remarks> This class exports and Interface so that Help can be launched
    /// from any of the UI forms or dialogs of the tool. As long as the class
    /// constructor is passed the Control of the Object that wants to use help
    /// </remarks>
    public class HelpLauncher
    {
        /// <summary>
        /// Window that error dialogs are made modal to.
        /// </summary>
        private readonly IWin32Window _owner;

        /// <summary>
        /// public constructor, must have an owner object to attach help form to
        /// </summary>
        public HelpLauncher(IWin32Window owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// launch help to display a particular help file
        /// </summary>
        /// <param name="helpFile">the path of the help file to open</param>
        public void ShowHelp(string helpFile)
        {
            // Resolved to an absolute path first, so the file is found regardless of the current
            // directory and the error message shows the full path.
            helpFile = Path.GetFullPath(helpFile);
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = helpFile;
                // The shell Open verb hands the file to whichever program is associated with its
                // type, so the manual can be any document type with an associated viewer.
                psi.Verb = "Open";

                // Disposing only frees the local Process object; the viewer keeps running after
                // this method returns.
                using (Process p = new Process())
                {
                    p.StartInfo = psi;
                    p.Start();
                }
            }
            catch
            {
                // Any launch failure, including a missing file or no associated program, lands
                // here and shows the same message.
                MessageBox.Show(
                    _owner,
                    string.Format(Properties.Resources.StringOpenManualErrorMessage,helpFile),
                    Properties.Resources.StringErrorTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
            }

        }
    }
}
