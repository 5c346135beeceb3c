/*
 * Edits one DICOM server entry (friendly name, host, port, AE title, timeout and auto-store flag)
 * in a modal form and can test the server with a verification request. The constructor sets
 * defaults and binds each control to a matching property on the form, so the properties hold the
 * typed values and are what the caller reads back. OK and Verify both run ValidateEntries first,
 * which warns about the first bad field and stops there. Verify builds a verification SCU from a
 * class name in preferences, copies the fields into it and runs it; the completion handler reports
 * the result and re-enables the button.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using System.Text.RegularExpressions;

using RalraTra.Dicom.Pacs;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
    public partial class DicomServerDialog : Form
    {
        #region Delegates
        /// <summary>
        /// Gets the entered friendly name; returning true makes validation reject that name as
        /// already in use.
        /// </summary>
        public delegate bool DuplicateTest(string friendlyName);
        #endregion Delegates
        
        #region Constructor
        /// <summary>
        /// ValidateEntries calls the stored delegate directly, so the caller must pass a non-null
        /// test.
        /// </summary>
        public DicomServerDialog(DuplicateTest duplicateTest)
        {
            InitializeComponent();
            {
                this.BackColor = DexisColors.DexisBackColor;

                // Defaults are assigned before the bindings are added, so each control shows these
                // values when it is bound.
                FriendlyName    = "FriendlyName";
                Peer            = "localhost";
                Port            = "104";
                AETitle         = "ANY_SCP_TITLE";
                Timeout         = "5";
                AutoStore       = false;
                TestForDuplicateName = duplicateTest;

                //  Set up the data bindings
                FriendlyName_textBox.DataBindings.Add("Text", this, "FriendlyName");
                // With the default update mode, a binding copies the control's value into its
                // property when the control is validated, such as on leaving it.
                Hostname_textBox.DataBindings.Add("Text", this, "Peer");
                InputPort_textBox.DataBindings.Add("Text", this, "Port");
                AETitle_textBox.DataBindings.Add("Text", this, "AETitle");
                Timeout_textBox.DataBindings.Add("Text", this, "Timeout");
                // The checkbox binds its Checked state, not text, to the bool property.
                StoreNewImages_checkBox.DataBindings.Add("Checked", this, "AutoStore");
            }
        }
        #endregion Constructor
        
        #region Properties
        public string FriendlyName
        {
            get { return friendlyName; }
            set { friendlyName = value; }
        }

        public string Peer
        {
            get { return peer; }
            set { peer = value; }
        }

        /// <summary>
        /// Port and Timeout are kept as text, so any typed value reaches ValidateEntries, which
        /// does the parsing.
        /// </summary>
        public string Port
        {
            get { return port; }
            set { port = value; }
        }

        public string AETitle
        {
            get { return aeTitle; }
            set { aeTitle = value; }
        }

        public string Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        public bool AutoStore
        {
            get { return autoStore; }
            set { autoStore = value; }
        }

        /// <summary>
        /// Holds the caller's duplicate-name delegate for ValidateEntries.
        /// </summary>
        private DuplicateTest TestForDuplicateName
        {
            get { return duplicateTest; }
            set { duplicateTest = value; }
        }
        #endregion Properties
        
        #region Private Methods
        /// <summary>
        /// Checks name, duplicate name, AE title, peer, port and timeout in that order, showing one
        /// warning and returning false at the first failure.
        /// </summary>
        private bool ValidateEntries()
        {
            //  Validate the friendly name
            string friendlyNamePattern = @"^\w+$"; // only one or more alphanumberic chars.
            Regex expression = new Regex(friendlyNamePattern);
            // The pattern needs one or more word characters and nothing else: "Server_1" passes,
            // "my server" or an empty name fails.
            Match matching = expression.Match(FriendlyName);
            if (!matching.Success)
            {
                MessageBox.Show(string.Format(RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_OK_Click_Bad_FriendlyName, FriendlyName),
                    RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_OK_Click_Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            else if (TestForDuplicateName(FriendlyName))
            {
                MessageBox.Show(string.Format(RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_OK_Click_DuplicateServer, FriendlyName),
                                RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_OK_Click_Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            //  Validate the AETitle
            string aeTitlePattern = @"^\w+$"; // only one or more alphanumberic chars.
            expression = new Regex(aeTitlePattern);
            matching = expression.Match(AETitle);
            // The AE title must match the same pattern and be at most 16 characters, so a
            // 17-character title is rejected even though it matches.
            if (!matching.Success || AETitle.Length > 16)
            {
                MessageBox.Show(string.Format(RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_OK_Click_Bad_AE_TITLE, AETitle),
                    RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_OK_Click_Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            //  Validate the peer name
            // Host must have at least one character that is not a digit or white space.
            // Host can be delimited by periods.
            // Host can be an IP address.
            string peerPattern = @"^(\.*[^\d\s])+|(\b(?:\d{1,3}\.){3}\d{1,3}\b)$";
            expression = new Regex(peerPattern);
            matching = expression.Match(Peer);
            if (!matching.Success)
            {
                MessageBox.Show(string.Format(RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_OK_Click_Bad_Peer, Peer),
                    RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_OK_Click_Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            //  Validate the port number
            int portNumber;
            // Accepts 1 through 65535; "0", "70000" and non-numeric text all fail.
            if (!(int.TryParse(Port, out portNumber) && portNumber > 0 && portNumber <= 65535))
            {
                MessageBox.Show(string.Format(RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_OK_Click_Bad_Input_Port, Port),
                    RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_OK_Click_Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            //  Validate the timeout
            int timeout;
            // Must parse as an int above zero, so "2.5" is rejected even though it is later parsed
            // as a double.
            if (!(int.TryParse(Timeout, out timeout) && timeout > 0))
            {
                MessageBox.Show(string.Format(RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_OK_Click_Bad_Timeout, Timeout),
                    RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_OK_Click_Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }
        #endregion Private Methods

        #region Private Event Handlers
        /// <summary>
        /// Setting DialogResult only on success closes the modal form; the Cancel button closes it
        /// through its own DialogResult without validation.
        /// </summary>
        private void OK_Click(object sender, EventArgs e)
        {
            if (ValidateEntries())
                DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// A timeout gets the "no answer" message, any other error shows its message, and no error
        /// reports that the server answered.
        /// </summary>
        private void VerificationWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Cursor = Cursors.Default;

            if (e.Error != null && e.Error is TimeoutException)
                MessageBox.Show(string.Format(RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_VerificationWorkerCompleted_No_Answer,
                    FriendlyName, Peer, Port, AETitle), RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_OK_Click_Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            else if (e.Error != null)
                MessageBox.Show(string.Format(RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_VerificationWorkerCompleted_Unknown_Exception, 
                    e.Error.Message ?? "Unknown error."), 
                    RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_OK_Click_Error,  MessageBoxButtons.OK, MessageBoxIcon.Warning);
            else
                MessageBox.Show(string.Format(RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_VerificationWorkerCompleted_Server_Answered,
                    FriendlyName, Peer, Port, AETitle), RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_VerificationWorkerCompleted_Info,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Re-enabled in every branch so another verification can be started.
            VerifyServer_button.Enabled = true;
        }

        private void VerifyServer_Click(object sender, EventArgs e)
        {
            if (!ValidateEntries())
                return;

            // The factory result is checked for null before use; on null the class name is shown
            // and nothing runs.
            string classType = DEXISPreferences.DicomPacs.VerificationScuClass;
            IVerificationScu scu = ScuObjectFactory.CreateInstance<IVerificationScu>(classType);
            if (scu == null)
            {
                MessageBox.Show(string.Format(RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_VerifyServer_Click_Internal_Error,
                                classType), RalraTra.Unified_Core.Properties.Resources.StringDicomServerDialog_OK_Click_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The calling AE title comes from the global preferences, while the remote AE title,
            // host and port come from this dialog.
            scu.CallingAETitle = DEXISPreferences.DicomPacs.AETitle;
            // These parses succeed here because ValidateEntries has just accepted Port and Timeout
            // as positive integers.
            scu.Timeout = double.Parse(Timeout);
            scu.RemoteAETitle = AETitle;
            scu.Port = int.Parse(Port);
            scu.Peer = Peer;
            // The handler is attached before RunWorkerAsync so the completion is received.
            scu.RunWorkerCompleted += new RunWorkerCompletedEventHandler(VerificationWorkerCompleted);
            // With a timeout of 5 the simulator gets TimeoutAfter 5 and UnknownErrorAfter 0; with
            // 15 it gets 0 and 5; with exactly 10 both are 0.
            if (scu.GetType() == typeof(VerificationSimulator)) {
                // If the timeout is less than 10 seconds timeout before sending a
                // server's answer. Else no timeout, we want the original exception thrown.
                (scu as VerificationSimulator).TimeoutAfter = (scu.Timeout < 10) ? 5d : 0d;
                // If the timeout is greater than 10 seconds timeout before sending an
                // unknown exception. Else no throw, we want the original timeout exception.
                (scu as VerificationSimulator).UnknownErrorAfter = (scu.Timeout > 10) ? 5d : 0d;
            }
            // Disabled until the completion handler runs, so a second verification cannot start
            // over the first.
            VerifyServer_button.Enabled = false;
            Cursor = Cursors.WaitCursor;
            scu.RunWorkerAsync();
        }
        #endregion Private Event Handlers
    }
}
