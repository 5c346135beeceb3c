namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels
{
    partial class PatientAdministrationPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PatientAdministrationPanel));
            this.checkBoxHidePatientList = new System.Windows.Forms.CheckBox();
            this.labelCommFolder = new System.Windows.Forms.Label();
            this.textBoxCommFolder = new System.Windows.Forms.TextBox();
            this.buttonBrowseCommFolder = new System.Windows.Forms.Button();
            this.buttonSmileLibraryFolder = new System.Windows.Forms.Button();
            this.textBoxSmileLibraryFolder = new System.Windows.Forms.TextBox();
            this.labelSmileLibraryFolder = new System.Windows.Forms.Label();
            this.labelPatientID = new System.Windows.Forms.Label();
            this.radioButtonManual = new System.Windows.Forms.RadioButton();
            this.groupBoxAutomatic = new System.Windows.Forms.GroupBox();
            this.radioButtonAutomatic = new System.Windows.Forms.RadioButton();
            this.buttonSignature = new System.Windows.Forms.Button();
            this.buttonProvider = new System.Windows.Forms.Button();
            this.buttonLogo = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._comboBoxInitialStartupView = new System.Windows.Forms.ComboBox();
            this._buttonAddressText = new System.Windows.Forms.Button();
            this._buttonReportText = new System.Windows.Forms.Button();
            this.buttonEmptyRecycleBin = new System.Windows.Forms.Button();
            this._groupBoxNewPatientPreferences = new System.Windows.Forms.GroupBox();
            this._labelInitialStartupView = new System.Windows.Forms.Label();
            this._labelIntraoralColorView = new System.Windows.Forms.Label();
            this._labelIntraoralXrayView = new System.Windows.Forms.Label();
            this._checkBoxColorHistory = new System.Windows.Forms.CheckBox();
            this._checkBoxColorMouth = new System.Windows.Forms.CheckBox();
            this._checkBoxXrayHistory = new System.Windows.Forms.CheckBox();
            this._checkBoxXrayMouth = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.recycleLifetime = new System.Windows.Forms.TextBox();
            this.DeleteAutomatically = new System.Windows.Forms.CheckBox();
            this.PreferencePanelsHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
            this.panelContainer.SuspendLayout();
            this.groupBoxAutomatic.SuspendLayout();
            this._groupBoxNewPatientPreferences.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContainer
            // 
            resources.ApplyResources(this.panelContainer, "panelContainer");
            this.panelContainer.Controls.Add(this.buttonEmptyRecycleBin);
            this.panelContainer.Controls.Add(this.label1);
            this.panelContainer.Controls.Add(this.recycleLifetime);
            this.panelContainer.Controls.Add(this.DeleteAutomatically);
            this.panelContainer.Controls.Add(this._buttonAddressText);
            this.panelContainer.Controls.Add(this._buttonReportText);
            this.panelContainer.Controls.Add(this._groupBoxNewPatientPreferences);
            this.panelContainer.Controls.Add(this.buttonLogo);
            this.panelContainer.Controls.Add(this.buttonSignature);
            this.panelContainer.Controls.Add(this.buttonProvider);
            this.panelContainer.Controls.Add(this.groupBoxAutomatic);
            this.panelContainer.Controls.Add(this.buttonSmileLibraryFolder);
            this.panelContainer.Controls.Add(this.textBoxSmileLibraryFolder);
            this.panelContainer.Controls.Add(this.labelPatientID);
            this.panelContainer.Controls.Add(this.labelSmileLibraryFolder);
            this.panelContainer.Controls.Add(this.buttonBrowseCommFolder);
            this.panelContainer.Controls.Add(this.textBoxCommFolder);
            this.panelContainer.Controls.Add(this.labelCommFolder);
            this.panelContainer.Controls.Add(this.checkBoxHidePatientList);
            this.PreferencePanelsHelp.SetPDFBookmark(this.panelContainer, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this.panelContainer, resources.GetString("panelContainer.ToolTip"));
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.PreferencePanelsHelp.SetPDFBookmark(this.labelName, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this.labelName, resources.GetString("labelName.ToolTip"));
            // 
            // checkBoxHidePatientList
            // 
            resources.ApplyResources(this.checkBoxHidePatientList, "checkBoxHidePatientList");
            this.checkBoxHidePatientList.Name = "checkBoxHidePatientList";
            this.PreferencePanelsHelp.SetPDFBookmark(this.checkBoxHidePatientList, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this.checkBoxHidePatientList, resources.GetString("checkBoxHidePatientList.ToolTip"));
            this.checkBoxHidePatientList.UseVisualStyleBackColor = true;
            this.checkBoxHidePatientList.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // labelCommFolder
            // 
            resources.ApplyResources(this.labelCommFolder, "labelCommFolder");
            this.labelCommFolder.Name = "labelCommFolder";
            this.PreferencePanelsHelp.SetPDFBookmark(this.labelCommFolder, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this.labelCommFolder, resources.GetString("labelCommFolder.ToolTip"));
            // 
            // textBoxCommFolder
            // 
            resources.ApplyResources(this.textBoxCommFolder, "textBoxCommFolder");
            this.textBoxCommFolder.Name = "textBoxCommFolder";
            this.PreferencePanelsHelp.SetPDFBookmark(this.textBoxCommFolder, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this.textBoxCommFolder, resources.GetString("textBoxCommFolder.ToolTip"));
            this.textBoxCommFolder.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            // 
            // buttonBrowseCommFolder
            // 
            resources.ApplyResources(this.buttonBrowseCommFolder, "buttonBrowseCommFolder");
            this.buttonBrowseCommFolder.Name = "buttonBrowseCommFolder";
            this.PreferencePanelsHelp.SetPDFBookmark(this.buttonBrowseCommFolder, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this.buttonBrowseCommFolder, resources.GetString("buttonBrowseCommFolder.ToolTip"));
            this.buttonBrowseCommFolder.UseVisualStyleBackColor = true;
            this.buttonBrowseCommFolder.Click += new System.EventHandler(this.ButtonBrowseCommFolder_Click);
            // 
            // buttonSmileLibraryFolder
            // 
            resources.ApplyResources(this.buttonSmileLibraryFolder, "buttonSmileLibraryFolder");
            this.buttonSmileLibraryFolder.Name = "buttonSmileLibraryFolder";
            this.PreferencePanelsHelp.SetPDFBookmark(this.buttonSmileLibraryFolder, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this.buttonSmileLibraryFolder, resources.GetString("buttonSmileLibraryFolder.ToolTip"));
            this.buttonSmileLibraryFolder.UseVisualStyleBackColor = true;
            this.buttonSmileLibraryFolder.Click += new System.EventHandler(this.ButtonSmileLibraryFolder_Click);
            // 
            // textBoxSmileLibraryFolder
            // 
            resources.ApplyResources(this.textBoxSmileLibraryFolder, "textBoxSmileLibraryFolder");
            this.textBoxSmileLibraryFolder.Name = "textBoxSmileLibraryFolder";
            this.PreferencePanelsHelp.SetPDFBookmark(this.textBoxSmileLibraryFolder, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this.textBoxSmileLibraryFolder, resources.GetString("textBoxSmileLibraryFolder.ToolTip"));
            this.textBoxSmileLibraryFolder.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            // 
            // labelSmileLibraryFolder
            // 
            resources.ApplyResources(this.labelSmileLibraryFolder, "labelSmileLibraryFolder");
            this.labelSmileLibraryFolder.Name = "labelSmileLibraryFolder";
            this.PreferencePanelsHelp.SetPDFBookmark(this.labelSmileLibraryFolder, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this.labelSmileLibraryFolder, resources.GetString("labelSmileLibraryFolder.ToolTip"));
            // 
            // labelPatientID
            // 
            resources.ApplyResources(this.labelPatientID, "labelPatientID");
            this.labelPatientID.Name = "labelPatientID";
            this.PreferencePanelsHelp.SetPDFBookmark(this.labelPatientID, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this.labelPatientID, resources.GetString("labelPatientID.ToolTip"));
            // 
            // radioButtonManual
            // 
            resources.ApplyResources(this.radioButtonManual, "radioButtonManual");
            this.radioButtonManual.Name = "radioButtonManual";
            this.PreferencePanelsHelp.SetPDFBookmark(this.radioButtonManual, "PatientAdministrationPanel");
            this.radioButtonManual.TabStop = true;
            this.toolTip.SetToolTip(this.radioButtonManual, resources.GetString("radioButtonManual.ToolTip"));
            this.radioButtonManual.UseVisualStyleBackColor = true;
            this.radioButtonManual.CheckedChanged += new System.EventHandler(this.RadioButtonManual_CheckedChanged);
            // 
            // groupBoxAutomatic
            // 
            resources.ApplyResources(this.groupBoxAutomatic, "groupBoxAutomatic");
            this.groupBoxAutomatic.Controls.Add(this.radioButtonManual);
            this.groupBoxAutomatic.Controls.Add(this.radioButtonAutomatic);
            this.groupBoxAutomatic.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBoxAutomatic.Name = "groupBoxAutomatic";
            this.PreferencePanelsHelp.SetPDFBookmark(this.groupBoxAutomatic, "PatientAdministrationPanel");
            this.groupBoxAutomatic.TabStop = false;
            this.toolTip.SetToolTip(this.groupBoxAutomatic, resources.GetString("groupBoxAutomatic.ToolTip"));
            // 
            // radioButtonAutomatic
            // 
            resources.ApplyResources(this.radioButtonAutomatic, "radioButtonAutomatic");
            this.radioButtonAutomatic.Name = "radioButtonAutomatic";
            this.PreferencePanelsHelp.SetPDFBookmark(this.radioButtonAutomatic, "PatientAdministrationPanel");
            this.radioButtonAutomatic.TabStop = true;
            this.toolTip.SetToolTip(this.radioButtonAutomatic, resources.GetString("radioButtonAutomatic.ToolTip"));
            this.radioButtonAutomatic.UseVisualStyleBackColor = true;
            this.radioButtonAutomatic.CheckedChanged += new System.EventHandler(this.RadioButtonAutomatic_CheckedChanged);
            // 
            // buttonSignature
            // 
            resources.ApplyResources(this.buttonSignature, "buttonSignature");
            this.buttonSignature.Name = "buttonSignature";
            this.PreferencePanelsHelp.SetPDFBookmark(this.buttonSignature, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this.buttonSignature, resources.GetString("buttonSignature.ToolTip"));
            this.buttonSignature.UseVisualStyleBackColor = true;
            this.buttonSignature.Click += new System.EventHandler(this.ProtectedButtonClick);
            // 
            // buttonProvider
            // 
            resources.ApplyResources(this.buttonProvider, "buttonProvider");
            this.buttonProvider.Name = "buttonProvider";
            this.PreferencePanelsHelp.SetPDFBookmark(this.buttonProvider, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this.buttonProvider, resources.GetString("buttonProvider.ToolTip"));
            this.buttonProvider.UseVisualStyleBackColor = true;
            this.buttonProvider.Click += new System.EventHandler(this.ProtectedButtonClick);
            // 
            // buttonLogo
            // 
            resources.ApplyResources(this.buttonLogo, "buttonLogo");
            this.buttonLogo.Name = "buttonLogo";
            this.PreferencePanelsHelp.SetPDFBookmark(this.buttonLogo, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this.buttonLogo, resources.GetString("buttonLogo.ToolTip"));
            this.buttonLogo.UseVisualStyleBackColor = true;
            this.buttonLogo.Click += new System.EventHandler(this.ProtectedButtonClick);
            // 
            // toolTip
            // 
            this.toolTip.IsBalloon = true;
            // 
            // _comboBoxInitialStartupView
            // 
            resources.ApplyResources(this._comboBoxInitialStartupView, "_comboBoxInitialStartupView");
            this._comboBoxInitialStartupView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBoxInitialStartupView.FormattingEnabled = true;
            this._comboBoxInitialStartupView.Items.AddRange(new object[] {
            resources.GetString("_comboBoxInitialStartupView.Items"),
            resources.GetString("_comboBoxInitialStartupView.Items1"),
            resources.GetString("_comboBoxInitialStartupView.Items2"),
            resources.GetString("_comboBoxInitialStartupView.Items3"),
            resources.GetString("_comboBoxInitialStartupView.Items4")});
            this._comboBoxInitialStartupView.Name = "_comboBoxInitialStartupView";
            this.PreferencePanelsHelp.SetPDFBookmark(this._comboBoxInitialStartupView, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this._comboBoxInitialStartupView, resources.GetString("_comboBoxInitialStartupView.ToolTip"));
            this._comboBoxInitialStartupView.SelectedIndexChanged += new System.EventHandler(this.ComboBoxInitialStartupView_SelectedIndexChanged);
            // 
            // _buttonAddressText
            // 
            resources.ApplyResources(this._buttonAddressText, "_buttonAddressText");
            this._buttonAddressText.Name = "_buttonAddressText";
            this.PreferencePanelsHelp.SetPDFBookmark(this._buttonAddressText, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this._buttonAddressText, resources.GetString("_buttonAddressText.ToolTip"));
            this._buttonAddressText.UseVisualStyleBackColor = true;
            this._buttonAddressText.Click += new System.EventHandler(this.ProtectedButtonClick);
            // 
            // _buttonReportText
            // 
            resources.ApplyResources(this._buttonReportText, "_buttonReportText");
            this._buttonReportText.Name = "_buttonReportText";
            this.PreferencePanelsHelp.SetPDFBookmark(this._buttonReportText, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this._buttonReportText, resources.GetString("_buttonReportText.ToolTip"));
            this._buttonReportText.UseVisualStyleBackColor = true;
            this._buttonReportText.Click += new System.EventHandler(this.ProtectedButtonClick);
            // 
            // buttonEmptyRecycleBin
            // 
            resources.ApplyResources(this.buttonEmptyRecycleBin, "buttonEmptyRecycleBin");
            this.buttonEmptyRecycleBin.Name = "buttonEmptyRecycleBin";
            this.PreferencePanelsHelp.SetPDFBookmark(this.buttonEmptyRecycleBin, "DigitalCameraAcquisitionPanel");
            this.toolTip.SetToolTip(this.buttonEmptyRecycleBin, resources.GetString("buttonEmptyRecycleBin.ToolTip"));
            this.buttonEmptyRecycleBin.UseVisualStyleBackColor = true;
            this.buttonEmptyRecycleBin.Click += new System.EventHandler(this.ProtectedButtonClick);
            // 
            // _groupBoxNewPatientPreferences
            // 
            resources.ApplyResources(this._groupBoxNewPatientPreferences, "_groupBoxNewPatientPreferences");
            this._groupBoxNewPatientPreferences.Controls.Add(this._labelInitialStartupView);
            this._groupBoxNewPatientPreferences.Controls.Add(this._comboBoxInitialStartupView);
            this._groupBoxNewPatientPreferences.Controls.Add(this._labelIntraoralColorView);
            this._groupBoxNewPatientPreferences.Controls.Add(this._labelIntraoralXrayView);
            this._groupBoxNewPatientPreferences.Controls.Add(this._checkBoxColorHistory);
            this._groupBoxNewPatientPreferences.Controls.Add(this._checkBoxColorMouth);
            this._groupBoxNewPatientPreferences.Controls.Add(this._checkBoxXrayHistory);
            this._groupBoxNewPatientPreferences.Controls.Add(this._checkBoxXrayMouth);
            this._groupBoxNewPatientPreferences.Name = "_groupBoxNewPatientPreferences";
            this.PreferencePanelsHelp.SetPDFBookmark(this._groupBoxNewPatientPreferences, "PatientAdministrationPanel");
            this._groupBoxNewPatientPreferences.TabStop = false;
            this.toolTip.SetToolTip(this._groupBoxNewPatientPreferences, resources.GetString("_groupBoxNewPatientPreferences.ToolTip"));
            // 
            // _labelInitialStartupView
            // 
            resources.ApplyResources(this._labelInitialStartupView, "_labelInitialStartupView");
            this._labelInitialStartupView.Name = "_labelInitialStartupView";
            this.PreferencePanelsHelp.SetPDFBookmark(this._labelInitialStartupView, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this._labelInitialStartupView, resources.GetString("_labelInitialStartupView.ToolTip"));
            // 
            // _labelIntraoralColorView
            // 
            resources.ApplyResources(this._labelIntraoralColorView, "_labelIntraoralColorView");
            this._labelIntraoralColorView.Name = "_labelIntraoralColorView";
            this.PreferencePanelsHelp.SetPDFBookmark(this._labelIntraoralColorView, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this._labelIntraoralColorView, resources.GetString("_labelIntraoralColorView.ToolTip"));
            // 
            // _labelIntraoralXrayView
            // 
            resources.ApplyResources(this._labelIntraoralXrayView, "_labelIntraoralXrayView");
            this._labelIntraoralXrayView.Name = "_labelIntraoralXrayView";
            this.PreferencePanelsHelp.SetPDFBookmark(this._labelIntraoralXrayView, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this._labelIntraoralXrayView, resources.GetString("_labelIntraoralXrayView.ToolTip"));
            // 
            // _checkBoxColorHistory
            // 
            resources.ApplyResources(this._checkBoxColorHistory, "_checkBoxColorHistory");
            this._checkBoxColorHistory.Name = "_checkBoxColorHistory";
            this.PreferencePanelsHelp.SetPDFBookmark(this._checkBoxColorHistory, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this._checkBoxColorHistory, resources.GetString("_checkBoxColorHistory.ToolTip"));
            this._checkBoxColorHistory.UseVisualStyleBackColor = true;
            this._checkBoxColorHistory.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // _checkBoxColorMouth
            // 
            resources.ApplyResources(this._checkBoxColorMouth, "_checkBoxColorMouth");
            this._checkBoxColorMouth.Name = "_checkBoxColorMouth";
            this.PreferencePanelsHelp.SetPDFBookmark(this._checkBoxColorMouth, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this._checkBoxColorMouth, resources.GetString("_checkBoxColorMouth.ToolTip"));
            this._checkBoxColorMouth.UseVisualStyleBackColor = true;
            this._checkBoxColorMouth.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // _checkBoxXrayHistory
            // 
            resources.ApplyResources(this._checkBoxXrayHistory, "_checkBoxXrayHistory");
            this._checkBoxXrayHistory.Name = "_checkBoxXrayHistory";
            this.PreferencePanelsHelp.SetPDFBookmark(this._checkBoxXrayHistory, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this._checkBoxXrayHistory, resources.GetString("_checkBoxXrayHistory.ToolTip"));
            this._checkBoxXrayHistory.UseVisualStyleBackColor = true;
            this._checkBoxXrayHistory.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // _checkBoxXrayMouth
            // 
            resources.ApplyResources(this._checkBoxXrayMouth, "_checkBoxXrayMouth");
            this._checkBoxXrayMouth.Name = "_checkBoxXrayMouth";
            this.PreferencePanelsHelp.SetPDFBookmark(this._checkBoxXrayMouth, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this._checkBoxXrayMouth, resources.GetString("_checkBoxXrayMouth.ToolTip"));
            this._checkBoxXrayMouth.UseVisualStyleBackColor = true;
            this._checkBoxXrayMouth.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.PreferencePanelsHelp.SetPDFBookmark(this.label1, "DigitalCameraAcquisitionPanel");
            this.toolTip.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
            // 
            // recycleLifetime
            // 
            resources.ApplyResources(this.recycleLifetime, "recycleLifetime");
            this.recycleLifetime.Name = "recycleLifetime";
            this.PreferencePanelsHelp.SetPDFBookmark(this.recycleLifetime, "DigitalCameraAcquisitionPanel");
            this.toolTip.SetToolTip(this.recycleLifetime, resources.GetString("recycleLifetime.ToolTip"));
            this.recycleLifetime.TextChanged += new System.EventHandler(this.RecycleBinLifetime_Changed);
            // 
            // DeleteAutomatically
            // 
            resources.ApplyResources(this.DeleteAutomatically, "DeleteAutomatically");
            this.DeleteAutomatically.Name = "DeleteAutomatically";
            this.PreferencePanelsHelp.SetPDFBookmark(this.DeleteAutomatically, "DigitalCameraAcquisitionPanel");
            this.toolTip.SetToolTip(this.DeleteAutomatically, resources.GetString("DeleteAutomatically.ToolTip"));
            this.DeleteAutomatically.UseVisualStyleBackColor = true;
            this.DeleteAutomatically.CheckedChanged += new System.EventHandler(this.AutoDelete_Changed);
            // 
            // PatientAdministrationPanel
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "PatientAdministrationPanel";
            this.PreferencePanelsHelp.SetPDFBookmark(this, "PatientAdministrationPanel");
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.panelContainer.ResumeLayout(false);
            this.panelContainer.PerformLayout();
            this.groupBoxAutomatic.ResumeLayout(false);
            this.groupBoxAutomatic.PerformLayout();
            this._groupBoxNewPatientPreferences.ResumeLayout(false);
            this._groupBoxNewPatientPreferences.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxHidePatientList;
        private System.Windows.Forms.Button buttonBrowseCommFolder;
        private System.Windows.Forms.TextBox textBoxCommFolder;
        private System.Windows.Forms.Label labelCommFolder;
        private System.Windows.Forms.Button buttonSmileLibraryFolder;
        private System.Windows.Forms.TextBox textBoxSmileLibraryFolder;
        private System.Windows.Forms.Label labelSmileLibraryFolder;
        private System.Windows.Forms.Label labelPatientID;
        private System.Windows.Forms.RadioButton radioButtonManual;
        private System.Windows.Forms.GroupBox groupBoxAutomatic;
        private System.Windows.Forms.RadioButton radioButtonAutomatic;
        private System.Windows.Forms.Button buttonSignature;
        private System.Windows.Forms.Button buttonProvider;
        private System.Windows.Forms.Button buttonLogo;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.GroupBox _groupBoxNewPatientPreferences;
        private System.Windows.Forms.CheckBox _checkBoxColorHistory;
        private System.Windows.Forms.CheckBox _checkBoxColorMouth;
        private System.Windows.Forms.CheckBox _checkBoxXrayHistory;
        private System.Windows.Forms.CheckBox _checkBoxXrayMouth;
        private System.Windows.Forms.Label _labelInitialStartupView;
        private System.Windows.Forms.ComboBox _comboBoxInitialStartupView;
        private System.Windows.Forms.Label _labelIntraoralColorView;
        private System.Windows.Forms.Label _labelIntraoralXrayView;
        private System.Windows.Forms.Button _buttonAddressText;
        private System.Windows.Forms.Button _buttonReportText;
        private RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider PreferencePanelsHelp;
        private System.Windows.Forms.Button buttonEmptyRecycleBin;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox recycleLifetime;
        private System.Windows.Forms.CheckBox DeleteAutomatically;
    }
}
