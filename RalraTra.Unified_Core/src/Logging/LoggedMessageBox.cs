using System;
using System.Windows.Forms;
using RalraTra.Logging_Core;

namespace RalraTra.Unified_Core.Logging
{
    /// <summary>
    /// A class to wrap native message boxes for some extra forensic logging
    /// </summary>
    public class LoggedMessageBox
    {
        /// <summary>
        /// One logger shared by all calls, named after this class.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof (LoggedMessageBox));

        /// <summary>
        /// Hide the API and make sure that we don't randomly blame the dialog box
        /// </summary>
        private LoggedMessageBox()
        {
        }

        /// <summary>
        /// Output some useful information about why we're exiting
        /// </summary>
        public static void ShowAppExitMessage(Exception e)
        {
            // Logged before the dialog is shown, so the exception is recorded even if the user
            // never dismisses the box.
            Log.Error("Exception", e);

            // Shows only fixed resource text; the exception details go to the log alone.
            MessageBox.Show(Properties.Resources.StringErrorOccurredAndApplicationWillBeClosed,
                Properties.Resources.StringApplicationError, MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }
    }
}
