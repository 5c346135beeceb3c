/*
 * Loads the patient administration preferences into the panel's controls, writes them back on
 * save, and can fill the controls with defaults. Control change events mark the panel dirty only
 * while _loading is false, and LoadSettingsInternal clears that flag after filling the controls.
 * The address text, report text, signature, logo, provider and empty-recycle-bin buttons all click
 * into ProtectedButtonClick. That method hands the button to a CommandEnforcer, which
 * ProtectedFeatures builds after each settings load and fills with one security command per
 * button. Signature and logo images are .DEX files in the data directory, named with a prefix and
 * a three-digit sequence number.
 */
using System;
using System.Drawing;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using static RalraTra.Unified_Core.ThumbnailListView;
using RalraTra.BusinessObjects;
using RalraTra.DexBusinessObjects;
using RalraTra.SQLDataAccess;
using RalraTra.Unified_Core.DEXISSpecific.Help;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.Security;
using RalraTra.Unified_Core.Properties;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels
{
    public partial class PatientAdministrationPanel : PreferencePanelBase
    {
        /// <summary>
        /// Passed to ProvidersDialog. It stays 0 when the parameterless constructor is used, and it
        /// is set only in the constructor.
        /// </summary>
        private readonly int _patientId;
        /// <summary>
        /// Stays null until LoadSettingsInternal calls ProtectedFeatures, so the protected buttons
        /// depend on settings having been loaded first.
        /// </summary>
        private CommandEnforcer _enforcer;

        public PatientAdministrationPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so InitializeComponent runs before the id is
        /// stored.
        /// </summary>
        public PatientAdministrationPanel(int patientId) : this()
        {
            _patientId = patientId;
        }


        /// <summary>
        /// This folder is both the one scanned for Sign/Logo files and the one new sequence file
        /// names are combined with.
        /// </summary>
        private static String DataPath
        {
            get { return DEXISPreferences.Data.DataDirectory; }
        }


        /// <summary>
        /// Controls are filled while _loading is still set, so their change events don't flag the
        /// panel dirty. The flag is then cleared, and the enforcer is rebuilt on every load,
        /// replacing any earlier one.
        /// </summary>
        protected override void LoadSettingsInternal()
        {
            base.LoadSettingsInternal();

            checkBoxHidePatientList.Checked = DEXISPreferences.PatientAdministration.HidePatientList;

            textBoxCommFolder.Text = DEXISPreferences.PatientAdministration.CommFolder;

            textBoxSmileLibraryFolder.Text = DEXISPreferences.PatientAdministration.SmileLibraryFolder;

            // Both radio buttons are assigned explicitly, so exactly one of them shows the stored
            // value.
            radioButtonAutomatic.Checked = DEXISPreferences.PatientAdministration.PatientIdAutomatic;
            radioButtonManual.Checked = !DEXISPreferences.PatientAdministration.PatientIdAutomatic;

            // Mouth and History boxes form complementary pairs. Each History box is set to the
            // inverse of its Mouth box, matching what CheckBox_CheckedChanged keeps up afterwards.
            _checkBoxXrayMouth.Checked = DEXISPreferences.PatientAdministration.InitialXrayModeMouth;
            _checkBoxXrayHistory.Checked = !_checkBoxXrayMouth.Checked;
            _checkBoxColorMouth.Checked = DEXISPreferences.PatientAdministration.InitialColorModeMouth;
            _checkBoxColorHistory.Checked = !_checkBoxColorMouth.Checked;

            // The stored enum value is used directly as the combo index, so the five item strings
            // must stay in the same order as the enum values.
            _comboBoxInitialStartupView.SelectedIndex = (int)DEXISPreferences.PatientAdministration.InitialDEXISLaunchMode;
            recycleLifetime.Text = DEXISPreferences.DEXIS.RecycleBinLifetime.ToString();
            DeleteAutomatically.Checked = DEXISPreferences.DEXIS.AutoEmptyRecycleBin;

            _loading = false;

            ProtectedFeatures();

        }

        /// <summary>
        /// Defaults replace the control values but leave _loading as it is, so once settings have
        /// loaded, these assignments raise OnIsDirty through the change handlers. The recycle bin
        /// fields are not touched here.
        /// </summary>
        protected override void LoadDefaultsInternal()
        {
            base.LoadDefaultsInternal();

            checkBoxHidePatientList.Checked = (bool)DEXISPreferences.GetSettingsDefault(typeof(PatientAdministrationSection), "HidePatientList");


            // The default comm folder comes from the image root directory in the SQL parameters
            // archived in the data directory. For example, "D:\Images" gives "D:\Images\Comm", and
            // an empty root falls back to the application startup folder.
            SqlParams sqlParams = new SqlParamsArchiver(DEXISPreferences.Data.DataDirectory).Load();

            textBoxCommFolder.Text = Path.Combine(string.IsNullOrEmpty(sqlParams.ImageRootDir) ? Application.StartupPath : sqlParams.ImageRootDir, "Comm");

            textBoxSmileLibraryFolder.Text = (string)DEXISPreferences.GetSettingsDefault(typeof(PatientAdministrationSection), "SmileLibraryFolder");
            // An empty default falls back to "Smile Library" under the application startup folder.
            if (string.IsNullOrEmpty(textBoxSmileLibraryFolder.Text))
                textBoxSmileLibraryFolder.Text = Path.Combine(Application.StartupPath, "Smile Library");

            radioButtonAutomatic.Checked = (bool)DEXISPreferences.GetSettingsDefault(typeof(PatientAdministrationSection), "PatientIdAutomatic");


            _checkBoxXrayMouth.Checked = (bool)DEXISPreferences.GetSettingsDefault(typeof(PatientAdministrationSection), "InitialXrayModeMouth");
            _checkBoxXrayHistory.Checked = !_checkBoxXrayMouth.Checked;
            _checkBoxColorMouth.Checked = (bool)DEXISPreferences.GetSettingsDefault(typeof(PatientAdministrationSection), "InitialColorModeMouth");
            _checkBoxColorHistory.Checked = !_checkBoxColorMouth.Checked;

            _comboBoxInitialStartupView.SelectedIndex = (int)DEXISPreferences.GetSettingsDefault(typeof(PatientAdministrationSection), "InitialDEXISLaunchMode");

        }

        /// <summary>
        /// Copies each control back to its preference. Failures while creating folders are only
        /// written to debug output, so the remaining settings are still saved.
        /// </summary>
        protected override void SaveSettingsInternal()
        {
            base.SaveSettingsInternal();

            DEXISPreferences.PatientAdministration.HidePatientList = checkBoxHidePatientList.Checked;

            DEXISPreferences.PatientAdministration.CommFolder = textBoxCommFolder.Text;
            try
            {
                // Both folders are created only when missing, and this happens after CommFolder
                // has been stored.
                if (!Directory.Exists(DEXISPreferences.PatientAdministration.TempFolder))
                    Directory.CreateDirectory(DEXISPreferences.PatientAdministration.TempFolder);
                if (!Directory.Exists(DEXISPreferences.PatientAdministration.RecycleFolder))
                    Directory.CreateDirectory(DEXISPreferences.PatientAdministration.RecycleFolder);
            }
           
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }

            DEXISPreferences.PatientAdministration.SmileLibraryFolder = textBoxSmileLibraryFolder.Text;

            DEXISPreferences.PatientAdministration.PatientIdAutomatic = radioButtonAutomatic.Checked;

            DEXISPreferences.PatientAdministration.InitialXrayModeMouth = _checkBoxXrayMouth.Checked;
            DEXISPreferences.PatientAdministration.InitialColorModeMouth = _checkBoxColorMouth.Checked;

            // Reverses the index-to-enum mapping used when loading.
            DEXISPreferences.PatientAdministration.InitialDEXISLaunchMode = (SYDAVIALaunchMode)_comboBoxInitialStartupView.SelectedIndex;

            int result;
            // Text that doesn't parse as an int leaves the stored lifetime unchanged. For example,
            // "30" stores 30, while "abc" or an empty box stores nothing.
            if (int.TryParse(recycleLifetime.Text, out result))
                DEXISPreferences.DEXIS.RecycleBinLifetime = result;
            DEXISPreferences.DEXIS.AutoEmptyRecycleBin = DeleteAutomatically.Checked;

        }

        /// <summary>
        /// Lists the files named prefix plus exactly three characters plus ".DEX", sorts them and
        /// takes the last one. It reads that file's three characters after the prefix, adds one and
        /// formats the result to three digits. For example, Sign001.DEX and Sign007.DEX give
        /// Sign008.DEX, and no matching files gives Sign001.DEX. The result is combined with
        /// DataPath, not the directory argument, and after 999 the number text becomes four digits.
        /// </summary>
        public static string GetNextFileNameInSequence(String directory, String filePrefix)
        {
            var existingFiles = Directory.GetFiles(directory, filePrefix + "???.DEX");
            Array.Sort(existingFiles);

            var lastFileNumber = 0;
            var lastFilename = existingFiles.LastOrDefault();
            if (!String.IsNullOrEmpty(lastFilename))
            {
                // Skips past the last backslash and the prefix. For example, "C:\Data\Sign007.DEX"
                // with prefix "Sign" yields "007". If the text doesn't parse, TryParse leaves 0,
                // so the next number is 001.
                var lastSequence = lastFilename.Substring(lastFilename.LastIndexOf("\\") + filePrefix.Length + 1, 3);
                int.TryParse(lastSequence, out lastFileNumber);
            }

            var sequence = (lastFileNumber + 1).ToString("d3");
            var fileName = filePrefix + sequence + ".DEX";
            return Path.Combine(DataPath, fileName);
        }

        #region Event Handling
        /// <summary>
        /// Setting the partner box raises this handler again for that box. It then assigns the
        /// original box the value it already has, which raises no further event, so the mirroring
        /// stops after one round.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (sender == _checkBoxXrayMouth)
                _checkBoxXrayHistory.Checked = !_checkBoxXrayMouth.Checked;
            else if (sender == _checkBoxXrayHistory)
                _checkBoxXrayMouth.Checked = !_checkBoxXrayHistory.Checked;

            if (sender == _checkBoxColorMouth)
                _checkBoxColorHistory.Checked = !_checkBoxColorMouth.Checked;
            else if (sender == _checkBoxColorHistory)
                _checkBoxColorMouth.Checked = !_checkBoxColorHistory.Checked;

            if (!_loading)
                OnIsDirty();
        }

        /// <summary>
        /// Shared by both folder text boxes, so edits and folder browser selections both mark the
        /// panel dirty.
        /// </summary>
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (!_loading)
                OnIsDirty();
        }

        /// <summary>
        /// Pre-selects the current text only when that folder exists. Cancelling leaves the text
        /// unchanged.
        /// </summary>
        private void ButtonBrowseCommFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                if (Directory.Exists(textBoxCommFolder.Text))
                    folderBrowserDialog.SelectedPath = textBoxCommFolder.Text;

                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                    textBoxCommFolder.Text = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Same flow as the comm folder browser, applied to the smile library text box.
        /// </summary>
        private void ButtonSmileLibraryFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                if (Directory.Exists(textBoxSmileLibraryFolder.Text))
                    folderBrowserDialog.SelectedPath = textBoxSmileLibraryFolder.Text;

                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                    textBoxSmileLibraryFolder.Text = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Both radio buttons raise CheckedChanged when the selection moves, so a single switch can
        /// call OnIsDirty twice.
        /// </summary>
        private void RadioButtonAutomatic_CheckedChanged(object sender, EventArgs e)
        {
            if (!_loading)
                OnIsDirty();
        }

        private void RadioButtonManual_CheckedChanged(object sender, EventArgs e)
        {
            if (!_loading)
                OnIsDirty();
        }

        private void ComboBoxInitialStartupView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_loading)
                OnIsDirty();
        }

        #endregion

        #region Event-Based Processing

        /// <summary>
        /// Shows the Sign???.DEX images from the data directory. After the dialog closes, whatever
        /// its result, existing thumbnails marked modified are re-encoded over their source files,
        /// and new thumbnails are saved to fresh sequence files.
        /// </summary>
        private void ShowAcquireSignatureDialog()
        {
            using (var dialog = new PictureAcquisitionDialog())
            {
                dialog.NewButtonEnabled = true;
                dialog.BrowseOnNewButton = true;
                dialog.SelectButtonEnabled = false;
                dialog.PopulateDexFromFolder(DataPath, false, new[] { "Sign???.DEX" });
                dialog.ShowDialog(this);

                foreach (var thumbnail in dialog.Thumbnails.Where(thumbnail => !thumbnail.New && thumbnail.Modified))
                {
                    // The image object is disposed in finally, even when normalizing or encoding
                    // throws.
                    var encoder = new DexImageEncoder(thumbnail.Source);
                    var imgObject = new DynamicImageObject(thumbnail.Image);
                    try
                    {
                        imgObject.NormalizeImageForDEXIS();
                        encoder.SaveFile(imgObject.ProcessedImage.CreateDexBitmap().ToBitmapSource(), RalraTra.DataLayer.TwoDImageValues.CreateAll());
                    }
                    finally
                    {
                        if (imgObject != null)
                            imgObject.Dispose();
                    }
                }

                foreach (var thumbnail in dialog.Thumbnails.Where(thumbnail => thumbnail.New))
                {
                    // The name is computed per thumbnail after the previous save, so two new
                    // images get consecutive numbers, such as Sign004 and Sign005.
                    var encoder = new DexImageEncoder(GetNextFileNameInSequence(DataPath, "Sign"));
                    var imgObject = new DynamicImageObject(thumbnail.Image);
                    try
                    {
                        imgObject.NormalizeImageForDEXIS();
                        encoder.SaveFile(imgObject.ProcessedImage.CreateDexBitmap().ToBitmapSource(), RalraTra.DataLayer.TwoDImageValues.CreateAll());
                    }
                    finally
                    {
                        if (imgObject != null)
                            imgObject.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// The provider list is opened with the panel's patient id.
        /// </summary>
        private void ShowProvidersDialog()
        {
            using (var dialog = new ProvidersDialog(_patientId))
                dialog.ShowDialog(this);
        }

        /// <summary>
        /// Same save flow as the signature dialog, using the Logo prefix.
        /// </summary>
        private void ShowAcquireLogoDialog()
        {
            using (var dialog = new PictureAcquisitionDialog())
            {
                dialog.NewButtonEnabled = true;
                dialog.BrowseOnNewButton = true;
                dialog.SelectButtonEnabled = false;
                dialog.PopulateDexFromFolder(DataPath, false, new[] { "Logo???.DEX" });
                dialog.ShowDialog(this);

                foreach (var thumbnail in dialog.Thumbnails.Where(thumbnail => !thumbnail.New && thumbnail.Modified))
                {
                    var encoder = new DexImageEncoder(thumbnail.Source);
                    var imgObject = new DynamicImageObject(thumbnail.Image);
                    try
                    {
                        imgObject.NormalizeImageForDEXIS();
                        encoder.SaveFile(imgObject.ProcessedImage.CreateDexBitmap().ToBitmapSource(), RalraTra.DataLayer.TwoDImageValues.CreateAll());
                    }
                    finally
                    {
                        if (imgObject != null)
                            imgObject.Dispose();
                    }
                }

                foreach (var thumbnail in dialog.Thumbnails.Where(thumbnail => thumbnail.New))
                {
                    var encoder = new DexImageEncoder(GetNextFileNameInSequence(DataPath, "Logo"));
                    var imgObject = new DynamicImageObject(thumbnail.Image);
                    try
                    {
                        imgObject.NormalizeImageForDEXIS();
                        encoder.SaveFile(imgObject.ProcessedImage.CreateDexBitmap().ToBitmapSource(), RalraTra.DataLayer.TwoDImageValues.CreateAll());
                    }
                    finally
                    {
                        if (imgObject != null)
                            imgObject.Dispose();
                    }
                }
            }
        }

        private void ShowAddressTextDialog()
        {
            using (var dialog = new AddressTextDialog())
                dialog.ShowDialog(this);
        }

        private void ShowReportTextDialog()
        {
            using (var dialog = new ReportTextDialog())
                dialog.ShowDialog(this);
        }

        #endregion

        /// <summary>
        /// Maps each protected button to a command holding a protected action and the method to
        /// run. Emptying the recycle bin uses its own action, and the other five buttons use
        /// PracticeData.
        /// </summary>
        private void ProtectedFeatures()
        {
            _enforcer = new CommandEnforcer();
            _enforcer.Set(_buttonAddressText, new DexSecurityCommand(ProtectedActions.PracticeData, this, ShowAddressTextDialog));
            _enforcer.Set(_buttonReportText, new DexSecurityCommand(ProtectedActions.PracticeData, this, ShowReportTextDialog));
            _enforcer.Set(buttonSignature, new DexSecurityCommand(ProtectedActions.PracticeData, this, ShowAcquireSignatureDialog));
            _enforcer.Set(buttonLogo, new DexSecurityCommand(ProtectedActions.PracticeData, this, ShowAcquireLogoDialog));
            _enforcer.Set(buttonProvider, new DexSecurityCommand(ProtectedActions.PracticeData, this, ShowProvidersDialog));
            _enforcer.Set(buttonEmptyRecycleBin, new DexSecurityCommand(ProtectedActions.EmptyRecycleBin, this, EmptyRecycleBin));


        }
        /// <summary>
        /// Handles clicks for all six protected buttons. The sender selects which command,
        /// registered in ProtectedFeatures, the enforcer checks.
        /// </summary>
        void ProtectedButtonClick(object sender, EventArgs e)
        {
            _enforcer.Check(sender);
        }
        /// <summary>
        /// The confirmation appears only after DexVisual.EmptyRecycleBin returns.
        /// </summary>
        void EmptyRecycleBin()
        {
            DexVisual.EmptyRecycleBin();
            MessageBox.Show(Resources.StringRecycleBinEmptied);
        }

        /// <summary>
        /// The lifetime text is not validated here; invalid values are only skipped when saving.
        /// </summary>
        private void RecycleBinLifetime_Changed(object sender, EventArgs e)
        {
            if (!_loading)
                OnIsDirty();
        }
        /// <summary>
        /// Marks the panel dirty when the automatic recycle bin emptying box changes after loading.
        /// </summary>
        private void AutoDelete_Changed(object sender, EventArgs e)
        {
            if (!_loading)
                OnIsDirty();
        }
    }
}
