namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels
{
  public partial class XrayAcquisitionPanel
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XrayAcquisitionPanel));
      this.labelIntraoralDevice = new System.Windows.Forms.Label();
      this.comboBoxIntraoralDevice = new System.Windows.Forms.ComboBox();
      this.buttonXraySeries = new System.Windows.Forms.Button();
      this.buttonIntraoralDeviceSettings = new System.Windows.Forms.Button();
      this.buttonExtraoralDeviceSettings = new System.Windows.Forms.Button();
      this.comboBoxExtraoralDevice = new System.Windows.Forms.ComboBox();
      this.labelExtraoralDevice = new System.Windows.Forms.Label();
      this.buttonIntraoralFilters = new System.Windows.Forms.Button();
      this.buttonExtraoralFilters = new System.Windows.Forms.Button();
      this.buttonIntraoralDeviceColors = new System.Windows.Forms.Button();
      this.labelScanner = new System.Windows.Forms.Label();
      this.comboBoxScanner = new System.Windows.Forms.ComboBox();
      this.checkBoxCutXrays = new System.Windows.Forms.CheckBox();
      this.labelFrameRemoval = new System.Windows.Forms.Label();
      this.comboBoxFrameRemoval = new System.Windows.Forms.ComboBox();
      this.checkBoxFlipXrays = new System.Windows.Forms.CheckBox();
      this._checkBoxAutoContrast = new System.Windows.Forms.CheckBox();
      this._checkBoxClassicClearVu = new System.Windows.Forms.CheckBox();
      this.PreferencePanelsHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
      this.checkBoxExtraoralFrameRemoval = new System.Windows.Forms.CheckBox();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.panelContainer.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelContainer
      // 
      this.panelContainer.AccessibleDescription = null;
      this.panelContainer.AccessibleName = null;
      resources.ApplyResources(this.panelContainer, "panelContainer");
      this.panelContainer.BackgroundImage = null;
      this.panelContainer.Controls.Add(this.checkBoxExtraoralFrameRemoval);
      this.panelContainer.Controls.Add(this._checkBoxClassicClearVu);
      this.panelContainer.Controls.Add(this._checkBoxAutoContrast);
      this.panelContainer.Controls.Add(this.checkBoxFlipXrays);
      this.panelContainer.Controls.Add(this.comboBoxFrameRemoval);
      this.panelContainer.Controls.Add(this.checkBoxCutXrays);
      this.panelContainer.Controls.Add(this.comboBoxScanner);
      this.panelContainer.Controls.Add(this.labelScanner);
      this.panelContainer.Controls.Add(this.buttonIntraoralDeviceColors);
      this.panelContainer.Controls.Add(this.buttonExtraoralFilters);
      this.panelContainer.Controls.Add(this.buttonIntraoralFilters);
      this.panelContainer.Controls.Add(this.buttonExtraoralDeviceSettings);
      this.panelContainer.Controls.Add(this.comboBoxExtraoralDevice);
      this.panelContainer.Controls.Add(this.labelExtraoralDevice);
      this.panelContainer.Controls.Add(this.buttonIntraoralDeviceSettings);
      this.panelContainer.Controls.Add(this.buttonXraySeries);
      this.panelContainer.Controls.Add(this.comboBoxIntraoralDevice);
      this.panelContainer.Controls.Add(this.labelIntraoralDevice);
      this.panelContainer.Controls.Add(this.labelFrameRemoval);
      this.panelContainer.Font = null;
      this.PreferencePanelsHelp.SetPDFBookmark(this.panelContainer, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.panelContainer, resources.GetString("panelContainer.ToolTip"));
      // 
      // labelName
      // 
      this.labelName.AccessibleDescription = null;
      this.labelName.AccessibleName = null;
      resources.ApplyResources(this.labelName, "labelName");
      this.PreferencePanelsHelp.SetPDFBookmark(this.labelName, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.labelName, resources.GetString("labelName.ToolTip"));
      // 
      // labelIntraoralDevice
      // 
      this.labelIntraoralDevice.AccessibleDescription = null;
      this.labelIntraoralDevice.AccessibleName = null;
      resources.ApplyResources(this.labelIntraoralDevice, "labelIntraoralDevice");
      this.labelIntraoralDevice.Font = null;
      this.labelIntraoralDevice.Name = "labelIntraoralDevice";
      this.PreferencePanelsHelp.SetPDFBookmark(this.labelIntraoralDevice, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.labelIntraoralDevice, resources.GetString("labelIntraoralDevice.ToolTip"));
      // 
      // comboBoxIntraoralDevice
      // 
      this.comboBoxIntraoralDevice.AccessibleDescription = null;
      this.comboBoxIntraoralDevice.AccessibleName = null;
      resources.ApplyResources(this.comboBoxIntraoralDevice, "comboBoxIntraoralDevice");
      this.comboBoxIntraoralDevice.BackgroundImage = null;
      this.comboBoxIntraoralDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxIntraoralDevice.Font = null;
      this.comboBoxIntraoralDevice.FormattingEnabled = true;
      this.comboBoxIntraoralDevice.Name = "comboBoxIntraoralDevice";
      this.PreferencePanelsHelp.SetPDFBookmark(this.comboBoxIntraoralDevice, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.comboBoxIntraoralDevice, resources.GetString("comboBoxIntraoralDevice.ToolTip"));
      this.comboBoxIntraoralDevice.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
      // 
      // buttonXraySeries
      // 
      this.buttonXraySeries.AccessibleDescription = null;
      this.buttonXraySeries.AccessibleName = null;
      resources.ApplyResources(this.buttonXraySeries, "buttonXraySeries");
      this.buttonXraySeries.BackgroundImage = null;
      this.buttonXraySeries.Font = null;
      this.buttonXraySeries.Name = "buttonXraySeries";
      this.PreferencePanelsHelp.SetPDFBookmark(this.buttonXraySeries, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.buttonXraySeries, resources.GetString("buttonXraySeries.ToolTip"));
      this.buttonXraySeries.UseVisualStyleBackColor = true;
      this.buttonXraySeries.Click += new System.EventHandler(this.ProtectedButtonClick);
      // 
      // buttonIntraoralDeviceSettings
      // 
      this.buttonIntraoralDeviceSettings.AccessibleDescription = null;
      this.buttonIntraoralDeviceSettings.AccessibleName = null;
      resources.ApplyResources(this.buttonIntraoralDeviceSettings, "buttonIntraoralDeviceSettings");
      this.buttonIntraoralDeviceSettings.BackgroundImage = null;
      this.buttonIntraoralDeviceSettings.Font = null;
      this.buttonIntraoralDeviceSettings.Name = "buttonIntraoralDeviceSettings";
      this.PreferencePanelsHelp.SetPDFBookmark(this.buttonIntraoralDeviceSettings, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.buttonIntraoralDeviceSettings, resources.GetString("buttonIntraoralDeviceSettings.ToolTip"));
      this.buttonIntraoralDeviceSettings.UseVisualStyleBackColor = true;
      this.buttonIntraoralDeviceSettings.Click += new System.EventHandler(this.ProtectedButtonClick);
      // 
      // buttonExtraoralDeviceSettings
      // 
      this.buttonExtraoralDeviceSettings.AccessibleDescription = null;
      this.buttonExtraoralDeviceSettings.AccessibleName = null;
      resources.ApplyResources(this.buttonExtraoralDeviceSettings, "buttonExtraoralDeviceSettings");
      this.buttonExtraoralDeviceSettings.BackgroundImage = null;
      this.buttonExtraoralDeviceSettings.Font = null;
      this.buttonExtraoralDeviceSettings.Name = "buttonExtraoralDeviceSettings";
      this.PreferencePanelsHelp.SetPDFBookmark(this.buttonExtraoralDeviceSettings, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.buttonExtraoralDeviceSettings, resources.GetString("buttonExtraoralDeviceSettings.ToolTip"));
      this.buttonExtraoralDeviceSettings.UseVisualStyleBackColor = true;
      this.buttonExtraoralDeviceSettings.Click += new System.EventHandler(this.ProtectedButtonClick);
      // 
      // comboBoxExtraoralDevice
      // 
      this.comboBoxExtraoralDevice.AccessibleDescription = null;
      this.comboBoxExtraoralDevice.AccessibleName = null;
      resources.ApplyResources(this.comboBoxExtraoralDevice, "comboBoxExtraoralDevice");
      this.comboBoxExtraoralDevice.BackgroundImage = null;
      this.comboBoxExtraoralDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxExtraoralDevice.Font = null;
      this.comboBoxExtraoralDevice.FormattingEnabled = true;
      this.comboBoxExtraoralDevice.Name = "comboBoxExtraoralDevice";
      this.PreferencePanelsHelp.SetPDFBookmark(this.comboBoxExtraoralDevice, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.comboBoxExtraoralDevice, resources.GetString("comboBoxExtraoralDevice.ToolTip"));
      this.comboBoxExtraoralDevice.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
      // 
      // labelExtraoralDevice
      // 
      this.labelExtraoralDevice.AccessibleDescription = null;
      this.labelExtraoralDevice.AccessibleName = null;
      resources.ApplyResources(this.labelExtraoralDevice, "labelExtraoralDevice");
      this.labelExtraoralDevice.Font = null;
      this.labelExtraoralDevice.Name = "labelExtraoralDevice";
      this.PreferencePanelsHelp.SetPDFBookmark(this.labelExtraoralDevice, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.labelExtraoralDevice, resources.GetString("labelExtraoralDevice.ToolTip"));
      // 
      // buttonIntraoralFilters
      // 
      this.buttonIntraoralFilters.AccessibleDescription = null;
      this.buttonIntraoralFilters.AccessibleName = null;
      resources.ApplyResources(this.buttonIntraoralFilters, "buttonIntraoralFilters");
      this.buttonIntraoralFilters.BackgroundImage = null;
      this.buttonIntraoralFilters.Font = null;
      this.buttonIntraoralFilters.Name = "buttonIntraoralFilters";
      this.PreferencePanelsHelp.SetPDFBookmark(this.buttonIntraoralFilters, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.buttonIntraoralFilters, resources.GetString("buttonIntraoralFilters.ToolTip"));
      this.buttonIntraoralFilters.UseVisualStyleBackColor = true;
      this.buttonIntraoralFilters.Click += new System.EventHandler(this.ProtectedButtonClick);
      // 
      // buttonExtraoralFilters
      // 
      this.buttonExtraoralFilters.AccessibleDescription = null;
      this.buttonExtraoralFilters.AccessibleName = null;
      resources.ApplyResources(this.buttonExtraoralFilters, "buttonExtraoralFilters");
      this.buttonExtraoralFilters.BackgroundImage = null;
      this.buttonExtraoralFilters.Font = null;
      this.buttonExtraoralFilters.Name = "buttonExtraoralFilters";
      this.PreferencePanelsHelp.SetPDFBookmark(this.buttonExtraoralFilters, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.buttonExtraoralFilters, resources.GetString("buttonExtraoralFilters.ToolTip"));
      this.buttonExtraoralFilters.UseVisualStyleBackColor = true;
      this.buttonExtraoralFilters.Click += new System.EventHandler(this.ProtectedButtonClick);
      // 
      // buttonIntraoralDeviceColors
      // 
      this.buttonIntraoralDeviceColors.AccessibleDescription = null;
      this.buttonIntraoralDeviceColors.AccessibleName = null;
      resources.ApplyResources(this.buttonIntraoralDeviceColors, "buttonIntraoralDeviceColors");
      this.buttonIntraoralDeviceColors.BackgroundImage = null;
      this.buttonIntraoralDeviceColors.Font = null;
      this.buttonIntraoralDeviceColors.Name = "buttonIntraoralDeviceColors";
      this.PreferencePanelsHelp.SetPDFBookmark(this.buttonIntraoralDeviceColors, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.buttonIntraoralDeviceColors, resources.GetString("buttonIntraoralDeviceColors.ToolTip"));
      this.buttonIntraoralDeviceColors.UseVisualStyleBackColor = true;
      this.buttonIntraoralDeviceColors.Click += new System.EventHandler(this.ProtectedButtonClick);
      // 
      // labelScanner
      // 
      this.labelScanner.AccessibleDescription = null;
      this.labelScanner.AccessibleName = null;
      resources.ApplyResources(this.labelScanner, "labelScanner");
      this.labelScanner.Font = null;
      this.labelScanner.Name = "labelScanner";
      this.PreferencePanelsHelp.SetPDFBookmark(this.labelScanner, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.labelScanner, resources.GetString("labelScanner.ToolTip"));
      // 
      // comboBoxScanner
      // 
      this.comboBoxScanner.AccessibleDescription = null;
      this.comboBoxScanner.AccessibleName = null;
      resources.ApplyResources(this.comboBoxScanner, "comboBoxScanner");
      this.comboBoxScanner.BackgroundImage = null;
      this.comboBoxScanner.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxScanner.Font = null;
      this.comboBoxScanner.FormattingEnabled = true;
      this.comboBoxScanner.Name = "comboBoxScanner";
      this.PreferencePanelsHelp.SetPDFBookmark(this.comboBoxScanner, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.comboBoxScanner, resources.GetString("comboBoxScanner.ToolTip"));
      this.comboBoxScanner.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
      // 
      // checkBoxCutXrays
      // 
      this.checkBoxCutXrays.AccessibleDescription = null;
      this.checkBoxCutXrays.AccessibleName = null;
      resources.ApplyResources(this.checkBoxCutXrays, "checkBoxCutXrays");
      this.checkBoxCutXrays.BackgroundImage = null;
      this.checkBoxCutXrays.Font = null;
      this.checkBoxCutXrays.Name = "checkBoxCutXrays";
      this.PreferencePanelsHelp.SetPDFBookmark(this.checkBoxCutXrays, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.checkBoxCutXrays, resources.GetString("checkBoxCutXrays.ToolTip"));
      this.checkBoxCutXrays.UseVisualStyleBackColor = true;
      this.checkBoxCutXrays.CheckedChanged += new System.EventHandler(this.CheckBoxCutXrays_CheckedChanged);
      // 
      // labelFrameRemoval
      // 
      this.labelFrameRemoval.AccessibleDescription = null;
      this.labelFrameRemoval.AccessibleName = null;
      resources.ApplyResources(this.labelFrameRemoval, "labelFrameRemoval");
      this.labelFrameRemoval.Font = null;
      this.labelFrameRemoval.Name = "labelFrameRemoval";
      this.PreferencePanelsHelp.SetPDFBookmark(this.labelFrameRemoval, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.labelFrameRemoval, resources.GetString("labelFrameRemoval.ToolTip"));
      // 
      // comboBoxFrameRemoval
      // 
      this.comboBoxFrameRemoval.AccessibleDescription = null;
      this.comboBoxFrameRemoval.AccessibleName = null;
      resources.ApplyResources(this.comboBoxFrameRemoval, "comboBoxFrameRemoval");
      this.comboBoxFrameRemoval.BackgroundImage = null;
      this.comboBoxFrameRemoval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxFrameRemoval.Font = null;
      this.comboBoxFrameRemoval.FormattingEnabled = true;
      this.comboBoxFrameRemoval.Items.AddRange(new object[] {
            resources.GetString("comboBoxFrameRemoval.Items"),
            resources.GetString("comboBoxFrameRemoval.Items1"),
            resources.GetString("comboBoxFrameRemoval.Items2"),
            resources.GetString("comboBoxFrameRemoval.Items3"),
            resources.GetString("comboBoxFrameRemoval.Items4"),
            resources.GetString("comboBoxFrameRemoval.Items5"),
            resources.GetString("comboBoxFrameRemoval.Items6")});
      this.comboBoxFrameRemoval.Name = "comboBoxFrameRemoval";
      this.PreferencePanelsHelp.SetPDFBookmark(this.comboBoxFrameRemoval, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.comboBoxFrameRemoval, resources.GetString("comboBoxFrameRemoval.ToolTip"));
      this.comboBoxFrameRemoval.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
      // 
      // checkBoxFlipXrays
      // 
      this.checkBoxFlipXrays.AccessibleDescription = null;
      this.checkBoxFlipXrays.AccessibleName = null;
      resources.ApplyResources(this.checkBoxFlipXrays, "checkBoxFlipXrays");
      this.checkBoxFlipXrays.BackgroundImage = null;
      this.checkBoxFlipXrays.Font = null;
      this.checkBoxFlipXrays.Name = "checkBoxFlipXrays";
      this.PreferencePanelsHelp.SetPDFBookmark(this.checkBoxFlipXrays, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.checkBoxFlipXrays, resources.GetString("checkBoxFlipXrays.ToolTip"));
      this.checkBoxFlipXrays.UseVisualStyleBackColor = true;
      this.checkBoxFlipXrays.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
      // 
      // _checkBoxAutoContrast
      // 
      this._checkBoxAutoContrast.AccessibleDescription = null;
      this._checkBoxAutoContrast.AccessibleName = null;
      resources.ApplyResources(this._checkBoxAutoContrast, "_checkBoxAutoContrast");
      this._checkBoxAutoContrast.BackgroundImage = null;
      this._checkBoxAutoContrast.Font = null;
      this._checkBoxAutoContrast.Name = "_checkBoxAutoContrast";
      this.PreferencePanelsHelp.SetPDFBookmark(this._checkBoxAutoContrast, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this._checkBoxAutoContrast, resources.GetString("_checkBoxAutoContrast.ToolTip"));
      this._checkBoxAutoContrast.UseVisualStyleBackColor = true;
      this._checkBoxAutoContrast.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
      // 
      // _checkBoxClassicClearVu
      // 
      this._checkBoxClassicClearVu.AccessibleDescription = null;
      this._checkBoxClassicClearVu.AccessibleName = null;
      resources.ApplyResources(this._checkBoxClassicClearVu, "_checkBoxClassicClearVu");
      this._checkBoxClassicClearVu.BackgroundImage = null;
      this._checkBoxClassicClearVu.Font = null;
      this._checkBoxClassicClearVu.Name = "_checkBoxClassicClearVu";
      this.PreferencePanelsHelp.SetPDFBookmark(this._checkBoxClassicClearVu, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this._checkBoxClassicClearVu, resources.GetString("_checkBoxClassicClearVu.ToolTip"));
      this._checkBoxClassicClearVu.UseVisualStyleBackColor = true;
      this._checkBoxClassicClearVu.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
      // 
      // checkBoxExtraoralFrameRemoval
      // 
      this.checkBoxExtraoralFrameRemoval.AccessibleDescription = null;
      this.checkBoxExtraoralFrameRemoval.AccessibleName = null;
      resources.ApplyResources(this.checkBoxExtraoralFrameRemoval, "checkBoxExtraoralFrameRemoval");
      this.checkBoxExtraoralFrameRemoval.BackgroundImage = null;
      this.checkBoxExtraoralFrameRemoval.Font = null;
      this.checkBoxExtraoralFrameRemoval.Name = "checkBoxExtraoralFrameRemoval";
      this.PreferencePanelsHelp.SetPDFBookmark(this.checkBoxExtraoralFrameRemoval, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this.checkBoxExtraoralFrameRemoval, resources.GetString("checkBoxExtraoralFrameRemoval.ToolTip"));
      this.checkBoxExtraoralFrameRemoval.UseVisualStyleBackColor = true;
      this.checkBoxExtraoralFrameRemoval.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
      // 
      // toolTip
      // 
      this.toolTip.IsBalloon = true;
      // 
      // XrayAcquisitionPanel
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = null;
      this.Font = null;
      this.Name = "XrayAcquisitionPanel";
      this.PreferencePanelsHelp.SetPDFBookmark(this, "XrayAcquisitionPanel");
      this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
      this.panelContainer.ResumeLayout(false);
      this.panelContainer.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.ComboBox comboBoxIntraoralDevice;
    private System.Windows.Forms.Label labelIntraoralDevice;
    private System.Windows.Forms.Button buttonIntraoralDeviceSettings;
    private System.Windows.Forms.Button buttonXraySeries;
    private System.Windows.Forms.Button buttonExtraoralDeviceSettings;
    private System.Windows.Forms.ComboBox comboBoxExtraoralDevice;
    private System.Windows.Forms.Label labelExtraoralDevice;
    private System.Windows.Forms.Button buttonIntraoralFilters;
    private System.Windows.Forms.Button buttonExtraoralFilters;
    private System.Windows.Forms.Button buttonIntraoralDeviceColors;
    private System.Windows.Forms.ComboBox comboBoxScanner;
    private System.Windows.Forms.Label labelScanner;
    private System.Windows.Forms.CheckBox checkBoxCutXrays;
    private System.Windows.Forms.Label labelFrameRemoval;
    private System.Windows.Forms.ComboBox comboBoxFrameRemoval;
    private System.Windows.Forms.CheckBox checkBoxFlipXrays;
    private System.Windows.Forms.CheckBox _checkBoxAutoContrast;
    private System.Windows.Forms.CheckBox _checkBoxClassicClearVu;
    private RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider PreferencePanelsHelp;
    private System.Windows.Forms.ToolTip toolTip;
    private System.Windows.Forms.CheckBox checkBoxExtraoralFrameRemoval;
  }
}
