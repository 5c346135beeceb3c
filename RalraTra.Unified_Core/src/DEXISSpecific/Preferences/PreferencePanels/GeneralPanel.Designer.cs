using System.ComponentModel;
using System.Windows.Forms;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels
{
    partial class GeneralPanel
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.Windows.Forms.GroupBox groupBoxSpecialty;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralPanel));
            this.SpecialtyEndo = new System.Windows.Forms.RadioButton();
            this.SpecialtyGeneral = new System.Windows.Forms.RadioButton();
            this.SpecialtyPerio = new System.Windows.Forms.RadioButton();
            this._buttonDEXscreen = new System.Windows.Forms.Button();
            this._buttonExportSysInfo = new System.Windows.Forms.Button();
            this._buttonPrintSysInfo = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.ModeButtonVaVista = new System.Windows.Forms.RadioButton();
            this.ModeButtonDicom = new System.Windows.Forms.RadioButton();
            this.ModeButtonStandard = new System.Windows.Forms.RadioButton();
            this.textBoxInstallPath = new System.Windows.Forms.TextBox();
            this.modeGroupBox = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxCulture = new System.Windows.Forms.ComboBox();
            groupBoxSpecialty = new System.Windows.Forms.GroupBox();
            this.panelContainer.SuspendLayout();
            groupBoxSpecialty.SuspendLayout();
            this.modeGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContainer
            // 
            this.panelContainer.Controls.Add(this.comboBoxCulture);
            this.panelContainer.Controls.Add(this.label1);
            this.panelContainer.Controls.Add(this.label4);
            this.panelContainer.Controls.Add(this.textBoxInstallPath);
            this.panelContainer.Controls.Add(this.modeGroupBox);
            this.panelContainer.Controls.Add(groupBoxSpecialty);
            this.panelContainer.Controls.Add(this._buttonDEXscreen);
            this.panelContainer.Controls.Add(this._buttonExportSysInfo);
            this.panelContainer.Controls.Add(this._buttonPrintSysInfo);
            resources.ApplyResources(this.panelContainer, "panelContainer");
            resources.ApplyResources(this.labelName, "labelName");
            // 
            // groupBoxSpecialty
            // 
            groupBoxSpecialty.Controls.Add(this.SpecialtyEndo);
            groupBoxSpecialty.Controls.Add(this.SpecialtyGeneral);
            groupBoxSpecialty.Controls.Add(this.SpecialtyPerio);
            resources.ApplyResources(groupBoxSpecialty, "groupBoxSpecialty");
            groupBoxSpecialty.Name = "groupBoxSpecialty";
            groupBoxSpecialty.TabStop = false;
            // 
            // SpecialtyEndo
            // 
            resources.ApplyResources(this.SpecialtyEndo, "SpecialtyEndo");
            this.SpecialtyEndo.Name = "SpecialtyEndo";
            this.toolTip.SetToolTip(this.SpecialtyEndo, resources.GetString("SpecialtyEndo.ToolTip"));
            this.SpecialtyEndo.UseVisualStyleBackColor = true;
            this.SpecialtyEndo.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
            // 
            // SpecialtyGeneral
            // 
            resources.ApplyResources(this.SpecialtyGeneral, "SpecialtyGeneral");
            this.SpecialtyGeneral.Name = "SpecialtyGeneral";
            this.toolTip.SetToolTip(this.SpecialtyGeneral, resources.GetString("SpecialtyGeneral.ToolTip"));
            this.SpecialtyGeneral.UseVisualStyleBackColor = true;
            this.SpecialtyGeneral.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
            // 
            // SpecialtyPerio
            // 
            resources.ApplyResources(this.SpecialtyPerio, "SpecialtyPerio");
            this.SpecialtyPerio.Name = "SpecialtyPerio";
            this.toolTip.SetToolTip(this.SpecialtyPerio, resources.GetString("SpecialtyPerio.ToolTip"));
            this.SpecialtyPerio.UseVisualStyleBackColor = true;
            this.SpecialtyPerio.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
            // 
            // _buttonDEXscreen
            // 
            resources.ApplyResources(this._buttonDEXscreen, "_buttonDEXscreen");
            this._buttonDEXscreen.Name = "_buttonDEXscreen";
            this.toolTip.SetToolTip(this._buttonDEXscreen, resources.GetString("_buttonDEXscreen.ToolTip"));
            this._buttonDEXscreen.UseVisualStyleBackColor = true;
            this._buttonDEXscreen.Click += new System.EventHandler(this.ButtonDEXscreenClick);
            // 
            // _buttonExportSysInfo
            // 
            resources.ApplyResources(this._buttonExportSysInfo, "_buttonExportSysInfo");
            this._buttonExportSysInfo.Name = "_buttonExportSysInfo";
            this.toolTip.SetToolTip(this._buttonExportSysInfo, resources.GetString("_buttonExportSysInfo.ToolTip"));
            this._buttonExportSysInfo.UseVisualStyleBackColor = true;
            this._buttonExportSysInfo.Click += new System.EventHandler(this.ButtonExportSysInfoClick);
            // 
            // _buttonPrintSysInfo
            // 
            resources.ApplyResources(this._buttonPrintSysInfo, "_buttonPrintSysInfo");
            this._buttonPrintSysInfo.Name = "_buttonPrintSysInfo";
            this.toolTip.SetToolTip(this._buttonPrintSysInfo, resources.GetString("_buttonPrintSysInfo.ToolTip"));
            this._buttonPrintSysInfo.UseVisualStyleBackColor = true;
            this._buttonPrintSysInfo.Click += new System.EventHandler(this.ButtonPrintSysInfoClick);
            // 
            // toolTip
            // 
            this.toolTip.IsBalloon = true;
            // 
            // ModeButtonVaVista
            // 
            resources.ApplyResources(this.ModeButtonVaVista, "ModeButtonVaVista");
            this.ModeButtonVaVista.Name = "ModeButtonVaVista";
            this.ModeButtonVaVista.TabStop = true;
            this.toolTip.SetToolTip(this.ModeButtonVaVista, resources.GetString("ModeButtonVaVista.ToolTip"));
            this.ModeButtonVaVista.UseVisualStyleBackColor = true;
            this.ModeButtonVaVista.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
            // 
            // ModeButtonDicom
            // 
            resources.ApplyResources(this.ModeButtonDicom, "ModeButtonDicom");
            this.ModeButtonDicom.Name = "ModeButtonDicom";
            this.ModeButtonDicom.TabStop = true;
            this.toolTip.SetToolTip(this.ModeButtonDicom, resources.GetString("ModeButtonDicom.ToolTip"));
            this.ModeButtonDicom.UseVisualStyleBackColor = true;
            this.ModeButtonDicom.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
            // 
            // ModeButtonStandard
            // 
            resources.ApplyResources(this.ModeButtonStandard, "ModeButtonStandard");
            this.ModeButtonStandard.Name = "ModeButtonStandard";
            this.ModeButtonStandard.TabStop = true;
            this.toolTip.SetToolTip(this.ModeButtonStandard, resources.GetString("ModeButtonStandard.ToolTip"));
            this.ModeButtonStandard.UseVisualStyleBackColor = true;
            this.ModeButtonStandard.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
            // 
            // textBoxInstallPath
            // 
            resources.ApplyResources(this.textBoxInstallPath, "textBoxInstallPath");
            this.textBoxInstallPath.Name = "textBoxInstallPath";
            this.textBoxInstallPath.ReadOnly = true;
            this.toolTip.SetToolTip(this.textBoxInstallPath, resources.GetString("textBoxInstallPath.ToolTip"));
            // 
            // modeGroupBox
            // 
            this.modeGroupBox.Controls.Add(this.ModeButtonVaVista);
            this.modeGroupBox.Controls.Add(this.ModeButtonDicom);
            this.modeGroupBox.Controls.Add(this.ModeButtonStandard);
            resources.ApplyResources(this.modeGroupBox, "modeGroupBox");
            this.modeGroupBox.Name = "modeGroupBox";
            this.modeGroupBox.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // comboBoxCulture
            // 
            this.comboBoxCulture.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCulture.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxCulture, "comboBoxCulture");
            this.comboBoxCulture.Name = "comboBoxCulture";
            this.comboBoxCulture.SelectedIndexChanged += new System.EventHandler(this.ComboBoxCultureSelectedIndexChanged);
            // 
            // GeneralPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "GeneralPanel";
            this.panelContainer.ResumeLayout(false);
            this.panelContainer.PerformLayout();
            groupBoxSpecialty.ResumeLayout(false);
            this.modeGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private IContainer components = null;
        private RadioButton SpecialtyGeneral;
        private RadioButton SpecialtyEndo;
        private RadioButton SpecialtyPerio;
        private Button _buttonDEXscreen;
        private Button _buttonExportSysInfo;
        private Button _buttonPrintSysInfo;
        private ToolTip toolTip;
        private GroupBox modeGroupBox;
        private RadioButton ModeButtonVaVista;
        private RadioButton ModeButtonDicom;
        private RadioButton ModeButtonStandard;
        private Label label4;
        private TextBox textBoxInstallPath;
        private Label label1;
        private ComboBox comboBoxCulture;
    }
}
