/*
 * Shows a dialog with a licensed component's details and lets the user enter a new expiration date
 * and registration number. Component and LicensingService must be set before the form loads: Load
 * calls TestRegistration and then fills the read-only fields from them, and FormClosing passes the
 * entered values to RegisterComponent when the dialog ends with OK. Side buttons print the
 * agreement file as is, or merge practice name, phone, component id and current expiration date
 * into a form template, write it to a temporary file, print it and delete it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using RalraTra.Unified_Core.Printing;
using RalraTra.Unified_Core.DEXISSpecific;
using RalraTra.Unified_Core.DEXISSpecific.Help;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing
{
    /// <summary>
    /// An interface to provide component licensing details
    /// </summary>
    public class LicensedComponentDetailsDialog : Form
    {
        /// <summary>
        /// Token to be replaced with the practice name when printing the form
        /// </summary>
        public static string PracticeNameMergeToken = "<name>";

        /// <summary>
        /// Token to be replaced with the telephone number when printing the form
        /// </summary>
        public static string TelephoneMergeToken = "<phone>";

        /// <summary>
        /// Token to be replaced with the system name when printing the form
        /// </summary>
        public static string ComponentMergeToken = "<comp>";

        /// <summary>
        /// Token to be replaced with current expiration date when printing the form
        /// </summary>
        public static string ExpirationDateMergeToken = "<olddate>";

        private TextBox textBoxPracticeName;
        private TextBox textBoxPhone;
        /// <summary>
        /// Read-only, borderless boxes; InitializeComponent sets them up and no other method reads
        /// or writes them.
        /// </summary>
        private TextBox textBox3;
        private TextBox textBox5;
        private Button buttonPrintLicense;
        private Button buttonPrintForm;
        private Button buttonDone;
        private Button buttonLater;
        private TextBox textBoxComponentName;
        private TextBox textBoxPrevExpirationDate;
        /// <summary>
        /// One of only two editable text boxes; its Validating handler rewrites whatever the user
        /// types into a short date or an empty string.
        /// </summary>
        private TextBox textBoxNewExpriationDate;
        /// <summary>
        /// Editable; its text goes unchanged to RegisterComponent as the registration code.
        /// </summary>
        private TextBox textBoxRegistrationNumber;
        private Button buttonShowIntroduction;
        /// <summary>
        /// Balloon tooltips for every control, created in the components container so Dispose frees
        /// it.
        /// </summary>
        private ToolTip toolTipProvider;
        /// <summary>
        /// Every control is given the same PDF bookmark name, so help opens at one place for the
        /// whole dialog.
        /// </summary>
        private PDFHelpProvider LicensedComphelp;
        private IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the LicensedComponentDetailsDialog class.
        /// </summary>
        public LicensedComponentDetailsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the component to license
        /// </summary>
        public LicensedComponent Component
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the licensing service to license the component with
        /// </summary>
        public ComponentLicensingService LicensingService
        {
            get;
            set;
        }

        /// <summary>
        /// Attempts to register the component when the dialog is closed
        /// </summary>
        /// <param name="sender">This dialog's object</param>
        /// <param name="e">Event args containing closing reason</param>
        private void LicensedComponentDetailsDialogFormClosing(object sender, FormClosingEventArgs e)
        {
            // Only the Done button carries DialogResult.OK; closing by Later or the window frame
            // skips registration.
            if (this.DialogResult == DialogResult.OK)
            {
                // An empty or unparsable date reaches the service as null.
                if (!this.LicensingService.RegisterComponent(Component, textBoxPracticeName.Text, textBoxPhone.Text, ParseDate(textBoxNewExpriationDate.Text), textBoxRegistrationNumber.Text))
                {
                    if (MessageBox.Show(this,
                        RalraTra.Unified_Core.Properties.Resources.StringLicensedComponentDetailsDialogInvalidCode, 
                        RalraTra.Unified_Core.Properties.Resources.StringLicensedComponentDetailsDialogInvalidCodeTitle,
                        MessageBoxButtons.RetryCancel, 
                        MessageBoxIcon.Warning) == DialogResult.Retry)
                    {
                        // Retry keeps the dialog open with the entered values so the user can
                        // correct the code.
                        e.Cancel = true;
                    }
                    else
                    {
                        // Turning the result into Cancel tells the caller that no registration
                        // took place.
                        this.DialogResult = DialogResult.Cancel;
                    }
                }
            }
        }

        /// <summary>
        /// Attempts to parse the entered date so that it may be converted back to a system formatted string for consistency
        /// </summary>
        /// <param name="date">The date to parse</param>
        private DateTime? ParseDate(string date)
        {
            DateTime? returnVal = null;

            DateTime value;
            // Parses with the current culture, matching the short date string written back by the
            // validation handler.
            if (DateTime.TryParse(date, CultureInfo.CurrentCulture, DateTimeStyles.None, out value))
            {
                returnVal = value;
            }

            return returnVal;
        }

        /// <summary>
        /// Updates the UI with information for the license dialog
        /// </summary>
        /// <param name="sender">This dialog object</param>
        /// <param name="e">Form load event args</param>
        private void LicensedComponentDetailsDialogLoad(object sender, EventArgs e)
        {
            // If either property is missing, the fields keep their designer values.
            if (Component != null && LicensingService != null)
            {
                // Called before any field is filled from the service or component.
                LicensingService.TestRegistration(Component);

                textBoxPracticeName.Text = LicensingService.PracticeName;
                textBoxPhone.Text = LicensingService.PhoneNumber;
                textBoxPrevExpirationDate.Text = Component.ExpriationDateAsString;
                textBoxComponentName.Text = Component.Id;
                // Appends the id to the button's resource text rather than replacing it.
                buttonShowIntroduction.Text += Component.Id;
                buttonShowIntroduction.Visible = Component.HasIntroduction;
            }
        }

        /// <summary>
        /// Displays the component demo introduction
        /// </summary>
        /// <param name="sender">Show demo button</param>
        /// <param name="e">Event args for button click</param>
        private void ButtonShowIntroductionClick(object sender, EventArgs e)
        {
            try
            {
                // Hands the path to the shell; any exception, such as a missing file, falls
                // through to the error message.
                Process.Start(Component.DemoPresentation);
            }
            catch
            {
                MessageBox.Show(this,
                    string.Format(RalraTra.Unified_Core.Properties.Resources.StringLicensedComponentDetailsDialogDemoLaunchErrorMsg, Component.DemoPresentation),
                    RalraTra.Unified_Core.Properties.Resources.StringLicensedComponentDetailsDialogDemoLaunchErrorTitle,
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Prints the license agreement
        /// </summary>
        /// <param name="sender">Print license agreement button</param>
        /// <param name="e">Event args for button click</param>
        private void ButtonPrintLicenseClick(object sender, EventArgs e)
        {
            PrintFile(Component.LicenseAgreementFilePath);
        }

        /// <summary>
        /// Prints the license agreement form
        /// </summary>
        /// <param name="sender">Print agreement form button</param>
        /// <param name="e">Event args for button click</param>
        private void ButtonPrintFormClick(object sender, EventArgs e)
        {
            //
            // Read in the license agreement form template
            //
            string form = string.Empty;
            TextReader tr = null;

            try
            {
                tr = new StreamReader(Component.LicenseFormFilePath);
                form = tr.ReadToEnd();
            }
            catch(Exception exp)
            {
                // On a read error the message shows the template path and the exception text.
                MessageBox.Show(string.Format(RalraTra.Unified_Core.Properties.Resources.StringFileLoadError, Component.LicenseFormFilePath, exp.Message));
            }
            finally
            {
                if (tr != null) tr.Close();
            }

            //
            // Merge form with current licensing values
            //
            form = form.Replace(PracticeNameMergeToken, " " + LicensingService.PracticeName);
            // Each token is replaced in every occurrence by a space plus the value; for example
            // "Tel:<phone>" with phone 555-0100 becomes "Tel: 555-0100".
            form = form.Replace(TelephoneMergeToken, " " + LicensingService.PhoneNumber);
            form = form.Replace(ComponentMergeToken, " " + Component.Id);
            form = form.Replace(ExpirationDateMergeToken, " " + Component.ExpriationDateAsString);

            //
            // Write out merged for to tmp file and print it
            //
            string tmpFilePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + Component.Id + ".txt";
            // The file name comes from the component id, so a later print for the same component
            // overwrites the same file.
            File.WriteAllText(tmpFilePath, form);
            // PrintFile handles its own failures, so the delete below runs even when printing
            // fails.
            PrintFile(tmpFilePath);
            File.Delete(tmpFilePath);
        }

        /// <summary>
        /// Sends a text file to the printer
        /// </summary>
        /// <param name="filePath">The file to be printed</param>
        private void PrintFile(string filePath)
        {
            try
            {
                // The dialog is passed as the owner for the print process.
                TextFilePrinter tfp = new TextFilePrinter(filePath, this);
                tfp.Print();
            }
            catch
            {
                // Every print failure, whatever its cause, ends in this one message naming the
                // file.
                MessageBox.Show(this, 
                    string.Format(RalraTra.Unified_Core.Properties.Resources.StringLicensedComponentDetailsDialogPrintFileErrorMsg,filePath),  
                    RalraTra.Unified_Core.Properties.Resources.StringLicensedComponentDetailsDialogPrintFileErrorTitle, 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Validates the date format of the field
        /// </summary>
        /// <param name="sender">The calling object</param>
        /// <param name="e">Event args containing action source and cancel status</param>
        private void TextBoxNewExpriationDateValidating(object sender, CancelEventArgs e)
        {
            // Empty input, or input holding any whitespace such as "Jan 5 2025", clears the field
            // instead of being parsed.
            if (string.IsNullOrEmpty(textBoxNewExpriationDate.Text) || textBoxNewExpriationDate.Text.Any(c => Char.IsWhiteSpace(c)))
            {
                textBoxNewExpriationDate.Text = string.Empty;
            }
            else
            {
                DateTime? date = ParseDate(textBoxNewExpriationDate.Text);

                // A parsable entry is rewritten in short date form, e.g. "2025-12-31" shows as
                // 12/31/2025 under US culture; text that does not parse, such as "abc", is
                // replaced by the date 30 days from now.
                textBoxNewExpriationDate.Text = ((date.HasValue) ? date.Value.ToShortDateString() : DateTime.Now.AddDays(30).ToShortDateString());
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container holds the tooltip provider; the controls themselves are
            // disposed by the base Form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            Label label1;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LicensedComponentDetailsDialog));
            this.textBoxPracticeName = new TextBox();
            this.textBoxPhone = new TextBox();
            this.textBox3 = new TextBox();
            this.textBox5 = new TextBox();
            this.buttonPrintLicense = new Button();
            this.buttonPrintForm = new Button();
            this.buttonDone = new Button();
            this.buttonLater = new Button();
            this.textBoxComponentName = new TextBox();
            this.textBoxPrevExpirationDate = new TextBox();
            this.textBoxNewExpriationDate = new TextBox();
            this.textBoxRegistrationNumber = new TextBox();
            this.buttonShowIntroduction = new Button();
            this.toolTipProvider = new ToolTip(this.components);
            this.LicensedComphelp = new PDFHelpProvider();
            label1 = new Label();
            Label label2 = new Label();
            Label label3 = new Label();
            Label label4 = new Label();
            Label label5 = new Label();
            Label label6 = new Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AccessibleDescription = null;
            label1.AccessibleName = null;
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            this.LicensedComphelp.SetPDFBookmark(label1, "LicensedComponentDetailsDialog");
            this.toolTipProvider.SetToolTip(label1, resources.GetString("label1.ToolTip"));
            // 
            // label2
            // 
            label2.AccessibleDescription = null;
            label2.AccessibleName = null;
            resources.ApplyResources(label2, "label2");
            label2.Font = null;
            label2.Name = "label2";
            this.LicensedComphelp.SetPDFBookmark(label2, "LicensedComponentDetailsDialog");
            this.toolTipProvider.SetToolTip(label2, resources.GetString("label2.ToolTip"));
            // 
            // label3
            // 
            label3.AccessibleDescription = null;
            label3.AccessibleName = null;
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            this.LicensedComphelp.SetPDFBookmark(label3, "LicensedComponentDetailsDialog");
            this.toolTipProvider.SetToolTip(label3, resources.GetString("label3.ToolTip"));
            // 
            // label4
            // 
            label4.AccessibleDescription = null;
            label4.AccessibleName = null;
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            this.LicensedComphelp.SetPDFBookmark(label4, "LicensedComponentDetailsDialog");
            this.toolTipProvider.SetToolTip(label4, resources.GetString("label4.ToolTip"));
            // 
            // label5
            // 
            label5.AccessibleDescription = null;
            label5.AccessibleName = null;
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            this.LicensedComphelp.SetPDFBookmark(label5, "LicensedComponentDetailsDialog");
            this.toolTipProvider.SetToolTip(label5, resources.GetString("label5.ToolTip"));
            // 
            // label6
            // 
            label6.AccessibleDescription = null;
            label6.AccessibleName = null;
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            this.LicensedComphelp.SetPDFBookmark(label6, "LicensedComponentDetailsDialog");
            this.toolTipProvider.SetToolTip(label6, resources.GetString("label6.ToolTip"));
            // 
            // textBoxPracticeName
            // 
            this.textBoxPracticeName.AccessibleDescription = null;
            this.textBoxPracticeName.AccessibleName = null;
            resources.ApplyResources(this.textBoxPracticeName, "textBoxPracticeName");
            this.textBoxPracticeName.BackgroundImage = null;
            this.textBoxPracticeName.Font = null;
            this.textBoxPracticeName.Name = "textBoxPracticeName";
            this.LicensedComphelp.SetPDFBookmark(this.textBoxPracticeName, "LicensedComponentDetailsDialog");
            this.textBoxPracticeName.ReadOnly = true;
            this.toolTipProvider.SetToolTip(this.textBoxPracticeName, resources.GetString("textBoxPracticeName.ToolTip"));
            // 
            // textBoxPhone
            // 
            this.textBoxPhone.AccessibleDescription = null;
            this.textBoxPhone.AccessibleName = null;
            resources.ApplyResources(this.textBoxPhone, "textBoxPhone");
            this.textBoxPhone.BackgroundImage = null;
            this.textBoxPhone.Font = null;
            this.textBoxPhone.Name = "textBoxPhone";
            this.LicensedComphelp.SetPDFBookmark(this.textBoxPhone, "LicensedComponentDetailsDialog");
            this.textBoxPhone.ReadOnly = true;
            this.toolTipProvider.SetToolTip(this.textBoxPhone, resources.GetString("textBoxPhone.ToolTip"));
            // 
            // textBox3
            // 
            this.textBox3.AccessibleDescription = null;
            this.textBox3.AccessibleName = null;
            resources.ApplyResources(this.textBox3, "textBox3");
            this.textBox3.BackgroundImage = null;
            this.textBox3.BorderStyle = BorderStyle.None;
            this.textBox3.Name = "textBox3";
            this.LicensedComphelp.SetPDFBookmark(this.textBox3, "LicensedComponentDetailsDialog");
            this.textBox3.ReadOnly = true;
            this.toolTipProvider.SetToolTip(this.textBox3, resources.GetString("textBox3.ToolTip"));
            // 
            // textBox5
            // 
            this.textBox5.AccessibleDescription = null;
            this.textBox5.AccessibleName = null;
            resources.ApplyResources(this.textBox5, "textBox5");
            this.textBox5.BackgroundImage = null;
            this.textBox5.BorderStyle = BorderStyle.None;
            this.textBox5.Name = "textBox5";
            this.LicensedComphelp.SetPDFBookmark(this.textBox5, "LicensedComponentDetailsDialog");
            this.textBox5.ReadOnly = true;
            this.toolTipProvider.SetToolTip(this.textBox5, resources.GetString("textBox5.ToolTip"));
            // 
            // buttonPrintLicense
            // 
            this.buttonPrintLicense.AccessibleDescription = null;
            this.buttonPrintLicense.AccessibleName = null;
            resources.ApplyResources(this.buttonPrintLicense, "buttonPrintLicense");
            this.buttonPrintLicense.BackgroundImage = null;
            this.buttonPrintLicense.Name = "buttonPrintLicense";
            this.LicensedComphelp.SetPDFBookmark(this.buttonPrintLicense, "LicensedComponentDetailsDialog");
            this.toolTipProvider.SetToolTip(this.buttonPrintLicense, resources.GetString("buttonPrintLicense.ToolTip"));
            this.buttonPrintLicense.UseVisualStyleBackColor = true;
            this.buttonPrintLicense.Click += new EventHandler(this.ButtonPrintLicenseClick);
            // 
            // buttonPrintForm
            // 
            this.buttonPrintForm.AccessibleDescription = null;
            this.buttonPrintForm.AccessibleName = null;
            resources.ApplyResources(this.buttonPrintForm, "buttonPrintForm");
            this.buttonPrintForm.BackgroundImage = null;
            this.buttonPrintForm.Name = "buttonPrintForm";
            this.LicensedComphelp.SetPDFBookmark(this.buttonPrintForm, "LicensedComponentDetailsDialog");
            this.toolTipProvider.SetToolTip(this.buttonPrintForm, resources.GetString("buttonPrintForm.ToolTip"));
            this.buttonPrintForm.UseVisualStyleBackColor = true;
            this.buttonPrintForm.Click += new EventHandler(this.ButtonPrintFormClick);
            // 
            // buttonDone
            // 
            this.buttonDone.AccessibleDescription = null;
            this.buttonDone.AccessibleName = null;
            resources.ApplyResources(this.buttonDone, "buttonDone");
            this.buttonDone.BackgroundImage = null;
            this.buttonDone.DialogResult = DialogResult.OK;
            this.buttonDone.Name = "buttonDone";
            this.LicensedComphelp.SetPDFBookmark(this.buttonDone, "LicensedComponentDetailsDialog");
            this.toolTipProvider.SetToolTip(this.buttonDone, resources.GetString("buttonDone.ToolTip"));
            this.buttonDone.UseVisualStyleBackColor = true;
            // 
            // buttonLater
            // 
            this.buttonLater.AccessibleDescription = null;
            this.buttonLater.AccessibleName = null;
            resources.ApplyResources(this.buttonLater, "buttonLater");
            this.buttonLater.BackgroundImage = null;
            this.buttonLater.DialogResult = DialogResult.Cancel;
            this.buttonLater.Name = "buttonLater";
            this.LicensedComphelp.SetPDFBookmark(this.buttonLater, "LicensedComponentDetailsDialog");
            this.toolTipProvider.SetToolTip(this.buttonLater, resources.GetString("buttonLater.ToolTip"));
            this.buttonLater.UseVisualStyleBackColor = true;
            // 
            // textBoxComponentName
            // 
            this.textBoxComponentName.AccessibleDescription = null;
            this.textBoxComponentName.AccessibleName = null;
            resources.ApplyResources(this.textBoxComponentName, "textBoxComponentName");
            this.textBoxComponentName.BackgroundImage = null;
            this.textBoxComponentName.Name = "textBoxComponentName";
            this.LicensedComphelp.SetPDFBookmark(this.textBoxComponentName, "LicensedComponentDetailsDialog");
            this.textBoxComponentName.ReadOnly = true;
            this.toolTipProvider.SetToolTip(this.textBoxComponentName, resources.GetString("textBoxComponentName.ToolTip"));
            // 
            // textBoxPrevExpirationDate
            // 
            this.textBoxPrevExpirationDate.AccessibleDescription = null;
            this.textBoxPrevExpirationDate.AccessibleName = null;
            resources.ApplyResources(this.textBoxPrevExpirationDate, "textBoxPrevExpirationDate");
            this.textBoxPrevExpirationDate.BackgroundImage = null;
            this.textBoxPrevExpirationDate.Name = "textBoxPrevExpirationDate";
            this.LicensedComphelp.SetPDFBookmark(this.textBoxPrevExpirationDate, "LicensedComponentDetailsDialog");
            this.textBoxPrevExpirationDate.ReadOnly = true;
            this.toolTipProvider.SetToolTip(this.textBoxPrevExpirationDate, resources.GetString("textBoxPrevExpirationDate.ToolTip"));
            // 
            // textBoxNewExpriationDate
            // 
            this.textBoxNewExpriationDate.AccessibleDescription = null;
            this.textBoxNewExpriationDate.AccessibleName = null;
            resources.ApplyResources(this.textBoxNewExpriationDate, "textBoxNewExpriationDate");
            this.textBoxNewExpriationDate.BackgroundImage = null;
            this.textBoxNewExpriationDate.Name = "textBoxNewExpriationDate";
            this.LicensedComphelp.SetPDFBookmark(this.textBoxNewExpriationDate, "LicensedComponentDetailsDialog");
            this.toolTipProvider.SetToolTip(this.textBoxNewExpriationDate, resources.GetString("textBoxNewExpriationDate.ToolTip"));
            this.textBoxNewExpriationDate.Validating += new CancelEventHandler(this.TextBoxNewExpriationDateValidating);
            // 
            // textBoxRegistrationNumber
            // 
            this.textBoxRegistrationNumber.AccessibleDescription = null;
            this.textBoxRegistrationNumber.AccessibleName = null;
            resources.ApplyResources(this.textBoxRegistrationNumber, "textBoxRegistrationNumber");
            this.textBoxRegistrationNumber.BackgroundImage = null;
            this.textBoxRegistrationNumber.Name = "textBoxRegistrationNumber";
            this.LicensedComphelp.SetPDFBookmark(this.textBoxRegistrationNumber, "LicensedComponentDetailsDialog");
            this.toolTipProvider.SetToolTip(this.textBoxRegistrationNumber, resources.GetString("textBoxRegistrationNumber.ToolTip"));
            // 
            // buttonShowIntroduction
            // 
            this.buttonShowIntroduction.AccessibleDescription = null;
            this.buttonShowIntroduction.AccessibleName = null;
            resources.ApplyResources(this.buttonShowIntroduction, "buttonShowIntroduction");
            this.buttonShowIntroduction.BackgroundImage = null;
            this.buttonShowIntroduction.Name = "buttonShowIntroduction";
            this.LicensedComphelp.SetPDFBookmark(this.buttonShowIntroduction, "LicensedComponentDetailsDialog");
            this.toolTipProvider.SetToolTip(this.buttonShowIntroduction, resources.GetString("buttonShowIntroduction.ToolTip"));
            this.buttonShowIntroduction.UseVisualStyleBackColor = true;
            this.buttonShowIntroduction.Click += new EventHandler(this.ButtonShowIntroductionClick);
            // 
            // toolTipProvider
            // 
            this.toolTipProvider.IsBalloon = true;
            // 
            // LicensedComponentDetailsDialog
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.buttonShowIntroduction);
            this.Controls.Add(label6);
            this.Controls.Add(label5);
            this.Controls.Add(label4);
            this.Controls.Add(label3);
            this.Controls.Add(this.textBoxRegistrationNumber);
            this.Controls.Add(this.textBoxNewExpriationDate);
            this.Controls.Add(this.textBoxPrevExpirationDate);
            this.Controls.Add(this.textBoxComponentName);
            this.Controls.Add(this.buttonLater);
            this.Controls.Add(this.buttonDone);
            this.Controls.Add(this.buttonPrintForm);
            this.Controls.Add(this.buttonPrintLicense);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.textBoxPhone);
            this.Controls.Add(this.textBoxPracticeName);
            this.Controls.Add(label2);
            this.Controls.Add(label1);
            this.Controls.Add(this.textBox5);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicensedComponentDetailsDialog";
            this.LicensedComphelp.SetPDFBookmark(this, "LicensedComponentDetailsDialog");
            this.toolTipProvider.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Load += new EventHandler(this.LicensedComponentDetailsDialogLoad);
            this.FormClosing += new FormClosingEventHandler(this.LicensedComponentDetailsDialogFormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
