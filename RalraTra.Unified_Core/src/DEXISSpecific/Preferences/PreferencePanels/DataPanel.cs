/*
 * Provides the preferences page that picks the data directory and edits the SQL connection
 * settings archived with it. Loading reads a SqlParams for the stored directory into the controls,
 * and changing the directory reloads the connection fields from that directory's archive.
 * Verifying and validating overlay the on-screen values on the archived params, connect, fill in a
 * missing instance id from the database and call Verify. Saving writes the params back only when
 * advanced settings are checked, then stores the directory in preferences. The inherited _loading
 * flag keeps programmatic updates from marking the page dirty.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Sql;
using System.Drawing;
using System.Windows.Forms;
using RalraTra.DataLayer;
using RalraTra.Logging_Core;
using RalraTra.SQLDataAccess;
using RalraTra.Unified_Core.DEXISSpecific.Help;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.Unified_Core.Properties;
using Environment = System.Environment;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels
{
    /// <summary>
    /// Data Page in Configuration Page
    /// </summary>
    public class DataPanel : PreferencePanelBase
    {
        #region Fields

        private static readonly ILog Log = LogManager.GetLogger(typeof (DataPanel));
        /// <summary>
        /// Maps the data directory text to a remote computer name for the read-only box; a null
        /// result is shown as "--".
        /// </summary>
        private readonly RemoteSystemNameFromPath _remoteNameExtracter = new RemoteSystemNameFromPath();
        /// <summary>
        /// Instance id read from the database when the archived one was Guid.Empty. It stays null
        /// until a repair succeeds, is reset whenever the directory text changes, and is copied
        /// into the params on save.
        /// </summary>
        private Guid? _repairedInstanceId;

        private IContainer components = null;
        private Button buttonVerify;
        private Button buttonFindServers;
        private Label labelDatabase;
        private ComboBox comboBoxDatabase;
        private Button buttonBrowse;
        private Label labelDataDirectory;
        private TextBox textBoxDataDirectory;
        private Label label1;
        private TextBox textBoxDataBaseName;
        private CheckBox windowsAuthCBox;
        private TextBox passwordTBox;
        private TextBox userNameTBox;
        private Label label3;
        private Label label2;
        private PDFHelpProvider PreferencePanelsHelp;
        private ToolTip toolTip;
        private Label label4;
        private TextBox textBoxRemoteComputer;
        private Panel panelAdvanceSettings;
        private CheckBox checkBoxAdvancedSettings;
        private GroupBox groupBox1;

        #endregion

        #region Constructors

        public DataPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The connection fields sit in panelAdvanceSettings inside groupBox1, so the advanced
        /// settings checkbox handler switches them all at once. Every editable field routes its
        /// change event to a handler that can mark the page dirty.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof (DataPanel));
            buttonVerify = new Button();
            buttonFindServers = new Button();
            labelDatabase = new Label();
            comboBoxDatabase = new ComboBox();
            buttonBrowse = new Button();
            labelDataDirectory = new Label();
            textBoxDataDirectory = new TextBox();
            textBoxDataBaseName = new TextBox();
            label1 = new Label();
            windowsAuthCBox = new CheckBox();
            label2 = new Label();
            label3 = new Label();
            userNameTBox = new TextBox();
            passwordTBox = new TextBox();
            PreferencePanelsHelp = new PDFHelpProvider();
            textBoxRemoteComputer = new TextBox();
            label4 = new Label();
            panelAdvanceSettings = new Panel();
            checkBoxAdvancedSettings = new CheckBox();
            groupBox1 = new GroupBox();
            toolTip = new ToolTip(components);
            panelContainer.SuspendLayout();
            panelAdvanceSettings.SuspendLayout();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // panelContainer
            // 
            panelContainer.AccessibleDescription = null;
            panelContainer.AccessibleName = null;
            resources.ApplyResources(panelContainer, "panelContainer");
            panelContainer.BackgroundImage = null;
            panelContainer.Controls.Add(groupBox1);
            panelContainer.Controls.Add(checkBoxAdvancedSettings);
            panelContainer.Controls.Add(buttonVerify);
            panelContainer.Controls.Add(buttonBrowse);
            panelContainer.Controls.Add(label4);
            panelContainer.Controls.Add(labelDataDirectory);
            panelContainer.Controls.Add(textBoxRemoteComputer);
            panelContainer.Controls.Add(textBoxDataDirectory);
            panelContainer.Font = null;
            PreferencePanelsHelp.SetPDFBookmark(panelContainer, "DataPanel");
            toolTip.SetToolTip(panelContainer, resources.GetString("panelContainer.ToolTip"));
            // 
            // labelName
            // 
            labelName.AccessibleDescription = null;
            labelName.AccessibleName = null;
            resources.ApplyResources(labelName, "labelName");
            PreferencePanelsHelp.SetPDFBookmark(labelName, "DataPanel");
            toolTip.SetToolTip(labelName, resources.GetString("labelName.ToolTip"));
            // 
            // buttonVerify
            // 
            buttonVerify.AccessibleDescription = null;
            buttonVerify.AccessibleName = null;
            resources.ApplyResources(buttonVerify, "buttonVerify");
            buttonVerify.BackgroundImage = null;
            buttonVerify.Font = null;
            buttonVerify.Name = "buttonVerify";
            PreferencePanelsHelp.SetPDFBookmark(buttonVerify, "DataPanel");
            toolTip.SetToolTip(buttonVerify, resources.GetString("buttonVerify.ToolTip"));
            buttonVerify.UseVisualStyleBackColor = true;
            buttonVerify.Click += ButtonVerifyClick;
            // 
            // buttonFindServers
            // 
            buttonFindServers.AccessibleDescription = null;
            buttonFindServers.AccessibleName = null;
            resources.ApplyResources(buttonFindServers, "buttonFindServers");
            buttonFindServers.BackgroundImage = null;
            buttonFindServers.Font = null;
            buttonFindServers.Name = "buttonFindServers";
            PreferencePanelsHelp.SetPDFBookmark(buttonFindServers, "DataPanel");
            toolTip.SetToolTip(buttonFindServers, resources.GetString("buttonFindServers.ToolTip"));
            buttonFindServers.UseVisualStyleBackColor = true;
            buttonFindServers.Click += ButtonFindServersClick;
            // 
            // labelDatabase
            // 
            labelDatabase.AccessibleDescription = null;
            labelDatabase.AccessibleName = null;
            resources.ApplyResources(labelDatabase, "labelDatabase");
            labelDatabase.Font = null;
            labelDatabase.Name = "labelDatabase";
            PreferencePanelsHelp.SetPDFBookmark(labelDatabase, "DataPanel");
            toolTip.SetToolTip(labelDatabase, resources.GetString("labelDatabase.ToolTip"));
            // 
            // comboBoxDatabase
            // 
            comboBoxDatabase.AccessibleDescription = null;
            comboBoxDatabase.AccessibleName = null;
            resources.ApplyResources(comboBoxDatabase, "comboBoxDatabase");
            comboBoxDatabase.BackgroundImage = null;
            comboBoxDatabase.Font = null;
            comboBoxDatabase.Name = "comboBoxDatabase";
            PreferencePanelsHelp.SetPDFBookmark(comboBoxDatabase, "DataPanel");
            toolTip.SetToolTip(comboBoxDatabase, resources.GetString("comboBoxDatabase.ToolTip"));
            comboBoxDatabase.TextChanged += TextBoxTextChanged;
            // 
            // buttonBrowse
            // 
            buttonBrowse.AccessibleDescription = null;
            buttonBrowse.AccessibleName = null;
            resources.ApplyResources(buttonBrowse, "buttonBrowse");
            buttonBrowse.BackgroundImage = null;
            buttonBrowse.Font = null;
            buttonBrowse.Name = "buttonBrowse";
            PreferencePanelsHelp.SetPDFBookmark(buttonBrowse, "DataPanel");
            toolTip.SetToolTip(buttonBrowse, resources.GetString("buttonBrowse.ToolTip"));
            buttonBrowse.UseVisualStyleBackColor = true;
            buttonBrowse.Click += ButtonBrowseClick;
            // 
            // labelDataDirectory
            // 
            labelDataDirectory.AccessibleDescription = null;
            labelDataDirectory.AccessibleName = null;
            resources.ApplyResources(labelDataDirectory, "labelDataDirectory");
            labelDataDirectory.Font = null;
            labelDataDirectory.Name = "labelDataDirectory";
            PreferencePanelsHelp.SetPDFBookmark(labelDataDirectory, "DataPanel");
            toolTip.SetToolTip(labelDataDirectory, resources.GetString("labelDataDirectory.ToolTip"));
            // 
            // textBoxDataDirectory
            // 
            textBoxDataDirectory.AccessibleDescription = null;
            textBoxDataDirectory.AccessibleName = null;
            resources.ApplyResources(textBoxDataDirectory, "textBoxDataDirectory");
            textBoxDataDirectory.BackgroundImage = null;
            textBoxDataDirectory.Font = null;
            textBoxDataDirectory.Name = "textBoxDataDirectory";
            PreferencePanelsHelp.SetPDFBookmark(textBoxDataDirectory, "DataPanel");
            toolTip.SetToolTip(textBoxDataDirectory, resources.GetString("textBoxDataDirectory.ToolTip"));
            textBoxDataDirectory.TextChanged += TextBoxDataDirectoryChanged;
            // 
            // textBoxDataBaseName
            // 
            textBoxDataBaseName.AccessibleDescription = null;
            textBoxDataBaseName.AccessibleName = null;
            resources.ApplyResources(textBoxDataBaseName, "textBoxDataBaseName");
            textBoxDataBaseName.BackgroundImage = null;
            textBoxDataBaseName.Font = null;
            textBoxDataBaseName.Name = "textBoxDataBaseName";
            PreferencePanelsHelp.SetPDFBookmark(textBoxDataBaseName, "DataPanel");
            toolTip.SetToolTip(textBoxDataBaseName, resources.GetString("textBoxDataBaseName.ToolTip"));
            textBoxDataBaseName.TextChanged += TextBoxTextChanged;
            // 
            // label1
            // 
            label1.AccessibleDescription = null;
            label1.AccessibleName = null;
            resources.ApplyResources(label1, "label1");
            label1.Font = null;
            label1.Name = "label1";
            PreferencePanelsHelp.SetPDFBookmark(label1, "DataPanel");
            toolTip.SetToolTip(label1, resources.GetString("label1.ToolTip"));
            // 
            // windowsAuthCBox
            // 
            windowsAuthCBox.AccessibleDescription = null;
            windowsAuthCBox.AccessibleName = null;
            resources.ApplyResources(windowsAuthCBox, "windowsAuthCBox");
            windowsAuthCBox.BackgroundImage = null;
            windowsAuthCBox.Font = null;
            windowsAuthCBox.Name = "windowsAuthCBox";
            PreferencePanelsHelp.SetPDFBookmark(windowsAuthCBox, "DataPanel");
            toolTip.SetToolTip(windowsAuthCBox, resources.GetString("windowsAuthCBox.ToolTip"));
            windowsAuthCBox.UseVisualStyleBackColor = true;
            windowsAuthCBox.CheckedChanged += WindowsAuthCBoxCheckedChanged;
            // 
            // label2
            // 
            label2.AccessibleDescription = null;
            label2.AccessibleName = null;
            resources.ApplyResources(label2, "label2");
            label2.Font = null;
            label2.Name = "label2";
            PreferencePanelsHelp.SetPDFBookmark(label2, "DataPanel");
            toolTip.SetToolTip(label2, resources.GetString("label2.ToolTip"));
            // 
            // label3
            // 
            label3.AccessibleDescription = null;
            label3.AccessibleName = null;
            resources.ApplyResources(label3, "label3");
            label3.Font = null;
            label3.Name = "label3";
            PreferencePanelsHelp.SetPDFBookmark(label3, "DataPanel");
            toolTip.SetToolTip(label3, resources.GetString("label3.ToolTip"));
            // 
            // userNameTBox
            // 
            userNameTBox.AccessibleDescription = null;
            userNameTBox.AccessibleName = null;
            resources.ApplyResources(userNameTBox, "userNameTBox");
            userNameTBox.BackgroundImage = null;
            userNameTBox.Font = null;
            userNameTBox.Name = "userNameTBox";
            PreferencePanelsHelp.SetPDFBookmark(userNameTBox, "DataPanel");
            toolTip.SetToolTip(userNameTBox, resources.GetString("userNameTBox.ToolTip"));
            userNameTBox.TextChanged += TextBoxTextChanged;
            // 
            // passwordTBox
            // 
            passwordTBox.AccessibleDescription = null;
            passwordTBox.AccessibleName = null;
            resources.ApplyResources(passwordTBox, "passwordTBox");
            passwordTBox.BackgroundImage = null;
            passwordTBox.Font = null;
            passwordTBox.Name = "passwordTBox";
            PreferencePanelsHelp.SetPDFBookmark(passwordTBox, "DataPanel");
            toolTip.SetToolTip(passwordTBox, resources.GetString("passwordTBox.ToolTip"));
            passwordTBox.TextChanged += TextBoxTextChanged;
            // 
            // textBoxRemoteComputer
            // 
            textBoxRemoteComputer.AccessibleDescription = null;
            textBoxRemoteComputer.AccessibleName = null;
            resources.ApplyResources(textBoxRemoteComputer, "textBoxRemoteComputer");
            textBoxRemoteComputer.BackgroundImage = null;
            textBoxRemoteComputer.Font = null;
            textBoxRemoteComputer.Name = "textBoxRemoteComputer";
            PreferencePanelsHelp.SetPDFBookmark(textBoxRemoteComputer, null);
            textBoxRemoteComputer.ReadOnly = true;
            toolTip.SetToolTip(textBoxRemoteComputer, resources.GetString("textBoxRemoteComputer.ToolTip"));
            textBoxRemoteComputer.TextChanged += TextBoxTextChanged;
            // 
            // label4
            // 
            label4.AccessibleDescription = null;
            label4.AccessibleName = null;
            resources.ApplyResources(label4, "label4");
            label4.Font = null;
            label4.Name = "label4";
            PreferencePanelsHelp.SetPDFBookmark(label4, null);
            toolTip.SetToolTip(label4, resources.GetString("label4.ToolTip"));
            // 
            // panelAdvanceSettings
            // 
            panelAdvanceSettings.AccessibleDescription = null;
            panelAdvanceSettings.AccessibleName = null;
            resources.ApplyResources(panelAdvanceSettings, "panelAdvanceSettings");
            panelAdvanceSettings.BackgroundImage = null;
            panelAdvanceSettings.Controls.Add(labelDatabase);
            panelAdvanceSettings.Controls.Add(passwordTBox);
            panelAdvanceSettings.Controls.Add(buttonFindServers);
            panelAdvanceSettings.Controls.Add(label1);
            panelAdvanceSettings.Controls.Add(comboBoxDatabase);
            panelAdvanceSettings.Controls.Add(userNameTBox);
            panelAdvanceSettings.Controls.Add(label3);
            panelAdvanceSettings.Controls.Add(textBoxDataBaseName);
            panelAdvanceSettings.Controls.Add(windowsAuthCBox);
            panelAdvanceSettings.Controls.Add(label2);
            panelAdvanceSettings.Font = null;
            panelAdvanceSettings.Name = "panelAdvanceSettings";
            PreferencePanelsHelp.SetPDFBookmark(panelAdvanceSettings, null);
            toolTip.SetToolTip(panelAdvanceSettings, resources.GetString("panelAdvanceSettings.ToolTip"));
            // 
            // checkBoxAdvancedSettings
            // 
            checkBoxAdvancedSettings.AccessibleDescription = null;
            checkBoxAdvancedSettings.AccessibleName = null;
            resources.ApplyResources(checkBoxAdvancedSettings, "checkBoxAdvancedSettings");
            checkBoxAdvancedSettings.BackgroundImage = null;
            checkBoxAdvancedSettings.Font = null;
            checkBoxAdvancedSettings.Name = "checkBoxAdvancedSettings";
            PreferencePanelsHelp.SetPDFBookmark(checkBoxAdvancedSettings, null);
            toolTip.SetToolTip(checkBoxAdvancedSettings, resources.GetString("checkBoxAdvancedSettings.ToolTip"));
            checkBoxAdvancedSettings.UseVisualStyleBackColor = true;
            checkBoxAdvancedSettings.CheckedChanged += CheckBoxAdvancedSettingsCheckedChanged;
            // 
            // groupBox1
            // 
            groupBox1.AccessibleDescription = null;
            groupBox1.AccessibleName = null;
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.BackgroundImage = null;
            groupBox1.Controls.Add(panelAdvanceSettings);
            groupBox1.Font = null;
            groupBox1.ForeColor = SystemColors.ControlText;
            groupBox1.Name = "groupBox1";
            PreferencePanelsHelp.SetPDFBookmark(groupBox1, null);
            groupBox1.TabStop = false;
            toolTip.SetToolTip(groupBox1, resources.GetString("groupBox1.ToolTip"));
            // 
            // DataPanel
            // 
            AccessibleDescription = null;
            AccessibleName = null;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = null;
            Font = null;
            Name = "DataPanel";
            PreferencePanelsHelp.SetPDFBookmark(this, "DataPanel");
            toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            panelContainer.ResumeLayout(false);
            panelContainer.PerformLayout();
            panelAdvanceSettings.ResumeLayout(false);
            panelAdvanceSettings.PerformLayout();
            groupBox1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Supports Defaults Property.
        /// </summary>
        public override bool SupportsDefaults
        {
            get { return false; }
        }

        /// <summary>
        /// Invalid Settings Message.
        /// </summary>
        public override string InvalidSettingsMessage
        {
            get { return Resources.StringDbVerifySettingsInvalid; }
        }

        /// <summary>
        /// Tests settings.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the settings are invalid.
        /// </returns>
        public override bool AreSettingsInvalid()
        {
            // Runs the same connection test as the Verify button under a busy cursor. An exception
            // of any type counts as invalid settings.
            using (new Utility.BusyCursor())
            {
                try
                {
                    TestConfiguration();
                    return false;
                }
                catch
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Hook fot Loading settings with respects to pending changes.
        /// </summary>
        protected override void LoadSettingsInternal()
        {
            base.LoadSettingsInternal();

            // Reads the archive for the directory saved in preferences, not the one currently
            // typed.
            SqlParams sqlParams = GetCurrentSqlParams(DEXISPreferences.Data.DataDirectory);

            // Set first: if the text changes, TextBoxDataDirectoryChanged clears
            // _repairedInstanceId and updates the remote computer box before the connection fields
            // are filled.
            textBoxDataDirectory.Text = sqlParams.ImageRootDir;

            comboBoxDatabase.Text = sqlParams.ServerName;
            textBoxDataBaseName.Text = sqlParams.InitialCatalog;
            userNameTBox.Text = sqlParams.UserId;
            passwordTBox.Text = sqlParams.PasswordClear;
            windowsAuthCBox.Checked = sqlParams.UseWindowsAuth;

            // Cleared only after every control is filled, so later edits mark the page dirty and
            // later directory changes reload the connection fields.
            _loading = false;
        }

        /// <summary>
        /// Hook for Loading defaults.
        /// </summary>
        protected override void LoadDefaultsInternal()
        {
            base.LoadDefaultsInternal();

            // Sample data under Program Files, paired with the local named instance DEXIS_SAMPLE.
            // The database name and credentials are left untouched.
            textBoxDataDirectory.Text =
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\DEXIS\Data\DEXIS_SAMPLE";
            comboBoxDatabase.Text = @".\DEXIS_SAMPLE";
        }

        /// <summary>
        /// Hook for saving settings.
        /// </summary>
        protected override void SaveSettingsInternal()
        {
            base.SaveSettingsInternal();

            // The warning appears on every save, before anything is written.
            MessageBox.Show(Resources.StringDataChangeWarning, Resources.StringWarning);

            // Connection edits are archived only when advanced settings are enabled; otherwise
            // only the directory preference changes.
            if (checkBoxAdvancedSettings.Checked)
            {
                SqlParams sqlParams = GetLatestestSqlParams(textBoxDataDirectory.Text);
                // Carries over an instance id recovered during an earlier test of this directory.
                if (_repairedInstanceId.HasValue)
                {
                    sqlParams.InstanceId = _repairedInstanceId.Value;
                }
                try
                {
                    new SqlParamsArchiver(textBoxDataDirectory.Text).Save(sqlParams);
                }
                catch (Exception exception)
                {
                    // A failed archive write is reported and logged, but the directory preference
                    // below is still updated.
                    MessageBox.Show(this,
                                    Resources.StringDataPanelErrorSavingDatastoreConfiguration,
                                    Resources.StringError);
                    Log.Error("Error saving datastore configuration.", exception);
                }
            }

            DEXISPreferences.Data.DataDirectory = textBoxDataDirectory.Text;
        }

        /// <summary>
        /// Starts from the params archived at path and overlays the panel values. Fields the panel
        /// does not show, such as InstanceId, keep their archived values.
        /// </summary>
        private SqlParams GetLatestestSqlParams(string path)
        {
            SqlParams cpaFromPath = new SqlParamsArchiver(path).Load();

            cpaFromPath.ServerName = comboBoxDatabase.Text;
            cpaFromPath.InitialCatalog = textBoxDataBaseName.Text;
            cpaFromPath.UseWindowsAuth = (bool) windowsAuthCBox.Checked;
            cpaFromPath.UserId = userNameTBox.Text;
            cpaFromPath.PasswordClear = passwordTBox.Text;
            cpaFromPath.ImageRootDir = textBoxDataDirectory.Text;
            return cpaFromPath;
        }

        private SqlParams GetCurrentSqlParams(string path)
        {
            return new SqlParamsArchiver(path).Load();
        }

        #endregion

        #region Events

        private void TextBoxTextChanged(object sender, EventArgs e)
        {
            // Every editable field funnels here; changes made while _loading is set are ignored.
            if (!_loading) OnIsDirty();
        }

        private void ButtonBrowseClick(object sender, EventArgs e)
        {
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                folderBrowserDialog.SelectedPath = textBoxDataDirectory.Text;
                DialogResult dialogResult = folderBrowserDialog.ShowDialog(this);
                // Cancelling leaves the text as it was; choosing a different folder fires
                // TextBoxDataDirectoryChanged.
                if (dialogResult == DialogResult.OK) textBoxDataDirectory.Text = folderBrowserDialog.SelectedPath;
            }
        }

        private void ButtonFindServersClick(object sender, EventArgs e)
        {
            Utility.BusyCursor sqlDataBaseCursor = new Utility.BusyCursor();
            try
            {
                // Suppresses dirty notifications while the list is rebuilt.
                _loading = true;
                comboBoxDatabase.Items.Clear();
                foreach (DataRow row in SqlDataSourceEnumerator.Instance.GetDataSources().Rows)
                {
                    string instanceName = row["InstanceName"] as string;
                    // A named instance shows as server\instance, e.g. ServerName HOST with
                    // InstanceName SQLEXPRESS gives HOST\SQLEXPRESS. A null or empty InstanceName
                    // gives just HOST.
                    comboBoxDatabase.Items.Add(String.IsNullOrEmpty(instanceName)
                                                   ? Convert.ToString(row["ServerName"])
                                                   : String.Format(@"{0}\{1}", row["ServerName"], instanceName));
                }
                _loading = false;
            }
            finally
            {
                if (sqlDataBaseCursor != null)
                    sqlDataBaseCursor.Dispose();
            }
        }

        private void ButtonVerifyClick(object sender, EventArgs e)
        {
            try
            {
                TestConfiguration();
                MessageBox.Show(Resources.StringDbVerifySuccess);
            }
            catch (DatastoreException datastoreException)
            {
                // Datastore errors carry their own user-facing message; any other failure shows
                // the generic verify-failure text.
                MessageBox.Show(datastoreException.Message, Resources.StringError);
                Log.Error("Database verification failed.", datastoreException);
            }
            catch (Exception exception)
            {
                MessageBox.Show(Resources.StringDbVerifyFailure);
                Log.Error("Database verification failed.", exception);
            }
        }

        private void TestConfiguration()
        {
            // Tests the on-screen values merged over the archive of the typed directory, not the
            // saved settings.
            SqlParams sqlParams = GetLatestestSqlParams(textBoxDataDirectory.Text);

            SQLDataAccessFactory factory = SQLDataAccessFactory.Connect(sqlParams);
            // The repair runs before Verify, so a blank instance id is recovered even if
            // verification then throws. Failures of Connect or Verify propagate to the caller.
            TryRepairInstanceId(sqlParams, factory);
            factory.Verify();
        }

        private void TryRepairInstanceId(SqlParams sqlParams, IAccessFactory factory)
        {
            try
            {
                // Only an empty id is replaced. The value goes into both the params and
                // _repairedInstanceId, and the page is marked dirty so the id can be saved.
                if (sqlParams.InstanceId == Guid.Empty)
                {
                    _repairedInstanceId = sqlParams.InstanceId = factory.SchemaVersion.InstanceId;
                    OnIsDirty();
                }
            }
            catch (Exception exception)
            {
                // Repair errors are logged and swallowed so verification still proceeds.
                Log.Error("Error while repairing instance id.", exception);
            }
        }

        private void WindowsAuthCBoxCheckedChanged(object sender, EventArgs e)
        {
            // With Windows authentication the credential boxes are disabled, but their text is
            // kept and still copied into the params.
            if (windowsAuthCBox.Checked)
            {
                userNameTBox.Enabled = false;
                passwordTBox.Enabled = false;
            }
            else
            {
                userNameTBox.Enabled = true;
                passwordTBox.Enabled = true;
            }
            // Reuses the shared handler so toggling the checkbox marks the page dirty.
            TextBoxTextChanged(sender, e);
        }

        private void TextBoxDataDirectoryChanged(object sender, EventArgs e)
        {
            TextBoxTextChanged(sender, e);
            // A repaired id belongs to the previous directory's database, so it is discarded.
            _repairedInstanceId = null;
            textBoxRemoteComputer.Text = _remoteNameExtracter.GetRemoteSystemName(textBoxDataDirectory.Text) ?? "--";
            if (!_loading)
            {
                // During loading the caller fills the connection fields itself, so reloading is
                // skipped.
                ReloadAdvancesSettings();
            }
        }

        /// <summary>
        /// Overwrites the connection fields, including unsaved edits, with the archive of the typed
        /// directory. Assignments that change a value fire the dirty handlers.
        /// </summary>
        private void ReloadAdvancesSettings()
        {
            SqlParams sqlParams = GetCurrentSqlParams(textBoxDataDirectory.Text);
            comboBoxDatabase.Text = sqlParams.ServerName;
            textBoxDataBaseName.Text = sqlParams.InitialCatalog;
            userNameTBox.Text = sqlParams.UserId;
            passwordTBox.Text = sqlParams.PasswordClear;
            windowsAuthCBox.Checked = sqlParams.UseWindowsAuth;
        }

        private void CheckBoxAdvancedSettingsCheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxAdvancedSettings.Checked)
            {
                panelAdvanceSettings.Enabled = true;
                MessageBox.Show(this, Resources.StringChangingAdvancedSettingsWarning);
            }
            else
            {
                // Turning advanced settings off discards edits by reloading the archived values.
                panelAdvanceSettings.Enabled = false;
                MessageBox.Show(this, Resources.StringAdvancedSettingsWillNotBeSavedWarning);
                ReloadAdvancesSettings();
            }
        }

        #endregion
    }
}
