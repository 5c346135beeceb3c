/*
 * Edits one patient record through an IEditablePatientService: the Load handler copies
 * PatientService.Patient into the controls, and the OK handler copies the controls back and calls
 * CommitChanges. PatientService must be assigned before the form loads, because Load reads
 * PatientService.Patient without a null check. The Image field is shared by Load, the
 * picture-acquisition handler, picture deletion and OK. OK saves it only after a successful
 * commit. The dialog closes with OK only when the commit succeeds. Every other result keeps it
 * open with a message.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core.DEXISSpecific.Help;
using RalraTra.Unified_Core.Database;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.DEXISSpecific
{
    public class EditPatientDialog : Form
    {
        #region Member Variables

        /// <summary>
        /// Picture to save on a successful OK. Load fills it from the stored picture, the
        /// acquisition dialog replaces it, and deleting the stored picture clears it.
        /// </summary>
        public RasterImage Image = null;

        private System.Windows.Forms.Label labelSex;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxSocialSecurityNumber;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxDateOfBirth;
        private System.Windows.Forms.Label labelSocialSecurityNumber;
        private System.Windows.Forms.Label labelDateOfBirth;
        private System.Windows.Forms.RadioButton radioButtonFemale;
        private System.Windows.Forms.RadioButton radioButtonMale;
        private System.Windows.Forms.TextBox textBoxLastName;
        private System.Windows.Forms.Label labelLastName;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.TextBox textBoxMiddleName;
        private System.Windows.Forms.Label labelMiddleName;
        private System.Windows.Forms.TextBox textBoxFirstName;
        private System.Windows.Forms.Label labelFirstName;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.GroupBox groupBoxPatient;
        private System.Windows.Forms.Label labelReferrer;
        private System.Windows.Forms.Label labelProvider;
        private System.Windows.Forms.ComboBox comboBoxReferrer;
        private System.Windows.Forms.ComboBox comboBoxProvider;
        private PDFHelpProvider EditPatientHelp;
        private System.Windows.Forms.TextBox textBoxPatientID;
        private System.Windows.Forms.Label labelPatientID;
        private System.Windows.Forms.Button buttonPatientPicture;
        private System.Windows.Forms.Button _buttonDeletePatientPicutre;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button _buttonDeleteDemoImages;
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Class Properties

        /// <summary>
        /// Must be set before the dialog is shown. The form reads Patient, Title and
        /// AutomaticExternalId from it and writes all edits back through it.
        /// </summary>
        public IEditablePatientService PatientService { get; set; }

        #endregion Class Properties

        #region Class Constructor(s)

        public EditPatientDialog()
        {
            InitializeComponent();

            // Set after InitializeComponent, so this color wins over any value applied from the
            // form's resources.
            BackColor = DexisColors.DexisBackColor;
        }
        #endregion Class Constructor(s)

        #region Private Implementation

        /// <summary>
        /// Pairs a nullable database id with display text. The combo boxes show ToString, which
        /// returns Name. The string constructor makes the unassigned entry, whose null Id becomes a
        /// null provider or referrer on OK.
        /// </summary>
        private class ComboBoxItem
        {
            public readonly int? Id;
            public readonly string Name;

            public ComboBoxItem(DexPerson person)
            {
                Id = person.ID;
                Name = person.FullName;
            }

            public ComboBoxItem(string name)
            {
                Id = null;
                Name = name;
            }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// Adds the unassigned entry first and selects it, then appends persons in the order given.
        /// A removed person is listed only when it is the current assignment, so the existing link
        /// stays visible. Example: with activeItem 7, removed person 7 is listed and selected, and
        /// removed person 9 is skipped. If no id matches, the unassigned entry stays selected.
        /// Items are appended to whatever the combo already holds.
        /// </summary>
        private static void PopulateCombo<TT>(ComboBox combo, IEnumerable<TT> items, int? activeItem)
            where TT : DexPerson
        {
            combo.Items.Add(new ComboBoxItem(Resources.StringNotAssigned));
            combo.SelectedIndex = 0;

            foreach (var item in items.Where(i => !i.Removed || (i.Removed && i.ID == activeItem)))
            {
                var index = combo.Items.Add(new ComboBoxItem(item));
                if (activeItem == item.ID)
                {
                    combo.SelectedIndex = index;
                }
            }
        }

        private void PopulateProviderReferrerCombos()
        {
            // With no patient, null is passed as the active id, so both combos start on the
            // unassigned entry.
            PopulateCombo(comboBoxProvider, DexProvider.GetAllProvidersSorted(), PatientService.Patient != null ? PatientService.Patient.ProviderID : null);
            PopulateCombo(comboBoxReferrer, DexReferrer.GetAllReferrersSorted(), PatientService.Patient != null ? PatientService.Patient.ReferrerID : null);
        }

        /// <summary>
        /// The camera preference string decides the source. "No Device" makes the New button browse
        /// for a file. "Memory Card" lists the configured folder and disables New. Any other value
        /// is passed on as a TWAIN device name. A chosen picture reaches Image only through the
        /// ImageSelected handler.
        /// </summary>
        private void ButtonPatientPicture_Click(object sender, EventArgs e)
        {
            using (PictureAcquisitionDialog dlg = new PictureAcquisitionDialog())
            {
                dlg.SelectButtonEnabled = true;
                dlg.CloseOnSelect = true;
                dlg.ImageSelected += PictureAcquisitionDialog_ImageSelected;

                if (DEXISPreferences.DigitalCameraAcquisition.DigitalCameraDevice == "No Device")
                {
                    dlg.NewButtonEnabled = true;
                    dlg.BrowseOnNewButton = true;
                }
                else if (DEXISPreferences.DigitalCameraAcquisition.DigitalCameraDevice == "Memory Card")
                {
                    dlg.NewButtonEnabled = false;
                    dlg.PopulateFromFolder(DEXISPreferences.DigitalCameraAcquisition.MemoryCardFolder, false, new string[0]);
                }
                else
                {
                    dlg.NewButtonEnabled = true;
                    dlg.BrowseOnNewButton = false;
                    dlg.AcquireFromTWAIN(DEXISPreferences.DigitalCameraAcquisition.DigitalCameraDevice);
                }

                dlg.ShowDialog(this);
            }
        }

        private void PictureAcquisitionDialog_ImageSelected(object sender, PictureAcquisitionDialog.ImageSelectedEventArgs e)
        {
            // Replaces any earlier choice. Nothing is written to storage here; ButtonOkClick saves
            // it after a successful commit.
            Image = new RasterImage(e.Image);
        }

        /// <summary>
        /// Patient fields are written before any validation. A bad date or a failed commit
        /// therefore leaves Patient partly updated while the dialog stays open. Only the success
        /// path sets DialogResult, since buttonOK has no DialogResult of its own.
        /// </summary>
        private void ButtonOkClick(object sender, EventArgs e)
        {
            PatientService.Patient.FirstName = textBoxFirstName.Text;
            PatientService.Patient.MiddleName = textBoxMiddleName.Text;
            PatientService.Patient.LastName = textBoxLastName.Text;

            // A blank or partly filled mask clears the birth date. A complete but invalid entry,
            // such as 13/45/2000, shows an error and returns before the SSN, sex, ID and combos
            // are copied.
            if (maskedTextBoxDateOfBirth.MaskCompleted)
            {
                DateTime dateTime;
                if (!DateTime.TryParse(maskedTextBoxDateOfBirth.Text, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault, out dateTime))
                {
                    MessageBox.Show(Resources.StringDateFormatError, Resources.StringError);
                    return;
                }
                PatientService.Patient.DateOfBirth = new DBDate(dateTime);
            }
            else
            {
                PatientService.Patient.DateOfBirth = null;
            }

            // A partly typed SSN is stored as an empty string, not as the partial digits.
            PatientService.Patient.SSN = maskedTextBoxSocialSecurityNumber.MaskCompleted
                                             ? maskedTextBoxSocialSecurityNumber.Text
                                             : string.Empty;

            // With neither button checked the sex is Unspecified. This matches Load, which leaves
            // both unchecked for any value other than Male or Female.
            if (radioButtonMale.Checked)
            {
                PatientService.Patient.Sex = SexEnum.Male;
            }
            else if (radioButtonFemale.Checked)
            {
                PatientService.Patient.Sex = SexEnum.Female;
            }
            else
            {
                PatientService.Patient.Sex = SexEnum.Unspecified;
            }

            // A renumbering is logged only when the patient already had an ID and the typed one
            // differs. A first assignment from null is not logged. The log entry is written before
            // CommitChanges runs.
            if (null != PatientService.Patient.ExternalID && PatientService.Patient.ExternalID != textBoxPatientID.Text)
                DexActivityLog.PatientRenumbered(textBoxPatientID.Text, PatientService.Patient.ExternalID, textBoxPatientID.Text, "Patient Administration");
            PatientService.Patient.ExternalID = textBoxPatientID.Text;

            // The casts hold because PopulateCombo adds only ComboBoxItem entries and always
            // selects one, and DropDownList style blocks free text.
            PatientService.Patient.ProviderID = ((ComboBoxItem)comboBoxProvider.SelectedItem).Id;
            PatientService.Patient.ReferrerID = ((ComboBoxItem)comboBoxReferrer.SelectedItem).Id;

            // A referrer id of -1 is stored as null, the same as choosing the unassigned entry.
            // Provider ids get no such mapping.
            if (PatientService.Patient.ReferrerID == -1)
            {
                PatientService.Patient.ReferrerID = null;
            }

            var result = PatientService.CommitChanges();
            if (result == EditablePatientServiceResult.Success)
            {
                // The picture is saved only after the patient record is committed.
                if (null != Image)
                {
                    PatientService.Patient.SavePatientImage(Image.CreateDexBitmap());
                }

                DialogResult = DialogResult.OK;
                return;
            }

            // Each known failure shows its own message and leaves the dialog open for correction.
            // A result not listed here shows nothing.
            switch (result)
            {
                case EditablePatientServiceResult.ExternalIdAlreadyAssigned:
                    MessageBox.Show(Resources.StringExternalIdAlreadyAssigned, Resources.StringError);
                    break;

                case EditablePatientServiceResult.ExternalIdRequired:
                    MessageBox.Show(Resources.StringNeededPatientID, Resources.StringError);
                    break;

                case EditablePatientServiceResult.ExternalIdTooLong:
                    MessageBox.Show(Resources.StringExternalIdTooLong, Resources.StringError);
                    break;

                case EditablePatientServiceResult.FieldsRequired:
                    MessageBox.Show(Resources.StringNeededPatientDetails, Resources.StringError);
                    break;

                case EditablePatientServiceResult.PatientReadonly:
                    MessageBox.Show(this, string.Format(Resources.StringDexisPatientReadOnlyMessage, PatientService.Patient.Owner), Resources.StringDexisPatientReadOnlyTitle);
                    break;

                case EditablePatientServiceResult.MergePatientFailed:
                    MessageBox.Show(Resources.StringMergePatientFailed, Resources.StringError);
                    break;

                case EditablePatientServiceResult.NewPatientFailed:
                    MessageBox.Show(Resources.StringNewPatientFailed, Resources.StringError);
                    break;

                case EditablePatientServiceResult.UpdatePatientFailed:
                    MessageBox.Show(Resources.StringUpdatePatientFailed, Resources.StringError);
                    break;
            }
        }
        #endregion Private Implementation

        private void ButtonDeletePatientPictureClick(object sender, EventArgs e)
        {
            // With no patient or no stored picture it returns without asking, and Image is left as
            // it is.
            if (PatientService.Patient == null || PatientService.Patient.PatientImageExists == false)
            {
                return;
            }

            if (MessageBox.Show(this, Resources.StringDeletePatientPictureConfirmationMessage, Resources.StringDeletePatientPictureConfirmationTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) !=
                                DialogResult.Yes)
            {
                return;
            }

            // The stored picture is deleted right away, not on OK. Clearing Image keeps OK from
            // saving it again.
            PatientService.Patient.DeletePatientImage();
            Image = null;
        }

        /// <summary>
        /// Capitalize the first letter of what was in this textbox.
        /// </summary>
        /// <param name="sender">Calling object.</param>
        /// <param name="e">Event parameters.</param>
        private void TextBox_Leave(object sender, EventArgs e)
        {
            // This handler is attached to Leave on the three name boxes. Clicking OK moves focus
            // away first, so ButtonOkClick reads the capitalized text.
            var textBox = (TextBox)sender;
            textBox.Text = Utility.CapitalizeFirstLetter(textBox.Text);
        }

        private void EditPatientDialog_Load(object sender, EventArgs e)
        {
            Text = PatientService.Title;

            if (PatientService.Patient.ReadOnly)
            {
                // The warning is shown with a new topmost form as owner, so it appears above other
                // windows. Loading then continues, and the fields stay editable.
                MessageBox.Show(new Form { TopMost = true }, string.Format(Resources.StringDexisPatientReadOnlyMessage, PatientService.Patient.Owner), Resources.StringDexisPatientReadOnlyTitle);
            }

            textBoxPatientID.Text = PatientService.Patient.ExternalID;
            textBoxFirstName.Text = PatientService.Patient.FirstName;
            textBoxMiddleName.Text = PatientService.Patient.MiddleName;
            textBoxLastName.Text = PatientService.Patient.LastName;
            // The date is written as a month/day/year string to fit the mask; a missing date
            // leaves the mask empty.
            maskedTextBoxDateOfBirth.Text = PatientService.Patient.DateOfBirth.HasValue ? PatientService.Patient.DateOfBirth.Value.ToMmDdYyyyString(System.Globalization.CultureInfo.CurrentCulture) : string.Empty;
            maskedTextBoxSocialSecurityNumber.Text = PatientService.Patient.SSN ?? string.Empty; // Mono's MaskedTextBox does not take null

            // Unspecified and any other value leave both radio buttons unchecked.
            switch (PatientService.Patient.Sex)
            {
                case SexEnum.Male:
                    radioButtonMale.Checked = true;
                    break;
                case SexEnum.Female:
                    radioButtonFemale.Checked = true;
                    break;
            }

            if (PatientService.Patient.PatientImageExists)
            {
                // Loading the existing picture into Image means a successful OK saves it back
                // again.
                Image = new RasterImage(PatientService.Patient.LoadPatientImage());
            }

            PopulateProviderReferrerCombos();
            // When IDs are assigned automatically, the ID box is read-only in practice, and OK
            // writes back the text that was loaded.
            textBoxPatientID.Enabled = !PatientService.AutomaticExternalId;
            // The button is shown only when the patient has non-removed images from the "SYDAVIA
            // Simulation" device model.
            _buttonDeleteDemoImages.Visible = DexImage.GetNonRemovedImagesForPatient(PatientService.Patient.ID).Any(d => d.DeviceModelName == @"SYDAVIA Simulation");
        }

        private void _buttonDeleteDemoImages_Click(object sender, EventArgs e)
        {
            // The images are queried again rather than reused from Load, so images removed since
            // then are skipped. The busy cursor is restored when the using block ends.
            using (new Utility.BusyCursor())
            {
                foreach (var exposure in from d in DexImage.GetNonRemovedImagesForPatient(PatientService.Patient.ID) where d.DeviceModelName == @"SYDAVIA Simulation" select d)
                    exposure.Remove();
            }

            MessageBox.Show(this, Resources.StringDemoImagesDeleted);
            _buttonDeleteDemoImages.Visible = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // components owns the tooltip, which was created with this container. The controls
                // themselves are disposed by base.Dispose.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Applies localized resources, the same help bookmark and a tooltip to each control. It
        /// wires Leave on the name boxes, Click on the four action buttons, and the form's Load.
        /// The Cancel button closes the dialog through its DialogResult alone.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditPatientDialog));
            this.labelSex = new System.Windows.Forms.Label();
            this.maskedTextBoxSocialSecurityNumber = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBoxDateOfBirth = new System.Windows.Forms.MaskedTextBox();
            this.labelSocialSecurityNumber = new System.Windows.Forms.Label();
            this.labelDateOfBirth = new System.Windows.Forms.Label();
            this.radioButtonFemale = new System.Windows.Forms.RadioButton();
            this.radioButtonMale = new System.Windows.Forms.RadioButton();
            this.textBoxLastName = new System.Windows.Forms.TextBox();
            this.labelLastName = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.textBoxMiddleName = new System.Windows.Forms.TextBox();
            this.labelMiddleName = new System.Windows.Forms.Label();
            this.textBoxFirstName = new System.Windows.Forms.TextBox();
            this.labelFirstName = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.groupBoxPatient = new System.Windows.Forms.GroupBox();
            this._buttonDeleteDemoImages = new System.Windows.Forms.Button();
            this._buttonDeletePatientPicutre = new System.Windows.Forms.Button();
            this.buttonPatientPicture = new System.Windows.Forms.Button();
            this.comboBoxReferrer = new System.Windows.Forms.ComboBox();
            this.comboBoxProvider = new System.Windows.Forms.ComboBox();
            this.labelReferrer = new System.Windows.Forms.Label();
            this.labelProvider = new System.Windows.Forms.Label();
            this.textBoxPatientID = new System.Windows.Forms.TextBox();
            this.labelPatientID = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.EditPatientHelp = new PDFHelpProvider();
            this.groupBoxPatient.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSex
            // 
            this.labelSex.AccessibleDescription = null;
            this.labelSex.AccessibleName = null;
            resources.ApplyResources(this.labelSex, "labelSex");
            this.labelSex.Font = null;
            this.labelSex.Name = "labelSex";
            this.EditPatientHelp.SetPDFBookmark(this.labelSex, "EditPatientDialog");
            this.toolTip.SetToolTip(this.labelSex, resources.GetString("labelSex.ToolTip"));
            // 
            // maskedTextBoxSocialSecurityNumber
            // 
            this.maskedTextBoxSocialSecurityNumber.AccessibleDescription = null;
            this.maskedTextBoxSocialSecurityNumber.AccessibleName = null;
            resources.ApplyResources(this.maskedTextBoxSocialSecurityNumber, "maskedTextBoxSocialSecurityNumber");
            this.maskedTextBoxSocialSecurityNumber.BackgroundImage = null;
            this.maskedTextBoxSocialSecurityNumber.Font = null;
            this.maskedTextBoxSocialSecurityNumber.Name = "maskedTextBoxSocialSecurityNumber";
            this.EditPatientHelp.SetPDFBookmark(this.maskedTextBoxSocialSecurityNumber, "EditPatientDialog");
            this.toolTip.SetToolTip(this.maskedTextBoxSocialSecurityNumber, resources.GetString("maskedTextBoxSocialSecurityNumber.ToolTip"));
            // 
            // maskedTextBoxDateOfBirth
            // 
            this.maskedTextBoxDateOfBirth.AccessibleDescription = null;
            this.maskedTextBoxDateOfBirth.AccessibleName = null;
            resources.ApplyResources(this.maskedTextBoxDateOfBirth, "maskedTextBoxDateOfBirth");
            this.maskedTextBoxDateOfBirth.BackgroundImage = null;
            this.maskedTextBoxDateOfBirth.Font = null;
            this.maskedTextBoxDateOfBirth.Name = "maskedTextBoxDateOfBirth";
            this.EditPatientHelp.SetPDFBookmark(this.maskedTextBoxDateOfBirth, "EditPatientDialog");
            this.toolTip.SetToolTip(this.maskedTextBoxDateOfBirth, resources.GetString("maskedTextBoxDateOfBirth.ToolTip"));
            this.maskedTextBoxDateOfBirth.ValidatingType = typeof(System.DateTime);
            // 
            // labelSocialSecurityNumber
            // 
            this.labelSocialSecurityNumber.AccessibleDescription = null;
            this.labelSocialSecurityNumber.AccessibleName = null;
            resources.ApplyResources(this.labelSocialSecurityNumber, "labelSocialSecurityNumber");
            this.labelSocialSecurityNumber.Font = null;
            this.labelSocialSecurityNumber.Name = "labelSocialSecurityNumber";
            this.EditPatientHelp.SetPDFBookmark(this.labelSocialSecurityNumber, "EditPatientDialog");
            this.toolTip.SetToolTip(this.labelSocialSecurityNumber, resources.GetString("labelSocialSecurityNumber.ToolTip"));
            // 
            // labelDateOfBirth
            // 
            this.labelDateOfBirth.AccessibleDescription = null;
            this.labelDateOfBirth.AccessibleName = null;
            resources.ApplyResources(this.labelDateOfBirth, "labelDateOfBirth");
            this.labelDateOfBirth.Font = null;
            this.labelDateOfBirth.Name = "labelDateOfBirth";
            this.EditPatientHelp.SetPDFBookmark(this.labelDateOfBirth, "EditPatientDialog");
            this.toolTip.SetToolTip(this.labelDateOfBirth, resources.GetString("labelDateOfBirth.ToolTip"));
            // 
            // radioButtonFemale
            // 
            this.radioButtonFemale.AccessibleDescription = null;
            this.radioButtonFemale.AccessibleName = null;
            resources.ApplyResources(this.radioButtonFemale, "radioButtonFemale");
            this.radioButtonFemale.BackgroundImage = null;
            this.radioButtonFemale.Font = null;
            this.radioButtonFemale.Name = "radioButtonFemale";
            this.EditPatientHelp.SetPDFBookmark(this.radioButtonFemale, "EditPatientDialog");
            this.radioButtonFemale.TabStop = true;
            this.toolTip.SetToolTip(this.radioButtonFemale, resources.GetString("radioButtonFemale.ToolTip"));
            this.radioButtonFemale.UseVisualStyleBackColor = true;
            // 
            // radioButtonMale
            // 
            this.radioButtonMale.AccessibleDescription = null;
            this.radioButtonMale.AccessibleName = null;
            resources.ApplyResources(this.radioButtonMale, "radioButtonMale");
            this.radioButtonMale.BackgroundImage = null;
            this.radioButtonMale.Font = null;
            this.radioButtonMale.Name = "radioButtonMale";
            this.EditPatientHelp.SetPDFBookmark(this.radioButtonMale, "EditPatientDialog");
            this.radioButtonMale.TabStop = true;
            this.toolTip.SetToolTip(this.radioButtonMale, resources.GetString("radioButtonMale.ToolTip"));
            this.radioButtonMale.UseVisualStyleBackColor = true;
            // 
            // textBoxLastName
            // 
            this.textBoxLastName.AccessibleDescription = null;
            this.textBoxLastName.AccessibleName = null;
            resources.ApplyResources(this.textBoxLastName, "textBoxLastName");
            this.textBoxLastName.BackgroundImage = null;
            this.textBoxLastName.Font = null;
            this.textBoxLastName.Name = "textBoxLastName";
            this.EditPatientHelp.SetPDFBookmark(this.textBoxLastName, "EditPatientDialog");
            this.toolTip.SetToolTip(this.textBoxLastName, resources.GetString("textBoxLastName.ToolTip"));
            this.textBoxLastName.Leave += new System.EventHandler(this.TextBox_Leave);
            // 
            // labelLastName
            // 
            this.labelLastName.AccessibleDescription = null;
            this.labelLastName.AccessibleName = null;
            resources.ApplyResources(this.labelLastName, "labelLastName");
            this.labelLastName.Font = null;
            this.labelLastName.Name = "labelLastName";
            this.EditPatientHelp.SetPDFBookmark(this.labelLastName, "EditPatientDialog");
            this.toolTip.SetToolTip(this.labelLastName, resources.GetString("labelLastName.ToolTip"));
            // 
            // buttonCancel
            // 
            this.buttonCancel.AccessibleDescription = null;
            this.buttonCancel.AccessibleName = null;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackgroundImage = null;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Font = null;
            this.buttonCancel.Name = "buttonCancel";
            this.EditPatientHelp.SetPDFBookmark(this.buttonCancel, "EditPatientDialog");
            this.toolTip.SetToolTip(this.buttonCancel, resources.GetString("buttonCancel.ToolTip"));
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // textBoxMiddleName
            // 
            this.textBoxMiddleName.AccessibleDescription = null;
            this.textBoxMiddleName.AccessibleName = null;
            resources.ApplyResources(this.textBoxMiddleName, "textBoxMiddleName");
            this.textBoxMiddleName.BackgroundImage = null;
            this.textBoxMiddleName.Font = null;
            this.textBoxMiddleName.Name = "textBoxMiddleName";
            this.EditPatientHelp.SetPDFBookmark(this.textBoxMiddleName, "EditPatientDialog");
            this.toolTip.SetToolTip(this.textBoxMiddleName, resources.GetString("textBoxMiddleName.ToolTip"));
            this.textBoxMiddleName.Leave += new System.EventHandler(this.TextBox_Leave);
            // 
            // labelMiddleName
            // 
            this.labelMiddleName.AccessibleDescription = null;
            this.labelMiddleName.AccessibleName = null;
            resources.ApplyResources(this.labelMiddleName, "labelMiddleName");
            this.labelMiddleName.Font = null;
            this.labelMiddleName.Name = "labelMiddleName";
            this.EditPatientHelp.SetPDFBookmark(this.labelMiddleName, "EditPatientDialog");
            this.toolTip.SetToolTip(this.labelMiddleName, resources.GetString("labelMiddleName.ToolTip"));
            // 
            // textBoxFirstName
            // 
            this.textBoxFirstName.AccessibleDescription = null;
            this.textBoxFirstName.AccessibleName = null;
            resources.ApplyResources(this.textBoxFirstName, "textBoxFirstName");
            this.textBoxFirstName.BackgroundImage = null;
            this.textBoxFirstName.Font = null;
            this.textBoxFirstName.Name = "textBoxFirstName";
            this.EditPatientHelp.SetPDFBookmark(this.textBoxFirstName, "EditPatientDialog");
            this.toolTip.SetToolTip(this.textBoxFirstName, resources.GetString("textBoxFirstName.ToolTip"));
            this.textBoxFirstName.Leave += new System.EventHandler(this.TextBox_Leave);
            // 
            // labelFirstName
            // 
            this.labelFirstName.AccessibleDescription = null;
            this.labelFirstName.AccessibleName = null;
            resources.ApplyResources(this.labelFirstName, "labelFirstName");
            this.labelFirstName.Font = null;
            this.labelFirstName.Name = "labelFirstName";
            this.EditPatientHelp.SetPDFBookmark(this.labelFirstName, "EditPatientDialog");
            this.toolTip.SetToolTip(this.labelFirstName, resources.GetString("labelFirstName.ToolTip"));
            // 
            // buttonOK
            // 
            this.buttonOK.AccessibleDescription = null;
            this.buttonOK.AccessibleName = null;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.BackgroundImage = null;
            this.buttonOK.Font = null;
            this.buttonOK.Name = "buttonOK";
            this.EditPatientHelp.SetPDFBookmark(this.buttonOK, "EditPatientDialog");
            this.toolTip.SetToolTip(this.buttonOK, resources.GetString("buttonOK.ToolTip"));
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.ButtonOkClick);
            // 
            // groupBoxPatient
            // 
            this.groupBoxPatient.AccessibleDescription = null;
            this.groupBoxPatient.AccessibleName = null;
            resources.ApplyResources(this.groupBoxPatient, "groupBoxPatient");
            this.groupBoxPatient.BackgroundImage = null;
            this.groupBoxPatient.Controls.Add(this._buttonDeleteDemoImages);
            this.groupBoxPatient.Controls.Add(this._buttonDeletePatientPicutre);
            this.groupBoxPatient.Controls.Add(this.buttonPatientPicture);
            this.groupBoxPatient.Controls.Add(this.comboBoxReferrer);
            this.groupBoxPatient.Controls.Add(this.comboBoxProvider);
            this.groupBoxPatient.Controls.Add(this.labelReferrer);
            this.groupBoxPatient.Controls.Add(this.labelProvider);
            this.groupBoxPatient.Controls.Add(this.labelSex);
            this.groupBoxPatient.Controls.Add(this.maskedTextBoxSocialSecurityNumber);
            this.groupBoxPatient.Controls.Add(this.maskedTextBoxDateOfBirth);
            this.groupBoxPatient.Controls.Add(this.labelSocialSecurityNumber);
            this.groupBoxPatient.Controls.Add(this.labelDateOfBirth);
            this.groupBoxPatient.Controls.Add(this.radioButtonFemale);
            this.groupBoxPatient.Controls.Add(this.radioButtonMale);
            this.groupBoxPatient.Controls.Add(this.textBoxLastName);
            this.groupBoxPatient.Controls.Add(this.labelLastName);
            this.groupBoxPatient.Controls.Add(this.textBoxMiddleName);
            this.groupBoxPatient.Controls.Add(this.labelMiddleName);
            this.groupBoxPatient.Controls.Add(this.textBoxPatientID);
            this.groupBoxPatient.Controls.Add(this.labelPatientID);
            this.groupBoxPatient.Controls.Add(this.textBoxFirstName);
            this.groupBoxPatient.Controls.Add(this.labelFirstName);
            this.groupBoxPatient.Font = null;
            this.groupBoxPatient.Name = "groupBoxPatient";
            this.EditPatientHelp.SetPDFBookmark(this.groupBoxPatient, "EditPatientDialog");
            this.groupBoxPatient.TabStop = false;
            this.toolTip.SetToolTip(this.groupBoxPatient, resources.GetString("groupBoxPatient.ToolTip"));
            // 
            // _buttonDeleteDemoImages
            // 
            this._buttonDeleteDemoImages.AccessibleDescription = null;
            this._buttonDeleteDemoImages.AccessibleName = null;
            resources.ApplyResources(this._buttonDeleteDemoImages, "_buttonDeleteDemoImages");
            this._buttonDeleteDemoImages.BackgroundImage = null;
            this._buttonDeleteDemoImages.Font = null;
            this._buttonDeleteDemoImages.Name = "_buttonDeleteDemoImages";
            this.EditPatientHelp.SetPDFBookmark(this._buttonDeleteDemoImages, "EditPatientDialog");
            this.toolTip.SetToolTip(this._buttonDeleteDemoImages, resources.GetString("_buttonDeleteDemoImages.ToolTip"));
            this._buttonDeleteDemoImages.UseVisualStyleBackColor = true;
            this._buttonDeleteDemoImages.Click += new System.EventHandler(this._buttonDeleteDemoImages_Click);
            // 
            // _buttonDeletePatientPicutre
            // 
            this._buttonDeletePatientPicutre.AccessibleDescription = null;
            this._buttonDeletePatientPicutre.AccessibleName = null;
            resources.ApplyResources(this._buttonDeletePatientPicutre, "_buttonDeletePatientPicutre");
            this._buttonDeletePatientPicutre.BackgroundImage = null;
            this._buttonDeletePatientPicutre.Font = null;
            this._buttonDeletePatientPicutre.Name = "_buttonDeletePatientPicutre";
            this.EditPatientHelp.SetPDFBookmark(this._buttonDeletePatientPicutre, "EditPatientDialog");
            this.toolTip.SetToolTip(this._buttonDeletePatientPicutre, resources.GetString("_buttonDeletePatientPicutre.ToolTip"));
            this._buttonDeletePatientPicutre.UseVisualStyleBackColor = true;
            this._buttonDeletePatientPicutre.Click += new System.EventHandler(this.ButtonDeletePatientPictureClick);
            // 
            // buttonPatientPicture
            // 
            this.buttonPatientPicture.AccessibleDescription = null;
            this.buttonPatientPicture.AccessibleName = null;
            resources.ApplyResources(this.buttonPatientPicture, "buttonPatientPicture");
            this.buttonPatientPicture.BackgroundImage = null;
            this.buttonPatientPicture.Font = null;
            this.buttonPatientPicture.Name = "buttonPatientPicture";
            this.EditPatientHelp.SetPDFBookmark(this.buttonPatientPicture, "EditPatientDialog");
            this.toolTip.SetToolTip(this.buttonPatientPicture, resources.GetString("buttonPatientPicture.ToolTip"));
            this.buttonPatientPicture.UseVisualStyleBackColor = true;
            this.buttonPatientPicture.Click += new System.EventHandler(this.ButtonPatientPicture_Click);
            // 
            // comboBoxReferrer
            // 
            this.comboBoxReferrer.AccessibleDescription = null;
            this.comboBoxReferrer.AccessibleName = null;
            resources.ApplyResources(this.comboBoxReferrer, "comboBoxReferrer");
            this.comboBoxReferrer.BackgroundImage = null;
            this.comboBoxReferrer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxReferrer.Font = null;
            this.comboBoxReferrer.FormattingEnabled = true;
            this.comboBoxReferrer.Name = "comboBoxReferrer";
            this.EditPatientHelp.SetPDFBookmark(this.comboBoxReferrer, "EditPatientDialog");
            this.toolTip.SetToolTip(this.comboBoxReferrer, resources.GetString("comboBoxReferrer.ToolTip"));
            // 
            // comboBoxProvider
            // 
            this.comboBoxProvider.AccessibleDescription = null;
            this.comboBoxProvider.AccessibleName = null;
            resources.ApplyResources(this.comboBoxProvider, "comboBoxProvider");
            this.comboBoxProvider.BackgroundImage = null;
            this.comboBoxProvider.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProvider.Font = null;
            this.comboBoxProvider.FormattingEnabled = true;
            this.comboBoxProvider.Name = "comboBoxProvider";
            this.EditPatientHelp.SetPDFBookmark(this.comboBoxProvider, "EditPatientDialog");
            this.toolTip.SetToolTip(this.comboBoxProvider, resources.GetString("comboBoxProvider.ToolTip"));
            // 
            // labelReferrer
            // 
            this.labelReferrer.AccessibleDescription = null;
            this.labelReferrer.AccessibleName = null;
            resources.ApplyResources(this.labelReferrer, "labelReferrer");
            this.labelReferrer.Font = null;
            this.labelReferrer.Name = "labelReferrer";
            this.EditPatientHelp.SetPDFBookmark(this.labelReferrer, "EditPatientDialog");
            this.toolTip.SetToolTip(this.labelReferrer, resources.GetString("labelReferrer.ToolTip"));
            // 
            // labelProvider
            // 
            this.labelProvider.AccessibleDescription = null;
            this.labelProvider.AccessibleName = null;
            resources.ApplyResources(this.labelProvider, "labelProvider");
            this.labelProvider.Font = null;
            this.labelProvider.Name = "labelProvider";
            this.EditPatientHelp.SetPDFBookmark(this.labelProvider, "EditPatientDialog");
            this.toolTip.SetToolTip(this.labelProvider, resources.GetString("labelProvider.ToolTip"));
            // 
            // textBoxPatientID
            // 
            this.textBoxPatientID.AccessibleDescription = null;
            this.textBoxPatientID.AccessibleName = null;
            resources.ApplyResources(this.textBoxPatientID, "textBoxPatientID");
            this.textBoxPatientID.BackgroundImage = null;
            this.textBoxPatientID.Font = null;
            this.textBoxPatientID.Name = "textBoxPatientID";
            this.EditPatientHelp.SetPDFBookmark(this.textBoxPatientID, "EditPatientDialog");
            this.toolTip.SetToolTip(this.textBoxPatientID, resources.GetString("textBoxPatientID.ToolTip"));
            // 
            // labelPatientID
            // 
            this.labelPatientID.AccessibleDescription = null;
            this.labelPatientID.AccessibleName = null;
            resources.ApplyResources(this.labelPatientID, "labelPatientID");
            this.labelPatientID.Font = null;
            this.labelPatientID.Name = "labelPatientID";
            this.EditPatientHelp.SetPDFBookmark(this.labelPatientID, "EditPatientDialog");
            this.toolTip.SetToolTip(this.labelPatientID, resources.GetString("labelPatientID.ToolTip"));
            // 
            // toolTip
            // 
            this.toolTip.IsBalloon = true;
            // 
            // EditPatientDialog
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBoxPatient);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditPatientDialog";
            this.EditPatientHelp.SetPDFBookmark(this, "EditPatientDialog");
            this.ShowInTaskbar = false;
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Load += new System.EventHandler(this.EditPatientDialog_Load);
            this.groupBoxPatient.ResumeLayout(false);
            this.groupBoxPatient.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
