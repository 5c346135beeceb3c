/*
 * Windows Forms dialog that collects and saves conversion settings: how to reach the Dentrix SQL
 * Server database (by server and database name, or by attaching a database file), the Dentrix
 * images, audio, notes and data folders, an image date range and a view-mode choice. Most text
 * controls are bound to Settings.Default with OnPropertyChanged, so edits reach the in-memory
 * settings at once, but only OkButtonClick calls Save, and only after both DEXIS and Dentrix
 * validation pass. Load fills blank fields with defaults and picks the DEXIS native library, which
 * sets the Global._mDllType value that DEXIS validation branches on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DentrixConverter.Misc;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using DentrixConverter.Conversion;
using DentrixConverter.Properties;

namespace DentrixConverter
{
    /// <summary>
    ///     This form displays and updates the configuration settings.
    /// </summary>
    public class ConfigurationForm : Form
    {
        private IContainer components;
        private Button refreshButton;
        private Label label1;
        private GroupBox groupBox1;
        private TextBox fileNameTextBox;
        private Button databasefileBrowseButton;
        private OpenFileDialog databaseFileBrowserDialog;
        private Button okButton;
        private Button testButton;
        private TextBox textBoxDexisDataPath;
        private Label dexisLabel;
        private Button dexisDataPathBrowseButton;
        private RadioButton fileRadioButton;
        private RadioButton dbRadioButton;
        private ComboBox databaseComboBox;
        private ComboBox serverComboBox;
        private FolderBrowserDialog dexisFolderBrowserDialog;
        private FolderBrowserDialog imagesFolderBrowserDialog;
        private FolderBrowserDialog audioFolderBrowserDialog;
        private FolderBrowserDialog notesFolderBrowserDialog;
        private FolderBrowserDialog dentrixDataFolderBrowserDialog;
        private GroupBox groupBox2;
        private Label imagesLabel;
        private TextBox notesPathTextBox;
        private Button imagesPathBrowseButton;
        private Button notesPathBrowseButton;
        private TextBox imagesPathTextBox;
        private Label notesLabel;
        private Label dentrixLabel;
        private Label audioLabel;
        private TextBox audioPathTextBox;
        private TextBox dentrixDataPathTextBox;
        private Button dentrixDataPathBrowseButton;
        private Button audioPathBrowseButton;
        private Button buttonTestDexisSettings;
        private FolderBrowserDialog moviesFolderBrowserDialog;
        private DateTimePicker DatePickerTo;
        private DateTimePicker DatePickerFrom;
        private GroupBox groupBox4;
        private GroupBox groupBox3;
        private Label label8;
        private Label label7;
        private RadioButton RadioButtonDateRangeImages;
        private RadioButton RadioButtonAllIamges;
        private CheckBox CheckBoxSkipPatientsWithNoImages;
        private ListView listViewDetails;
        private ColumnHeader ColumnHeaderName;
        private ColumnHeader ColumnHeaderValue;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label2;
        private GroupBox groupBox5;
        private RadioButton radioButtonDentrixUsesFlippedViewMode;
        private RadioButton radioButtonDentrixUsesStandardViewMode;

        /// <summary>
        ///     Holds the default SQL Server UI settings for imaging and path names
        /// </summary>
        private readonly DentrixConfiguration _dentrixConfig = new DentrixConfiguration();

        /// <summary>
        /// Set to true if either the Dentrix or EasyDental PMS is selected
        /// </summary>
        private readonly bool _isDentrixPms;


        /// <summary>
        ///     Holds servers list if missing or the servers refresh is not working
        /// </summary>
        private DataTable _servers;

        /// <summary>
        ///     Init the form controls and member variables
        /// </summary>
        /// <param name="pms">Practice Management System</param>
        public ConfigurationForm(PracticeManagementSystemEnum pms)
        {
            // InitializeComponent must run first so every control exists; _isDentrixPms is read
            // only later, by the Load handler and by validation, so assigning it afterwards is
            // enough.
            InitializeComponent();
            // Both Dentrix and EasyDental count as Dentrix here; for any other system the Dentrix
            // data folder controls are disabled on Load and that folder is skipped during
            // validation.
            _isDentrixPms = PracticeManagementSystemEnum.Dentrix == pms || PracticeManagementSystemEnum.EasyDental == pms;
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        ///     true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not from the
            // finalizer path, so managed objects are never touched during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Besides layout, this wires every event handler and binds text and Enabled properties to
        /// Settings.Default with OnPropertyChanged, so typing into a bound box changes the setting
        /// immediately and a settings change (such as ConnectByDBFile) flips the bound controls'
        /// Enabled state.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ConfigurationForm));
            refreshButton = new Button();
            label1 = new Label();
            groupBox1 = new GroupBox();
            groupBox5 = new GroupBox();
            radioButtonDentrixUsesStandardViewMode = new RadioButton();
            radioButtonDentrixUsesFlippedViewMode = new RadioButton();
            tableLayoutPanel1 = new TableLayoutPanel();
            notesPathTextBox = new TextBox();
            label2 = new Label();
            audioPathBrowseButton = new Button();
            fileRadioButton = new RadioButton();
            serverComboBox = new ComboBox();
            fileNameTextBox = new TextBox();
            notesLabel = new Label();
            databaseComboBox = new ComboBox();
            notesPathBrowseButton = new Button();
            databasefileBrowseButton = new Button();
            imagesPathBrowseButton = new Button();
            imagesPathTextBox = new TextBox();
            imagesLabel = new Label();
            dbRadioButton = new RadioButton();
            dentrixLabel = new Label();
            dentrixDataPathTextBox = new TextBox();
            audioLabel = new Label();
            audioPathTextBox = new TextBox();
            dentrixDataPathBrowseButton = new Button();
            groupBox3 = new GroupBox();
            RadioButtonAllIamges = new RadioButton();
            RadioButtonDateRangeImages = new RadioButton();
            CheckBoxSkipPatientsWithNoImages = new CheckBox();
            label8 = new Label();
            label7 = new Label();
            DatePickerTo = new DateTimePicker();
            DatePickerFrom = new DateTimePicker();
            testButton = new Button();
            databaseFileBrowserDialog = new OpenFileDialog();
            okButton = new Button();
            dexisLabel = new Label();
            dexisDataPathBrowseButton = new Button();
            groupBox2 = new GroupBox();
            groupBox4 = new GroupBox();
            listViewDetails = new ListView();
            ColumnHeaderName = new ColumnHeader();
            ColumnHeaderValue = new ColumnHeader();
            buttonTestDexisSettings = new Button();
            textBoxDexisDataPath = new TextBox();
            dentrixDataFolderBrowserDialog = new FolderBrowserDialog();
            dexisFolderBrowserDialog = new FolderBrowserDialog();
            imagesFolderBrowserDialog = new FolderBrowserDialog();
            audioFolderBrowserDialog = new FolderBrowserDialog();
            notesFolderBrowserDialog = new FolderBrowserDialog();
            moviesFolderBrowserDialog = new FolderBrowserDialog();
            groupBox1.SuspendLayout();
            groupBox5.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            groupBox3.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox4.SuspendLayout();
            SuspendLayout();
            // 
            // refreshButton
            // 
            resources.ApplyResources(refreshButton, "refreshButton");
            refreshButton.Name = "refreshButton";
            refreshButton.Click += RefreshButtonClick;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(groupBox5);
            groupBox1.Controls.Add(tableLayoutPanel1);
            groupBox1.Controls.Add(groupBox3);
            groupBox1.Controls.Add(testButton);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // groupBox5
            // 
            groupBox5.Controls.Add(radioButtonDentrixUsesStandardViewMode);
            groupBox5.Controls.Add(radioButtonDentrixUsesFlippedViewMode);
            resources.ApplyResources(groupBox5, "groupBox5");
            groupBox5.Name = "groupBox5";
            groupBox5.TabStop = false;
            // 
            // radioButtonDentrixUsesStandardViewMode
            // 
            resources.ApplyResources(radioButtonDentrixUsesStandardViewMode, "radioButtonDentrixUsesStandardViewMode");
            radioButtonDentrixUsesStandardViewMode.Checked = true;
            radioButtonDentrixUsesStandardViewMode.Name = "radioButtonDentrixUsesStandardViewMode";
            radioButtonDentrixUsesStandardViewMode.TabStop = true;
            radioButtonDentrixUsesStandardViewMode.UseVisualStyleBackColor = true;
            // 
            // radioButtonDentrixUsesFlippedViewMode
            // 
            resources.ApplyResources(radioButtonDentrixUsesFlippedViewMode, "radioButtonDentrixUsesFlippedViewMode");
            radioButtonDentrixUsesFlippedViewMode.Name = "radioButtonDentrixUsesFlippedViewMode";
            radioButtonDentrixUsesFlippedViewMode.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(notesPathTextBox, 1, 7);
            tableLayoutPanel1.Controls.Add(label2, 1, 1);
            tableLayoutPanel1.Controls.Add(audioPathBrowseButton, 2, 6);
            tableLayoutPanel1.Controls.Add(refreshButton, 2, 0);
            tableLayoutPanel1.Controls.Add(fileRadioButton, 0, 3);
            tableLayoutPanel1.Controls.Add(label1, 0, 0);
            tableLayoutPanel1.Controls.Add(serverComboBox, 1, 0);
            tableLayoutPanel1.Controls.Add(fileNameTextBox, 1, 3);
            tableLayoutPanel1.Controls.Add(notesLabel, 0, 7);
            tableLayoutPanel1.Controls.Add(databaseComboBox, 1, 2);
            tableLayoutPanel1.Controls.Add(notesPathBrowseButton, 2, 7);
            tableLayoutPanel1.Controls.Add(databasefileBrowseButton, 2, 3);
            tableLayoutPanel1.Controls.Add(imagesPathBrowseButton, 2, 4);
            tableLayoutPanel1.Controls.Add(imagesPathTextBox, 1, 4);
            tableLayoutPanel1.Controls.Add(imagesLabel, 0, 4);
            tableLayoutPanel1.Controls.Add(dbRadioButton, 0, 2);
            tableLayoutPanel1.Controls.Add(dentrixLabel, 0, 8);
            tableLayoutPanel1.Controls.Add(dentrixDataPathTextBox, 1, 8);
            tableLayoutPanel1.Controls.Add(audioLabel, 0, 6);
            tableLayoutPanel1.Controls.Add(audioPathTextBox, 1, 6);
            tableLayoutPanel1.Controls.Add(dentrixDataPathBrowseButton, 2, 8);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // notesPathTextBox
            // 
            resources.ApplyResources(notesPathTextBox, "notesPathTextBox");
            notesPathTextBox.Text = Settings.Default.NotesPath;
            notesPathTextBox.DataBindings.Add(new Binding("Text", Settings.Default, "NotesPath", true, DataSourceUpdateMode.OnPropertyChanged));
            notesPathTextBox.Name = "notesPathTextBox";
            notesPathTextBox.Text = Settings.Default.NotesPath;
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // audioPathBrowseButton
            // 
            resources.ApplyResources(audioPathBrowseButton, "audioPathBrowseButton");
            audioPathBrowseButton.Name = "audioPathBrowseButton";
            audioPathBrowseButton.Click += AudioPathButtonClick;
            // 
            // fileRadioButton
            // 
            resources.ApplyResources(fileRadioButton, "fileRadioButton");
            fileRadioButton.Name = "fileRadioButton";
            fileRadioButton.TabStop = true;
            fileRadioButton.CheckedChanged += RadioButtonCheckedChanged;
            // 
            // serverComboBox
            // 
            resources.ApplyResources(serverComboBox, "serverComboBox");
            serverComboBox.DataBindings.Add(new Binding("Text", Settings.Default, "ServerName", true, DataSourceUpdateMode.OnPropertyChanged));
            serverComboBox.FormattingEnabled = true;
            serverComboBox.Name = "serverComboBox";
            serverComboBox.Text = Settings.Default.ServerName;
            serverComboBox.SelectedValueChanged += ServerComboBoxSelectedValueChanged;
            // 
            // fileNameTextBox
            // 
            resources.ApplyResources(fileNameTextBox, "fileNameTextBox");
            fileNameTextBox.DataBindings.Add(new Binding("Text", Settings.Default, "LatestDBFile", true, DataSourceUpdateMode.OnPropertyChanged));
            fileNameTextBox.DataBindings.Add(new Binding("Enabled", Settings.Default, "ConnectByDBFile", true, DataSourceUpdateMode.OnPropertyChanged));
            fileNameTextBox.Enabled = Settings.Default.ConnectByDBFile;
            fileNameTextBox.Name = "fileNameTextBox";
            fileNameTextBox.Text = Settings.Default.LatestDBFile;
            // 
            // notesLabel
            // 
            resources.ApplyResources(notesLabel, "notesLabel");
            notesLabel.Name = "notesLabel";
            // 
            // databaseComboBox
            // 
            resources.ApplyResources(databaseComboBox, "databaseComboBox");
            databaseComboBox.DataBindings.Add(new Binding("Text", Settings.Default, "LatestDBName", true, DataSourceUpdateMode.OnPropertyChanged));
            databaseComboBox.DataBindings.Add(new Binding("Enabled", Settings.Default, "ConnectByDBName", true, DataSourceUpdateMode.OnPropertyChanged));
            databaseComboBox.Enabled = Settings.Default.ConnectByDBName;
            databaseComboBox.FormattingEnabled = true;
            databaseComboBox.Name = "databaseComboBox";
            databaseComboBox.Text = Settings.Default.LatestDBName;
            databaseComboBox.Enter += DatabaseComboBoxEnter;
            // 
            // notesPathBrowseButton
            // 
            resources.ApplyResources(notesPathBrowseButton, "notesPathBrowseButton");
            notesPathBrowseButton.Name = "notesPathBrowseButton";
            notesPathBrowseButton.Click += NotesPathButtonClick;
            // 
            // databasefileBrowseButton
            // 
            resources.ApplyResources(databasefileBrowseButton, "databasefileBrowseButton");
            databasefileBrowseButton.DataBindings.Add(new Binding("Enabled", Settings.Default, "ConnectByDBFile", true, DataSourceUpdateMode.OnPropertyChanged));
            databasefileBrowseButton.Enabled = Settings.Default.ConnectByDBFile;
            databasefileBrowseButton.Name = "databasefileBrowseButton";
            databasefileBrowseButton.Click += BrowseButtonClick;
            // 
            // imagesPathBrowseButton
            // 
            resources.ApplyResources(imagesPathBrowseButton, "imagesPathBrowseButton");
            imagesPathBrowseButton.Name = "imagesPathBrowseButton";
            imagesPathBrowseButton.Click += ImagePathButtonClick;
            // 
            // imagesPathTextBox
            // 
            resources.ApplyResources(imagesPathTextBox, "imagesPathTextBox");
            imagesPathTextBox.DataBindings.Add(new Binding("Text", Settings.Default, "ImagesPath", true, DataSourceUpdateMode.OnPropertyChanged));
            imagesPathTextBox.Name = "imagesPathTextBox";
            imagesPathTextBox.Text = Settings.Default.ImagesPath;
            // 
            // imagesLabel
            // 
            resources.ApplyResources(imagesLabel, "imagesLabel");
            imagesLabel.Name = "imagesLabel";
            // 
            // dbRadioButton
            // 
            resources.ApplyResources(dbRadioButton, "dbRadioButton");
            dbRadioButton.Name = "dbRadioButton";
            dbRadioButton.CheckedChanged += RadioButtonCheckedChanged;
            // 
            // dentrixLabel
            // 
            resources.ApplyResources(dentrixLabel, "dentrixLabel");
            dentrixLabel.Name = "dentrixLabel";
            // 
            // dentrixDataPathTextBox
            // 
            resources.ApplyResources(dentrixDataPathTextBox, "dentrixDataPathTextBox");
            dentrixDataPathTextBox.DataBindings.Add(new Binding("Text", Settings.Default, "DentrixPath", true, DataSourceUpdateMode.OnPropertyChanged));
            dentrixDataPathTextBox.Name = "dentrixDataPathTextBox";
            dentrixDataPathTextBox.Text = Settings.Default.DentrixPath;
            // 
            // audioLabel
            // 
            resources.ApplyResources(audioLabel, "audioLabel");
            audioLabel.Name = "audioLabel";
            // 
            // audioPathTextBox
            // 
            resources.ApplyResources(audioPathTextBox, "audioPathTextBox");
            audioPathTextBox.DataBindings.Add(new Binding("Text", Settings.Default, "AudioPath", true, DataSourceUpdateMode.OnPropertyChanged));
            audioPathTextBox.Name = "audioPathTextBox";
            audioPathTextBox.Text = Settings.Default.AudioPath;
            // 
            // dentrixDataPathBrowseButton
            // 
            resources.ApplyResources(dentrixDataPathBrowseButton, "dentrixDataPathBrowseButton");
            dentrixDataPathBrowseButton.Name = "dentrixDataPathBrowseButton";
            dentrixDataPathBrowseButton.Click += DentrixPathButtonClick;
            // 
            // groupBox3
            // 
            resources.ApplyResources(groupBox3, "groupBox3");
            groupBox3.Controls.Add(RadioButtonAllIamges);
            groupBox3.Controls.Add(RadioButtonDateRangeImages);
            groupBox3.Controls.Add(CheckBoxSkipPatientsWithNoImages);
            groupBox3.Controls.Add(label8);
            groupBox3.Controls.Add(label7);
            groupBox3.Controls.Add(DatePickerTo);
            groupBox3.Controls.Add(DatePickerFrom);
            groupBox3.Name = "groupBox3";
            groupBox3.TabStop = false;
            // 
            // RadioButtonAllIamges
            // 
            resources.ApplyResources(RadioButtonAllIamges, "RadioButtonAllIamges");
            RadioButtonAllIamges.Checked = true;
            RadioButtonAllIamges.Name = "RadioButtonAllIamges";
            RadioButtonAllIamges.TabStop = true;
            RadioButtonAllIamges.UseVisualStyleBackColor = true;
            // 
            // RadioButtonDateRangeImages
            // 
            resources.ApplyResources(RadioButtonDateRangeImages, "RadioButtonDateRangeImages");
            RadioButtonDateRangeImages.Name = "RadioButtonDateRangeImages";
            RadioButtonDateRangeImages.UseVisualStyleBackColor = true;
            RadioButtonDateRangeImages.CheckedChanged += RadioButtonDateRangeImagesCheckedChanged;
            // 
            // CheckBoxSkipPatientsWithNoImages
            // 
            resources.ApplyResources(CheckBoxSkipPatientsWithNoImages, "CheckBoxSkipPatientsWithNoImages");
            CheckBoxSkipPatientsWithNoImages.Name = "CheckBoxSkipPatientsWithNoImages";
            CheckBoxSkipPatientsWithNoImages.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            resources.ApplyResources(label8, "label8");
            label8.Name = "label8";
            // 
            // label7
            // 
            resources.ApplyResources(label7, "label7");
            label7.Name = "label7";
            // 
            // DatePickerTo
            // 
            resources.ApplyResources(DatePickerTo, "DatePickerTo");
            DatePickerTo.Format = DateTimePickerFormat.Short;
            DatePickerTo.Name = "DatePickerTo";
            // 
            // DatePickerFrom
            // 
            resources.ApplyResources(DatePickerFrom, "DatePickerFrom");
            DatePickerFrom.Format = DateTimePickerFormat.Short;
            DatePickerFrom.Name = "DatePickerFrom";
            DatePickerFrom.Value = new DateTime(2011, 12, 27, 14, 11, 0, 0);
            // 
            // testButton
            // 
            resources.ApplyResources(testButton, "testButton");
            testButton.Name = "testButton";
            testButton.Click += TestButtonClick;
            // 
            // databaseFileBrowserDialog
            // 
            databaseFileBrowserDialog.DefaultExt = "*.mdf";
            databaseFileBrowserDialog.FileName = "ViperData.mdf";
            resources.ApplyResources(databaseFileBrowserDialog, "databaseFileBrowserDialog");
            // 
            // okButton
            // 
            resources.ApplyResources(okButton, "okButton");
            okButton.Name = "okButton";
            okButton.Click += OkButtonClick;
            // 
            // dexisLabel
            // 
            resources.ApplyResources(dexisLabel, "dexisLabel");
            dexisLabel.Name = "dexisLabel";
            // 
            // dexisDataPathBrowseButton
            // 
            resources.ApplyResources(dexisDataPathBrowseButton, "dexisDataPathBrowseButton");
            dexisDataPathBrowseButton.Name = "dexisDataPathBrowseButton";
            dexisDataPathBrowseButton.Click += BrowsePathButtonClick;
            // 
            // groupBox2
            // 
            resources.ApplyResources(groupBox2, "groupBox2");
            groupBox2.Controls.Add(groupBox4);
            groupBox2.Controls.Add(buttonTestDexisSettings);
            groupBox2.Controls.Add(dexisLabel);
            groupBox2.Controls.Add(dexisDataPathBrowseButton);
            groupBox2.Controls.Add(textBoxDexisDataPath);
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;
            // 
            // groupBox4
            // 
            resources.ApplyResources(groupBox4, "groupBox4");
            groupBox4.Controls.Add(listViewDetails);
            groupBox4.Name = "groupBox4";
            groupBox4.TabStop = false;
            // 
            // listViewDetails
            // 
            listViewDetails.Columns.AddRange(new[] { ColumnHeaderName, ColumnHeaderValue });
            resources.ApplyResources(listViewDetails, "listViewDetails");
            listViewDetails.FullRowSelect = true;
            listViewDetails.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            listViewDetails.Name = "listViewDetails";
            listViewDetails.UseCompatibleStateImageBehavior = false;
            listViewDetails.View = View.Details;
            // 
            // ColumnHeaderName
            // 
            resources.ApplyResources(ColumnHeaderName, "ColumnHeaderName");
            // 
            // ColumnHeaderValue
            // 
            resources.ApplyResources(ColumnHeaderValue, "ColumnHeaderValue");
            // 
            // buttonTestDexisSettings
            // 
            resources.ApplyResources(buttonTestDexisSettings, "buttonTestDexisSettings");
            buttonTestDexisSettings.Name = "buttonTestDexisSettings";
            buttonTestDexisSettings.Click += ButtonTestDexisSettingsClick;
            // 
            // textBoxDexisDataPath
            // 
            resources.ApplyResources(textBoxDexisDataPath, "textBoxDexisDataPath");
            textBoxDexisDataPath.DataBindings.Add(new Binding("Text", Settings.Default, "DEXISPath", true, DataSourceUpdateMode.OnPropertyChanged));
            textBoxDexisDataPath.Name = "textBoxDexisDataPath";
            textBoxDexisDataPath.Text = Settings.Default.DEXISPath;
            textBoxDexisDataPath.TextChanged += TextBoxDataDirectoryChanged;
            // 
            // dentrixDataFolderBrowserDialog
            // 
            resources.ApplyResources(dentrixDataFolderBrowserDialog, "dentrixDataFolderBrowserDialog");
            dentrixDataFolderBrowserDialog.SelectedPath = Settings.Default.DentrixPath;
            dentrixDataFolderBrowserDialog.ShowNewFolderButton = false;
            // 
            // dexisFolderBrowserDialog
            // 
            resources.ApplyResources(dexisFolderBrowserDialog, "dexisFolderBrowserDialog");
            dexisFolderBrowserDialog.SelectedPath = Settings.Default.DEXISPath;
            dexisFolderBrowserDialog.ShowNewFolderButton = false;
            // 
            // imagesFolderBrowserDialog
            // 
            resources.ApplyResources(imagesFolderBrowserDialog, "imagesFolderBrowserDialog");
            imagesFolderBrowserDialog.SelectedPath = Settings.Default.ImagesPath;
            imagesFolderBrowserDialog.ShowNewFolderButton = false;
            // 
            // audioFolderBrowserDialog
            // 
            resources.ApplyResources(audioFolderBrowserDialog, "audioFolderBrowserDialog");
            audioFolderBrowserDialog.SelectedPath = Settings.Default.AudioPath;
            audioFolderBrowserDialog.ShowNewFolderButton = false;
            // 
            // notesFolderBrowserDialog
            // 
            resources.ApplyResources(notesFolderBrowserDialog, "notesFolderBrowserDialog");
            notesFolderBrowserDialog.SelectedPath = Settings.Default.NotesPath;
            notesFolderBrowserDialog.ShowNewFolderButton = false;
            // 
            // moviesFolderBrowserDialog
            // 
            resources.ApplyResources(moviesFolderBrowserDialog, "moviesFolderBrowserDialog");
            moviesFolderBrowserDialog.SelectedPath = Settings.Default.ImagesPath;
            moviesFolderBrowserDialog.ShowNewFolderButton = false;
            // 
            // ConfigurationForm
            // 
            AcceptButton = okButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBox2);
            Controls.Add(okButton);
            Controls.Add(groupBox1);
            MaximizeBox = false;
            Name = "ConfigurationForm";
            ShowIcon = false;
            Load += ConfigurationFormLoad;
            HelpRequested += ConfigurationFormHelpRequested;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox5.ResumeLayout(false);
            groupBox5.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox4.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion  Windows Form Designer generated code

        /// <summary>
        ///     Make sure the database is not in use if we are using a database file
        /// </summary>
        public void DetachDatabase()
        {
            // Only file mode needs this, because that is the mode in which
            // GetDentrixConnectionString attaches the file to the server.
            if (fileRadioButton.Checked)
            {
                // The detach command is run from master with Windows authentication on whatever
                // server is typed in the server box.
                var connectionStringBuilder = new SqlConnectionStringBuilder
                {
                    IntegratedSecurity = true,
                    DataSource = serverComboBox.Text,
                    InitialCatalog = "master"
                };

                // The connection is created outside the try so the finally block can close it
                // whether Open or the command failed.
                var connection = new SqlConnection { ConnectionString = connectionStringBuilder.ConnectionString };

                try
                {
                    connection.Open();

                    using (var sqlCommand = new SqlCommand(Resources.StringDetachDatabaseCmd, connection))
                    {
                        sqlCommand.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    // A failure is only reported in a message box and is not rethrown, so callers
                    // continue as if the detach had been attempted.
                    MessageBox.Show(string.Format(Resources.StringFailedToDetachDatabase, ex.Message),
                                    Resources.StringErrorTitle);
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        ///     Refresh the server list button
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void RefreshButtonClick(object sender, EventArgs e)
        {
            // Enumeration can take a while, because it waits for servers on the network to answer.
            RefreshServerList(serverComboBox);
        }

        /// <summary>
        ///     This triggers the database to update
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void ServerComboBoxSelectedValueChanged(object sender, EventArgs e)
        {
            // Changing the server immediately re-queries that server's databases, replacing the
            // current list.
            RefreshDatabaseList(serverComboBox, databaseComboBox);
        }

        /// <summary>
        ///     Refresh the server list.
        /// </summary>
        /// <param name="comboBox"></param>
        private void RefreshServerList(ComboBox comboBox)
        {
            // The wait cursor is set on the form for the whole enumeration and restored after the
            // list is rebuilt.
            Cursor = Cursors.WaitCursor;
            comboBox.Items.Clear();
            // The returned table has one row per discovered server, with separate ServerName and
            // InstanceName columns; it is kept in _servers as well as copied into the combo box.
            _servers = SqlDataSourceEnumerator.Instance.GetDataSources();
            foreach (DataRow row in _servers.Rows)
            {
                var theServerName = row["ServerName"].ToString();
                // A default instance has an empty InstanceName, so only named instances get a
                // suffix: ServerName HOST with InstanceName SQLEXPRESS becomes HOST\SQLEXPRESS,
                // while HOST with no instance stays HOST.
                if (!string.IsNullOrEmpty(row["InstanceName"].ToString()))
                {
                    theServerName += @"\" + row["InstanceName"];
                }
                comboBox.Items.Add(theServerName);
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        ///     Refresh the list of available databases
        /// </summary>
        /// <param name="theServerComboBox">Server</param>
        /// <param name="theDatabaseComboBox">Database</param>
        private void RefreshDatabaseList(ComboBox theServerComboBox, ComboBox theDatabaseComboBox)
        {
            // Existing items are cleared first, so a server that cannot be reached leaves an empty
            // list instead of the previous server's databases.
            Cursor = Cursors.WaitCursor;
            theDatabaseComboBox.Items.Clear();

            // No InitialCatalog is set, so the query runs in the login's default database;
            // sp_databases lists databases across the whole server.
            var connectionStringBuilder = new SqlConnectionStringBuilder
            {
                IntegratedSecurity = true,
                DataSource = theServerComboBox.Text
            };

            try
            {
                using (var connection = new SqlConnection(connectionStringBuilder.ConnectionString))
                {
                    connection.Open();

                    // CommandType is left at Text, so the stored procedure name runs as a one-word
                    // batch.
                    using (var sqlCommand = new SqlCommand {Connection = connection, CommandText = "sp_databases"})
                    {
                        using (SqlDataReader reader = sqlCommand.ExecuteReader())
                        {
                            // IndexOf guards against adding the same database name twice.
                            while (reader != null && reader.Read())
                            {
                                if (theDatabaseComboBox.Items.IndexOf(reader["DATABASE_NAME"]) == -1)
                                {
                                    theDatabaseComboBox.Items.Add(reader["DATABASE_NAME"]);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error message includes the connection string that was tried, which helps
                // tell a wrong server name apart from an authentication problem.
                MessageBox.Show(
                    Resources.StringDatabaseConnectionErrorMessage + Resources.ConfigurationForm_RefreshDatabaseList_ConnectionString__ +
                    connectionStringBuilder.ConnectionString + Environment.NewLine + ex.Message);
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        ///     Browse for the database file
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void BrowseButtonClick(object sender, EventArgs e)
        {
            // Cancelling the dialog leaves the current file name untouched; because the text box
            // is bound, a chosen file is written straight into LatestDBFile.
            if (databaseFileBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                fileNameTextBox.Text = databaseFileBrowserDialog.FileName;
            }
        }

        /// <summary>
        ///     Save the changes
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void OkButtonClick(object sender, EventArgs e)
        {
            // DEXIS is checked before Dentrix, and each check shows its own message, so the user
            // sees at most one failing area per click.
            if (!DexisSettingsValidity()) return;

            if (!DentrixSettingsValid()) return;

            // The connection string is rebuilt from the controls as they are now, not from earlier
            // settings, so it always matches what was just validated.
            Settings.Default.ConnectionString = GetDentrixConnectionString();
            Settings.Default.ImportAllImages = RadioButtonAllIamges.Checked;
            Settings.Default.ImportFromDate = DatePickerFrom.Value;
            Settings.Default.ImportToDate = DatePickerTo.Value;
            Settings.Default.SkipPatientsWithNoImages = CheckBoxSkipPatientsWithNoImages.Checked;
            Settings.Default.DentrixUsesFlippedViewMode = radioButtonDentrixUsesFlippedViewMode.Checked;
            // Save persists both these values and every bound control's value, since the bindings
            // already copied edits into Settings.Default.
            Settings.Default.Save();

            // Setting DialogResult closes a form shown with ShowDialog and reports OK to the
            // caller.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        ///     Test the connection with the settings.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void TestButtonClick(object sender, EventArgs e)
        {
            // This runs the same validation as the OK button, including opening a SQL connection,
            // but saves nothing.
            if (DentrixSettingsValid())
            {
                MessageBox.Show(this, Resources.StringSettingsVerifiedMessage, Resources.StringSettingsVerifiedTitle);
            }
        }

        /// <summary>
        ///     Search for the DEXIS Data Directory
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void BrowsePathButtonClick(object sender, EventArgs e)
        {
            // If the box is blank or the folder is missing, browsing starts from the DEXIS data
            // directory found in DEXIS preferences.
            textBoxDexisDataPath.Text = GetFolderPath(
                dexisFolderBrowserDialog,
                textBoxDexisDataPath.Text,
                DEXISPreferences.Data.DataDirectory);
        }

        /// <summary>
        ///     Search for the Images Directory
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void ImagePathButtonClick(object sender, EventArgs e)
        {
            // The Dentrix images default from DentrixConfiguration is used as the starting folder
            // when the current text is not a usable folder.
            imagesPathTextBox.Text = GetFolderPath(imagesFolderBrowserDialog, imagesPathTextBox.Text, _dentrixConfig.Images);
        }

        /// <summary>
        ///     Allows the user to select a folder for import (source) files.
        /// </summary>
        /// <param name="dialog">The DialogObject</param>
        /// <param name="path">Start path</param>
        /// <param name="configValue">A value to use when no path is set</param>
        /// <returns>The path of the selected folder or the path currently set.</returns>
        private string GetFolderPath(FolderBrowserDialog dialog, string path, string configValue)
        {
            //initial directory that the browser displays is either the one that is set, or if not set, the default one
            string InitialDirectory = (string.IsNullOrEmpty(path) || path.All(char.IsWhiteSpace) || !Directory.Exists(path) ? configValue : path);
            // Clearing the selection first stops a reused dialog from opening at the folder picked
            // on an earlier call when neither candidate folder exists.
            dialog.SelectedPath = null;
            // The fallback is checked too: for example, a box holding only spaces with a default
            // folder that does not exist leaves SelectedPath null, so the dialog opens at its own
            // starting location.
            if (InitialDirectory != null && Directory.Exists(InitialDirectory))
            {
                dialog.SelectedPath = InitialDirectory;
            }
            //display the browse window
            DialogResult result = dialog.ShowDialog(this);
            // On cancel the original text is returned unchanged, even if it was blank or pointed
            // at a missing folder.
            if (result == DialogResult.OK)
            {
                //if user selected a path, return it
                path = dialog.SelectedPath;
            }
            return path;
        }


        /// <summary>
        ///     Updates the list of database as soon as the user focuses the combobox
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void DatabaseComboBoxEnter(object sender, EventArgs e)
        {
            // Entering the box queries the server each time it gets focus, so the list reflects
            // databases created since the form opened.
            RefreshDatabaseList(serverComboBox, databaseComboBox);
        }

        /// <summary>
        ///     Launch the help page
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="hlpevent">The help event</param>
        private void ConfigurationFormHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // The help page path comes from resources; F1 anywhere on the form raises this event.
            var helpLauncher = new HelpLauncher(this);
            helpLauncher.ShowHelp(Resources.StringHelpPath);
        }

        /// <summary>
        /// Search for a folder containing Dentrix data files.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void DentrixPathButtonClick(object sender, EventArgs e)
        {
            // DentrixConfiguration.Data is the fallback start folder; this button is disabled on
            // Load unless the system is Dentrix or EasyDental.
            dentrixDataPathTextBox.Text = GetFolderPath(dentrixDataFolderBrowserDialog, dentrixDataPathTextBox.Text,  
                _dentrixConfig.Data);
        }

        /// <summary>
        /// Search for a folder containing Dentrix audio files.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void AudioPathButtonClick(object sender, EventArgs e)
        {
            // Same pattern as the other browse buttons: the result replaces the text, and the
            // binding updates AudioPath.
            audioPathTextBox.Text = GetFolderPath(audioFolderBrowserDialog, audioPathTextBox.Text, _dentrixConfig.Audio);
        }

        /// <summary>
        /// Search for a folder containing Dentrix notes attachments.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void NotesPathButtonClick(object sender, EventArgs e)
        {
            // The notes default from DentrixConfiguration is the starting folder when the current
            // text is unusable.
            notesPathTextBox.Text = GetFolderPath(notesFolderBrowserDialog, notesPathTextBox.Text, _dentrixConfig.Notes);
        }

        /// <summary>
        ///     Initialize the form.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void ConfigurationFormLoad(object sender, EventArgs e)
        {
            // One assignment chain enables or disables the label, text box and browse button
            // together.
            dentrixLabel.Enabled = dentrixDataPathTextBox.Enabled = dentrixDataPathBrowseButton.Enabled = _isDentrixPms;

            // Setting these raises RadioButtonCheckedChanged, which rewrites ConnectByDBFile and
            // ConnectByDBName as opposites, so the bound file and database controls become enabled
            // to match.
            dbRadioButton.Checked = Settings.Default.ConnectByDBName;
            fileRadioButton.Checked = !Settings.Default.ConnectByDBName;

            //If we have no settings, we need to generate them and optimistically attempt to connect

            //Note, this will only work if the host is the Dentrix server
            PopulateFieldsForFirstTimeUse();
            // This runs last, and if no DEXIS library is found it closes the form right here
            // inside Load.
            LoadDll();
        }

        /// <summary>
        /// Loads the proper DLL for the version of DEXIS installed.  
        /// </summary>
        private void LoadDll()
        {
            try
            {
                // Both library files are looked for in the process's current working directory,
                // which is also stored globally for the Dexis.ini path used in
                // DexisSettingsValidity.
                Global._mstrCurrenDir = Directory.GetCurrentDirectory();
                string filePath = Global._mstrCurrenDir;
                filePath += @"\BANGLib.dll";
                //Determine the version of DEXIS being used
                if (!File.Exists(filePath))
                {
                    // When BANGLib.dll is absent, the DEXIS settings group is hidden, so the DEXIS
                    // path can no longer be edited on this form.
                    groupBox2.Visible = false;
                    filePath = Global._mstrCurrenDir;
                    filePath += @"\dexxdb.dll";
                    if (!File.Exists(filePath))
                    {
                        Log.Write("Failed to load the Dexis library");
                        MessageBox.Show("Failed to load the Dexis library", "DentrixtoDEX");
                        // Close is followed by return so that XdbInit is not called after the form
                        // has begun closing.
                        Close();
                        return;
                    }
                    // The library type chosen here decides which branch DexisSettingsValidity
                    // takes, so Load must run before OK or DEXIS validation.
                    Global._mDllType = Constants.eDllType.Dexxdb;
                }
                else
                {
                    Global._mDllType = Constants.eDllType.BangLib;
                }
                NativeMethods.XdbInit(".", "DEXIS", "YOUR_DEXIS_ACCESS_KEY");
            }
            catch (Exception g)
            {
                // Any exception, including one from loading the native library, is only logged;
                // the form stays open.
                Log.Write("At MainForm_Load()-" + g);
            }
        }

        /// <summary>
        /// Populates certain UI fields of the configuration form if this is
        /// the first time this utility has been executed on the machine.
        /// </summary>
        private void PopulateFieldsForFirstTimeUse()
        {
            // Each call only fills a control whose text is blank, so values already loaded from
            // settings through the bindings win; because of those bindings, a default written here
            // also updates the matching setting.
            SetControlDefaultText(serverComboBox, _dentrixConfig.DatabaseInstance);
            // This default database name matches the InitialCatalog used in database-file mode.
            SetControlDefaultText(databaseComboBox, "ViperData");
            SetControlDefaultText(imagesPathTextBox, _dentrixConfig.Images);
            SetControlDefaultText(audioPathTextBox, _dentrixConfig.Audio);
            SetControlDefaultText(notesPathTextBox, _dentrixConfig.Notes);
            SetControlDefaultText(dentrixDataPathTextBox, _dentrixConfig.Data);
            // The dates start from the default range and are replaced by the saved
            // ImportFromDate and ImportToDate only when a date range was saved.
            SetInitialDateRange();
            // With ImportAllImages true, the pickers keep the range of the last three years and
            // the stored dates are ignored.
            if (!Settings.Default.ImportAllImages)
            {
                DatePickerFrom.Value = Settings.Default.ImportFromDate;
                DatePickerTo.Value = Settings.Default.ImportToDate;
            }
            // These two are set as opposites so exactly one choice is checked; the same holds for
            // the two view-mode buttons below.
            RadioButtonAllIamges.Checked = Settings.Default.ImportAllImages;
            RadioButtonDateRangeImages.Checked = !Settings.Default.ImportAllImages;
            CheckBoxSkipPatientsWithNoImages.Checked = Settings.Default.SkipPatientsWithNoImages;
            radioButtonDentrixUsesFlippedViewMode.Checked = Settings.Default.DentrixUsesFlippedViewMode;
            radioButtonDentrixUsesStandardViewMode.Checked = !Settings.Default.DentrixUsesFlippedViewMode;
        }

        /// <summary>
        /// Sets the from and to date range. Called when this utility has never been run before.
        /// </summary>
        private void SetInitialDateRange()
        {
            // Now includes the time of day, so the range runs from this moment three years back to
            // this moment.
            DatePickerTo.Value = DateTime.Now;
            // AddYears keeps the month, day and time; a leap day becomes the 28th of February when
            // the target year has none.
            DatePickerFrom.Value = DatePickerTo.Value.AddYears(-3);
        }

        /// <summary>
        /// Handles the specified <see cref="Control"/> instance with regard
        /// to the default value handling. This is done by setting the <paramref name="control"/>'s
        /// text to the <paramref name="defaultValue"/> only if the <paramref name="control"/>'s text 
        /// value is not set (empty or whitespace).
        /// </summary>
        /// <param name="control">
        /// The <see cref="Control"/> instance to update with regard
        /// to the default value handling.
        /// </param>
        /// <param name="defaultValue">Default value</param>
        private void SetControlDefaultText(Control control, string defaultValue)
        {
            // Whitespace-only text counts as unset, so a box holding a few spaces is replaced as
            // well.
            if (string.IsNullOrEmpty(control.Text) || control.Text.All(char.IsWhiteSpace))
            {
                control.Text = defaultValue;
            }
        }

        private void ButtonTestDexisSettingsClick(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// This method is used to make sure the given DEXIS file paths are valid.
        /// </summary>
        /// <returns>Returns true unless there is an exception when attempting to open the dexis database</returns>
        public bool DexisSettingsValidity()
        {
            try
            {
                // The buffer has room for 600 characters; in the BangLib branch it starts empty
                // and is read back after XdbOpen.
                var iniFilePath = new StringBuilder(600);

                if (Global._mDllType == Constants.eDllType.BangLib)
                {
                    // The DEXIS.ini check reads the path back from the buffer after this call, so
                    // it relies on XdbOpen filling it; an empty buffer makes File.Exists false and
                    // stops validation here.
                    Global._mDexisDb = NativeMethods.XdbOpen(iniFilePath, 1u);
                    //If the DEXIS.ini file cannot be found stop till user corrects the setting.
                    if (!File.Exists(iniFilePath.ToString()))
                    {
                        MessageBox.Show("Could not find DEXIS.ini", "DENTRIXtoDEX");
                        return false;
                    }
                }
                else
                {
                    // For the other library the ini path is built from the stored working
                    // directory, e.g. C:\Tools becomes C:\Tools\Dexis.ini.
                    iniFilePath.Append(Global._mstrCurrenDir);
                    iniFilePath.Append(@"\");
                    iniFilePath.Append(@"Dexis.ini");
                    // The returned handle is stored globally and is used by the IntPtr.Zero check
                    // below.
                    Global._mDexisDb = NativeMethods.XdbOpen(iniFilePath, 1u);
                }

                // A zero handle means the open failed; in the BangLib branch this is reached only
                // after the ini file was found.
                if (Global._mDexisDb == IntPtr.Zero)
                {
                    MessageBox.Show("Failed to open Dexis data base", "DENTRIXtoDEX");
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with full detail, while the user sees only a general
                // message.
                Log.Write("At OK -" + ex);
                MessageBox.Show("Error while Opening Dexis Database.", "DENTRIXtoDEX");
                return false;
            }

            return true;
        }

        /// <summary>
        /// This is used to validate and check the UI settings for the 
        /// database, path, imaging and range.
        /// </summary>
        /// <returns>True or false on whether the Dentrix settings are valid</returns>
        private bool DentrixSettingsValid()
        {
            // The result stays false unless one of the two connection modes is checked and its
            // input is present.
            var settingsValid = false;
            var folderPathsAreInvalid = new List<string>();

            if (fileRadioButton.Checked)
            {
                // In file mode only the file's existence is checked here; in this mode, a missing
                // file keeps the result false even if the server connection below succeeds.
                settingsValid = File.Exists(fileNameTextBox.Text);
            }

            if (dbRadioButton.Checked)
            {
                // In name mode any non-empty text passes; whether the database exists is only
                // shown by the connection attempt below.
                settingsValid = databaseComboBox.Text != string.Empty;
            }

            //need to validate our Dentrix directory paths
            var valid = Directory.Exists(imagesPathTextBox.Text);
            // Each failed folder is recorded with its label and the text tried, such as Images
            // followed by the path, so every problem appears in one message.
            if (!valid)
            {
                folderPathsAreInvalid.Add(string.Format("{0} {1}", "Images", imagesPathTextBox.Text));
            }

            valid = Directory.Exists(audioPathTextBox.Text);
            if (!valid)
            {
                folderPathsAreInvalid.Add(string.Format("{0} {1}", "Audio", audioPathTextBox.Text));
            }

            valid = Directory.Exists(notesPathTextBox.Text);
            if (!valid)
            {
                folderPathsAreInvalid.Add(string.Format("{0} {1}", "Notes", notesPathTextBox.Text));
            }

            // The Dentrix data folder is required only for Dentrix and EasyDental, matching the
            // controls enabled on Load.
            if (_isDentrixPms)
            {
                valid = Directory.Exists(dentrixDataPathTextBox.Text);
                if (!valid)
                {
                    folderPathsAreInvalid.Add(string.Format("{0} {1}", "Data", dentrixDataPathTextBox.Text));
                }
            }

            // A bad date range goes into the same list, so it is reported together with any folder
            // problems.
            if (!ValidateDateRange())
            {
                folderPathsAreInvalid.Add("The \"from\" date must be earlier than the \"to\" date.");
            }

            // Any listed problem returns false before the database is contacted.
            if (folderPathsAreInvalid.Count > 0)
            {
                MessageBox.Show(this, Resources.StringInvalidDataPaths + Environment.NewLine +
                        String.Join(Environment.NewLine, folderPathsAreInvalid.ToArray()),
                    Resources.StringErrorTitle);
                return false;
            }

            // The connection string is the same one OkButtonClick saves, so a passing test matches
            // what the conversion will use.
            var connection = new SqlConnection { ConnectionString = GetDentrixConnectionString() };

            try
            {
                // Clearing the pool for this connection string makes Open create a new connection
                // to the server instead of reusing an idle pooled one.
                SqlConnection.ClearPool(connection);
                connection.Open();
            }
            catch (Exception ex)
            {
                var msg = String.Format(Resources.StringNoServer, ex.Message);
                MessageBox.Show(msg, Resources.StringErrorTitle);

                // A failed connection overrides a true result from the mode checks above.
                settingsValid = false;
            }
            finally
            {
                // Close runs whether Open succeeded or failed; the connection was only opened as a
                // test.
                connection.Close();
            }

            return settingsValid;
        }

        /// <summary>
        /// Builds up a connection string
        /// </summary>
        /// <returns>THe entire string</returns>
        private string GetDentrixConnectionString()
        {
            var builder = new SqlConnectionStringBuilder();
            // Windows authentication is always used; no user name or password is ever put in the
            // string.
            builder.IntegratedSecurity = true;
            builder.DataSource = serverComboBox.Text;

            // File mode attaches the file to the chosen server under the fixed ViperData catalog
            // name; otherwise the catalog is whatever database name is typed or picked.
            if (fileRadioButton.Checked)
            {
                builder.AttachDBFilename = fileNameTextBox.Text;
                builder.InitialCatalog = "ViperData";
            }
            else
            {
                builder.InitialCatalog = databaseComboBox.Text;
            }
            // For server HOST\SQLEXPRESS in name mode with ViperData, the string holds Data
            // Source, Initial Catalog and Integrated Security entries for those values.
            return builder.ToString();
        }

        /// <summary>
        /// Toggle between database file or name
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Args</param>
        private void RadioButtonCheckedChanged(object sender, EventArgs e)
        {
            // The two settings are always written as opposites; the file box, file browse button
            // and database box are bound to them and follow through their Enabled bindings.
            Settings.Default.ConnectByDBFile = !dbRadioButton.Checked;
            Settings.Default.ConnectByDBName = dbRadioButton.Checked;
        }


        /// <summary>
        /// This method is run when the data directory text box is changed.  It is currently
        /// causing some issue and therfore was turned off.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Args</param>
        private void TextBoxDataDirectoryChanged(object sender, EventArgs e)
        {
        }

        private void RadioButtonDateRangeImagesCheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires on both checking and unchecking, so the date pickers and the
            // skip checkbox follow the date-range button's state.
            DatePickerTo.Enabled = DatePickerFrom.Enabled = CheckBoxSkipPatientsWithNoImages.Enabled = ((RadioButton)sender).Checked;
        }

        private bool ValidateDateRange()
        {
            // When all images are chosen the dates are ignored; otherwise From must be strictly
            // earlier, so equal values, including the time of day, fail.
            return RadioButtonAllIamges.Checked || DatePickerFrom.Value < DatePickerTo.Value;
        }

        private void linkLabelShowDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // groupBox4 holds the details list view, so each click shows or hides that list.
            groupBox4.Visible = !groupBox4.Visible;
        }
    }
}
