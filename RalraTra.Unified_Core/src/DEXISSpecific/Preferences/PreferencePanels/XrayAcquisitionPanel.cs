/*
 * Edits the X-ray acquisition preferences: device choices, scanner, frame removal and image
 * options. LoadSettingsInternal fills the three device lists and sets every control from
 * DEXISPreferences.XrayAcquisition, and SaveSettingsInternal writes them back, turning each device
 * combo index into a plugin through a dictionary built while the list was filled. Control changes
 * call OnIsDirty only while _loading is false. The settings, filters and colors buttons all run
 * through ProtectedButtonClick, which hands the clicked button to a CommandEnforcer; the enforcer
 * runs the matching Show method through its security command.
 */
namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using RalraTra.Unified_Core.Acquisition;
  using RalraTra.Unified_Core.DEXISSpecific.Help;
  using RalraTra.Unified_Core.DEXISSpecific.Preferences;
  using RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing;
  using RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections;
  using RalraTra.Unified_Core.DEXISSpecific.Preferences.Security;
  using RalraTra.Unified_Core.Properties;
  using RalraTra.Unified_Device_Interface;
  using DTI.ImageMan.Twain;

  public partial class XrayAcquisitionPanel : PreferencePanelBase
  {
    #region > Fields

    /// <summary>
    /// Maps each intraoral combo index to its plugin, filled in step with the combo items so the
    /// keys match positions: 0 is "no device" with PluginInformation.Empty, then virtual plugins,
    /// then scanned ones.
    /// </summary>
    private readonly Dictionary<int, PluginInformation> _intraoralDeviceDictionary = new Dictionary<int, PluginInformation>();
    /// <summary>
    /// Extraoral counterpart of the intraoral map: index 0 is Empty, then virtual plugins, then
    /// scanned plugins.
    /// </summary>
    private readonly Dictionary<int, PluginInformation> _extraoralDeviceDictionary = new Dictionary<int, PluginInformation>();
    /// <summary>
    /// Links each protected button to the security command that runs its dialog;
    /// ProtectedButtonClick looks up the clicked button here.
    /// </summary>
    private CommandEnforcer _enforcer;

    #endregion

    #region > Constructor

    /// <summary>
    /// Builds the panel's controls and registers the security commands for the protected buttons.
    /// </summary>
    public XrayAcquisitionPanel()
    {
      // Must run first, because ProtectFeatures passes the button fields to the enforcer and they
      // are null until this call creates them.
      this.InitializeComponent();
      this.ProtectFeatures();
    }

    #endregion

    #region > Methods

    /// <summary>
    /// Fills the lists and sets each control from the stored X-ray acquisition preferences.
    /// </summary>
    protected override void LoadSettingsInternal()
    {
      base.LoadSettingsInternal();
      // Both filter buttons follow one shared preference.
      this.buttonIntraoralFilters.Visible =  DEXISPreferences.XrayAcquisition.ShowAcquisitionFiltersButtons;
      this.buttonExtraoralFilters.Visible = DEXISPreferences.XrayAcquisition.ShowAcquisitionFiltersButtons;
      this.checkBoxExtraoralFrameRemoval.Checked = DEXISPreferences.XrayAcquisition.ExtraoralFrameRemoval;
      // Each populate call selects the entry matching the stored plugin, or index 0 if none
      // matches.
      this.PopulateIntraoralDeviceComboBox();
      this.PopulateExtraoralDeviceComboBox();
      this.PopulateScannerComboBox();
      // The stored FrameRemoval value is used directly as an index into the list of seven resource
      // strings.
      this.comboBoxFrameRemoval.SelectedIndex = DEXISPreferences.XrayAcquisition.FrameRemoval;
      // Setting this also runs CheckBoxCutXrays_CheckedChanged, which enables or disables the
      // frame removal controls to match.
      this.checkBoxCutXrays.Checked = DEXISPreferences.XrayAcquisition.CutXrays;
      this.checkBoxFlipXrays.Checked = DEXISPreferences.XrayAcquisition.FlipXrays;
      this._checkBoxAutoContrast.Checked = DEXISPreferences.XrayAcquisition.AutoContrastXrays;
      this._checkBoxClassicClearVu.Checked = DEXISPreferences.XrayAcquisition.UseClassicClearVuMode;
      // Cleared only after every control is set, so from here on checkbox and combo changes mark
      // the panel dirty.
      this._loading = false;
    }

    /// <summary>
    /// Resets the controls to defaults without saving; the devices and the scanner fall back to
    /// index 0, the "no device" entry each list starts with.
    /// </summary>
    protected override void LoadDefaultsInternal()
    {
      base.LoadDefaultsInternal();
      this.comboBoxIntraoralDevice.SelectedIndex = 0;
      this.comboBoxExtraoralDevice.SelectedIndex = 0;
      // The defaults come back as object and are cast to the type of the named setting, so each
      // name must match a setting of that type.
      this.checkBoxExtraoralFrameRemoval.Checked = (bool)DEXISPreferences.GetSettingsDefault(typeof(XrayAcquisitionSection), "ExtraoralFrameRemoval");
      this.comboBoxScanner.SelectedIndex = 0;
      this.comboBoxFrameRemoval.SelectedIndex = (int)DEXISPreferences.GetSettingsDefault(typeof(XrayAcquisitionSection), "FrameRemoval");
      this._checkBoxAutoContrast.Checked = (bool)DEXISPreferences.GetSettingsDefault(typeof(XrayAcquisitionSection), "AutoContrastXrays");
      this._checkBoxClassicClearVu.Checked = (bool)DEXISPreferences.GetSettingsDefault(typeof(XrayAcquisitionSection), "UseClassicClearVuMode");
    }

    /// <summary>
    /// Copies the control state back into the preferences.
    /// </summary>
    protected override void SaveSettingsInternal()
    {
      base.SaveSettingsInternal();
      // The selected index is turned into a plugin through the dictionary; index 0 stores
      // PluginInformation.Empty.
      DEXISPreferences.XrayAcquisition.IntraoralXrayPlugin = this._intraoralDeviceDictionary[this.comboBoxIntraoralDevice.SelectedIndex];
      DEXISPreferences.XrayAcquisition.ExtraoralXrayPlugin = this._extraoralDeviceDictionary[this.comboBoxExtraoralDevice.SelectedIndex];
      DEXISPreferences.XrayAcquisition.ExtraoralFrameRemoval = this.checkBoxExtraoralFrameRemoval.Checked;
      // Stores the item text; SelectedItem is null when nothing in the list is selected.
      DEXISPreferences.XrayAcquisition.ScannerDevice = (string)this.comboBoxScanner.SelectedItem;
      DEXISPreferences.XrayAcquisition.FrameRemoval = this.comboBoxFrameRemoval.SelectedIndex;
      DEXISPreferences.XrayAcquisition.CutXrays = this.checkBoxCutXrays.Checked;
      DEXISPreferences.XrayAcquisition.FlipXrays = this.checkBoxFlipXrays.Checked;
      DEXISPreferences.XrayAcquisition.AutoContrastXrays = this._checkBoxAutoContrast.Checked;
      DEXISPreferences.XrayAcquisition.UseClassicClearVuMode = this._checkBoxClassicClearVu.Checked;
    }

    #region > Intraoral Device

    /// <summary>
    /// Adds the entries in a fixed order: "no device", virtual plugins, then scanned SingleStep and
    /// TwoStepImaging intraoral plugins; index 0 is the default.
    /// </summary>
    private void PopulateIntraoralDeviceComboBox()
    {
      PluginInformation[] plugins;
      this.AddVirtualIntraoralPlugins();

      // Each item is added before its dictionary entry, so Items.Count - 1 is the new item's index
      // and the key.
      plugins = PluginScanner.ScanForPlugins(PluginType.SingleStep, Modality.Intraoral);
      foreach (PluginInformation plugin in plugins)
      {
        this.comboBoxIntraoralDevice.Items.Add(plugin.Name);
        this._intraoralDeviceDictionary.Add(this.comboBoxIntraoralDevice.Items.Count - 1, plugin);
        // If several plugins compare equal to the stored one with ==, the last one added stays
        // selected.
        if (plugin == DEXISPreferences.XrayAcquisition.IntraoralXrayPlugin)
        {
          this.comboBoxIntraoralDevice.SelectedIndex = this.comboBoxIntraoralDevice.Items.Count - 1;
        }
      }

      plugins = PluginScanner.ScanForPlugins(PluginType.TwoStepImaging, Modality.Intraoral);
      foreach (PluginInformation plugin in plugins)
      {
        this.comboBoxIntraoralDevice.Items.Add(plugin.Name);
        this._intraoralDeviceDictionary.Add(this.comboBoxIntraoralDevice.Items.Count - 1, plugin);
        if (plugin == DEXISPreferences.XrayAcquisition.IntraoralXrayPlugin)
        {
          this.comboBoxIntraoralDevice.SelectedIndex = this.comboBoxIntraoralDevice.Items.Count - 1;
        }
      }

      // With no match, -1 would fail the dictionary lookup in SaveSettingsInternal, so the "no
      // device" entry is chosen.
      if (this.comboBoxIntraoralDevice.SelectedIndex == -1)
      {
        this.comboBoxIntraoralDevice.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Adds the "no device" entry and the virtual intraoral plugins read from a ';'-separated
    /// preference string, and selects a virtual plugin if it compares equal to the stored plugin.
    /// </summary>
    private void AddVirtualIntraoralPlugins()
    {
      // Must be the first item so that index 0 always means no device, which the Show methods test
      // with SelectedIndex < 1.
      this.comboBoxIntraoralDevice.Items.Add(Resources.StringNoDevice);
      this._intraoralDeviceDictionary.Add(this.comboBoxIntraoralDevice.Items.Count - 1, PluginInformation.Empty);

      string virtualPlugins = DEXISPreferences.XrayAcquisition.VirtualIntraoralPlugins;
      if (string.IsNullOrEmpty(virtualPlugins))
      {
        return;
      }

      // Empty parts are skipped: "A;;B" splits into "A", "", "B" and gives items 1 = A and 2 = B.
      foreach (string pluginName in virtualPlugins.Split(';'))
      {
        if (!string.IsNullOrEmpty(pluginName))
        {
          // Virtual plugins have no scanned assembly; they are described by name with Assembly set
          // to "VirtualPlugin".
          PluginInformation pluginInformation = new PluginInformation {Name = pluginName, Assembly = "VirtualPlugin" };
      
          this.comboBoxIntraoralDevice.Items.Add(pluginName);
          this._intraoralDeviceDictionary.Add(this.comboBoxIntraoralDevice.Items.Count - 1, pluginInformation);

          if (pluginInformation == DEXISPreferences.XrayAcquisition.IntraoralXrayPlugin)
          {
            this.comboBoxIntraoralDevice.SelectedIndex = this.comboBoxIntraoralDevice.Items.Count - 1;
          }
        }
      }
    }

    #endregion

    #region > Extraoral Device

    /// <summary>
    /// Extraoral counterpart of AddVirtualIntraoralPlugins, reading VirtualExtraoralPlugins and
    /// comparing with the stored extraoral plugin.
    /// </summary>
    private void AddVirtualExtraoralPlugins()
    {
      this.comboBoxExtraoralDevice.Items.Add(Resources.StringNoDevice);
      this._extraoralDeviceDictionary.Add(this.comboBoxExtraoralDevice.Items.Count - 1, PluginInformation.Empty);

      string virtualPlugins = DEXISPreferences.XrayAcquisition.VirtualExtraoralPlugins;
      if (string.IsNullOrEmpty(virtualPlugins))
      {
        return;
      }

      foreach (string pluginName in virtualPlugins.Split(';'))
      {
        if (!string.IsNullOrEmpty(pluginName))
        {
          PluginInformation pluginInformation = new PluginInformation { Name = pluginName, Assembly = "VirtualPlugin" };
          this.comboBoxExtraoralDevice.Items.Add(pluginName);
          this._extraoralDeviceDictionary.Add(this.comboBoxExtraoralDevice.Items.Count - 1, pluginInformation);

          if (pluginInformation == DEXISPreferences.XrayAcquisition.ExtraoralXrayPlugin)
          {
            this.comboBoxExtraoralDevice.SelectedIndex = this.comboBoxExtraoralDevice.Items.Count - 1;
          }
        }
      }
    }

    /// <summary>
    /// Lists "no device" and the virtual plugins, then scanned plugins in this order: SingleStep
    /// Extraoral, SingleStep Panorex, TwoStepImaging Extraoral, TwoStepImaging Panorex.
    /// </summary>
    private void PopulateExtraoralDeviceComboBox()
    {
      this.AddVirtualExtraoralPlugins();

      PluginInformation[] plugins;
      
      plugins = PluginScanner.ScanForPlugins(PluginType.SingleStep, Modality.Extraoral);
      foreach (PluginInformation plugin in plugins)
      {
        this.comboBoxExtraoralDevice.Items.Add(plugin.Name);
        this._extraoralDeviceDictionary.Add(this.comboBoxExtraoralDevice.Items.Count - 1, plugin);
        if (plugin == DEXISPreferences.XrayAcquisition.ExtraoralXrayPlugin)
        {
          this.comboBoxExtraoralDevice.SelectedIndex = this.comboBoxExtraoralDevice.Items.Count - 1;
        }
      }

      // Panorex plugins are offered in the extraoral list as well.
      plugins = PluginScanner.ScanForPlugins(PluginType.SingleStep, Modality.Panorex);
      foreach (PluginInformation plugin in plugins)
      {
        this.comboBoxExtraoralDevice.Items.Add(plugin.Name);
        this._extraoralDeviceDictionary.Add(this.comboBoxExtraoralDevice.Items.Count - 1, plugin);
        if (plugin == DEXISPreferences.XrayAcquisition.ExtraoralXrayPlugin)
        {
          this.comboBoxExtraoralDevice.SelectedIndex = this.comboBoxExtraoralDevice.Items.Count - 1;
        }
      }

      plugins = PluginScanner.ScanForPlugins(PluginType.TwoStepImaging, Modality.Extraoral);
      foreach (PluginInformation plugin in plugins)
      {
        this.comboBoxExtraoralDevice.Items.Add(plugin.Name);
        this._extraoralDeviceDictionary.Add(this.comboBoxExtraoralDevice.Items.Count - 1, plugin);
        if (plugin == DEXISPreferences.XrayAcquisition.ExtraoralXrayPlugin)
        {
          this.comboBoxExtraoralDevice.SelectedIndex = this.comboBoxExtraoralDevice.Items.Count - 1;
        }
      }

      plugins = PluginScanner.ScanForPlugins(PluginType.TwoStepImaging, Modality.Panorex);
      foreach (PluginInformation plugin in plugins)
      {
        this.comboBoxExtraoralDevice.Items.Add(plugin.Name);
        this._extraoralDeviceDictionary.Add(this.comboBoxExtraoralDevice.Items.Count - 1, plugin);
        if (plugin == DEXISPreferences.XrayAcquisition.ExtraoralXrayPlugin)
        {
          this.comboBoxExtraoralDevice.SelectedIndex = this.comboBoxExtraoralDevice.Items.Count - 1;
        }
      }

      // Falls back to "no device" so SaveSettingsInternal always finds a key.
      if (this.comboBoxExtraoralDevice.SelectedIndex == -1)
      {
        this.comboBoxExtraoralDevice.SelectedIndex = 0;
      }
    }

    #endregion

    #region > Scanner

    /// <summary>
    /// Lists "no device" and simulation first, then the product name of each TWAIN 1.x source, and
    /// selects the stored scanner if it is in the list.
    /// </summary>
    private void PopulateScannerComboBox()
    {
      this.comboBoxScanner.Items.Add(Resources.StringNoDevice);
      this.comboBoxScanner.Items.Add(Resources.StringSimulation);

      try
      {
        // The TWAIN control is used only to enumerate sources and is disposed as soon as the names
        // are read.
        using (TwainControl twain = new TwainControl { UseTwainVersion = TwainVersion.Twain_1x })
        {
          foreach (Identity source in twain.Sources)
          {
            this.comboBoxScanner.Items.Add(source.ProductName);
          }
        }
      }
      catch (Exception exception)
      {
        // On failure the user sees the message, and the list keeps the two fixed entries plus any
        // sources added before the exception.
        MessageBox.Show(string.Format(Resources.StringTWAINSourcesFailed, exception.Message), Resources.StringError);
      }

      // If the stored name is not listed, nothing is selected.
      if (this.comboBoxScanner.Items.Contains(DEXISPreferences.XrayAcquisition.ScannerDevice))
      {
        this.comboBoxScanner.SelectedItem = DEXISPreferences.XrayAcquisition.ScannerDevice;
      }
    }
    #endregion

    /// <summary>
    /// Shared by the flip, auto contrast, classic and extraoral frame removal checkboxes.
    /// </summary>
    private void CheckBox_CheckedChanged(object sender, EventArgs e)
    {
      if (!this._loading)
      {
        this.OnIsDirty();
      }
    }

    /// <summary>
    /// Shared by all four combo boxes.
    /// </summary>
    private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!this._loading)
      {
        this.OnIsDirty();
      }
    }

    #region > Framework events
 
    /// <summary>
    /// Runs through the XraySeries security command; the dialog is modal and disposed when it
    /// closes.
    /// </summary>
    private void ShowXRaySeriesDialog()
    {
      using (XraySeriesDialog dialog = new XraySeriesDialog())
      {
        dialog.ShowDialog(this);
      }
    }

    /// <summary>
    /// Edits the acquisition filters stored for the selected intraoral plugin; changes are written
    /// only when the dialog returns OK.
    /// </summary>
    private void ShowInteroralFiltersDialog()
    {
      // Index 0 is "no device"; below 1 there is no plugin to read filters for.
      if (this.comboBoxIntraoralDevice.SelectedIndex < 1)
      { // no device selected
        MessageBox.Show(Resources.StringAcquisitionFiltersNotSupported);
        return;
      }

      // The warning is shown before any licence check or dialog.
      MessageBox.Show(
        this,
        Resources.StringFilterChangeWarningMessage,
        Resources.StringFilterChangeWarningTitle,
        MessageBoxButtons.OK,
        MessageBoxIcon.Exclamation);

      using (AcquisitionFiltersDialog dialog = new AcquisitionFiltersDialog())
      {
        // The plugin is read from the dictionary at the selected index.
        PluginInformation plugin = this._intraoralDeviceDictionary[this.comboBoxIntraoralDevice.SelectedIndex];

        // Component licensing for platinum sensors
        if (plugin.Assembly == "DevicePlugins.DexisPlatinumSensors" || plugin.Assembly == "DevicePlugins.DexisSensors")
        {
          // For these two sensor assemblies the licence command must succeed; if it does not, the
          // method returns before the dialog opens and nothing is written.
          ComponentLicensingService service = new ComponentLicensingService();
          ComponentLicensingSecurityCommand command = new ComponentLicensingSecurityCommand(service.GetComponentFiltButton(), service, this);
          if (!command.Enforce()) 
          {
            return;
          }
        }

        // Loads the plugin's current filters into the dialog so the user edits the stored list.
        dialog.Tools = DevicePluginPreferences.ReadPluginAcquisitionFilters(plugin);

        if (dialog.ShowDialog(this) == DialogResult.OK)
        {
          DevicePluginPreferences.WritePluginAcquisitionFilters(plugin, dialog.Tools);
        }
      }
    }

    /// <summary>
    /// Shows the device mode colors for the selected intraoral sensor; only SingleStep plugins
    /// whose device reports multiple modes get the dialog.
    /// </summary>
    private void ShowInteroralDeviceColors()
    {
      if (this.comboBoxIntraoralDevice.SelectedIndex < 1)
      { // no device selected
        MessageBox.Show(Resources.StringDeviceConfigurationNotSupported);
        return;
      }

      PluginInformation pluginInformation = this._intraoralDeviceDictionary[this.comboBoxIntraoralDevice.SelectedIndex];
      string deviceConfiguration = DevicePluginPreferences.ReadPluginDeviceConfiguration(pluginInformation);

      // Two-step imaging plugins are refused here, after the configuration string has already been
      // read.
      if (pluginInformation.PluginType != PluginType.SingleStep)
      {
        MessageBox.Show(Resources.StringDeviceConfigurationNotSupported);
        return;
      }
      using (DigitalSensor device = new DigitalSensor()) 
      {
        // Attached before OpenPlugin so errors raised while opening are reported through a message
        // box.
        device.Error += this.DigitalSensor_Error;

        device.OpenPlugin(pluginInformation);

        // Leaving here still disposes the sensor through the using block.
        if (!device.DeviceSupportsMultipleModes)
        {
          MessageBox.Show(Resources.StringDeviceConfigurationNotSupported);
          return;
        }

        // The device is opened with the stored configuration so AvailableDeviceModes can be read.
        device.OpenDevice(deviceConfiguration);

        using (DeviceModeColorsDialog dialog = new DeviceModeColorsDialog())
        {
          dialog.PluginInfo = pluginInformation;
          dialog.DeviceModes = device.AvailableDeviceModes;
          dialog.ShowDialog(this);
        }
      }
    }

    /// <summary>
    /// Opens the vendor configuration for the selected intraoral plugin and stores the changed
    /// configuration string.
    /// </summary>
    private void ShowInteroralDeviceSettings()
    {
      if (this.comboBoxIntraoralDevice.SelectedIndex < 1)
      { 
        // no device selected
        MessageBox.Show(Resources.StringDeviceConfigurationNotSupported);
        return;
      }

      string deviceConfiguration;
      PluginInformation pluginInformation = this._intraoralDeviceDictionary[this.comboBoxIntraoralDevice.SelectedIndex];

      deviceConfiguration = DevicePluginPreferences.ReadPluginDeviceConfiguration(pluginInformation);

      // SingleStep plugins are driven through DigitalSensor and two-step plugins through
      // ImagingPlate; both follow the same open, configure, close sequence.
      if (pluginInformation.PluginType == PluginType.SingleStep)
      {
        using (DigitalSensor device = new DigitalSensor())
        {
          device.Error += this.DigitalSensor_Error;

          device.OpenPlugin(pluginInformation);

          if (device.DeviceSupportsConfiguration)
          {
            device.OpenDevice(deviceConfiguration);

            // The configuration goes in by ref; a true result means the user accepted and the
            // updated string is saved.
            if (device.ConfigureDevice(ref deviceConfiguration))
            {
              DevicePluginPreferences.WritePluginDeviceConfiguration(pluginInformation, deviceConfiguration);
            }

            // Closed inside the supported branch, since OpenDevice is only called there.
            device.CloseDevice();
          }
          else
          {
            MessageBox.Show(Resources.StringDeviceConfigurationNotSupported);
          }

          // Closed in both branches, because OpenPlugin ran in both.
          device.ClosePlugin();
        }
      }
      else if (pluginInformation.PluginType == PluginType.TwoStepImaging)
      {
        using (ImagingPlate device = new ImagingPlate())
        {
          device.Error += this.ImagingPlate_Error;

          device.OpenPlugin(pluginInformation);

          if (device.DeviceSupportsConfiguration)
          {
            device.OpenDevice(deviceConfiguration);

            // Imaging plates are configured with ConfigureScanner instead of ConfigureDevice.
            if (device.ConfigureScanner(ref deviceConfiguration))
            {
              DevicePluginPreferences.WritePluginDeviceConfiguration(pluginInformation, deviceConfiguration);
            }

            device.CloseDevice();
          }
          else
          {
            MessageBox.Show(Resources.StringDeviceConfigurationNotSupported);
          }

          device.ClosePlugin();
        }
      }
      else
      { // All devices should be either single step or two step imaging
        MessageBox.Show(Resources.StringDeviceConfigurationNotSupported);
        return;
      }
    }

    /// <summary>
    /// Extraoral counterpart of the intraoral filters dialog, without the warning and licence
    /// check.
    /// </summary>
    private void ShowExtraloralFiltersDialog()
    {
      // Index 0 is "no device".
      if (this.comboBoxExtraoralDevice.SelectedIndex < 1)
      { // no device selected
        MessageBox.Show(Resources.StringAcquisitionFiltersNotSupported);
        return;
      }

      using (AcquisitionFiltersDialog dialog = new AcquisitionFiltersDialog())
      {
        PluginInformation plugin = this._extraoralDeviceDictionary[this.comboBoxExtraoralDevice.SelectedIndex];
        
        dialog.Tools = DevicePluginPreferences.ReadPluginAcquisitionFilters(plugin);

        if (dialog.ShowDialog(this) == DialogResult.OK)
        {
          DevicePluginPreferences.WritePluginAcquisitionFilters(plugin, dialog.Tools);
        }
      }
    }

    /// <summary>
    /// Extraoral counterpart of ShowInteroralDeviceSettings, choosing DigitalSensor or ImagingPlate
    /// by plugin type.
    /// </summary>
    private void ShowExtraloralDeviceSettingsDialog()
    {
      if (this.comboBoxExtraoralDevice.SelectedIndex < 1)
      { 
        // no device selected
        MessageBox.Show(Resources.StringDeviceConfigurationNotSupported);
        return;
      }

      string deviceConfiguration;
      PluginInformation pluginInformation = this._extraoralDeviceDictionary[this.comboBoxExtraoralDevice.SelectedIndex];

      deviceConfiguration = DevicePluginPreferences.ReadPluginDeviceConfiguration(pluginInformation);
      
      if(pluginInformation.PluginType == PluginType.SingleStep)
      {
        using (DigitalSensor device = new DigitalSensor())
        {
          device.Error += this.DigitalSensor_Error;

          device.OpenPlugin(pluginInformation);

          if (device.DeviceSupportsConfiguration)
          {
            device.OpenDevice(deviceConfiguration);

            // True means the updated configuration string is stored for the plugin.
            if (device.ConfigureDevice(ref deviceConfiguration))
            {
              DevicePluginPreferences.WritePluginDeviceConfiguration(pluginInformation, deviceConfiguration);
            }
          }
          else
          {
            MessageBox.Show(Resources.StringDeviceConfigurationNotSupported);
          }
        }
      }
      else if (pluginInformation.PluginType == PluginType.TwoStepImaging)
      {
        using (ImagingPlate device = new ImagingPlate())
        {
          device.Error += this.ImagingPlate_Error;

          device.OpenPlugin(pluginInformation);

          if (device.DeviceSupportsConfiguration)
          {
            device.OpenDevice(deviceConfiguration);

            // Imaging plates use ConfigureScanner; a true result saves the changed configuration.
            if (device.ConfigureScanner(ref deviceConfiguration))
            {
              DevicePluginPreferences.WritePluginDeviceConfiguration(pluginInformation, deviceConfiguration);
            }
          }
          else
          {
            MessageBox.Show(Resources.StringDeviceConfigurationNotSupported);
          }
        }
      }
      else
      { 
        // All devices should be either single step or two step imaging
        MessageBox.Show(Resources.StringDeviceConfigurationNotSupported);
        return;
      }
    }

    /// <summary>
    /// Shows the plate's error text inside the device configuration error message.
    /// </summary>
    private void ImagingPlate_Error(object sender, ErrorEventArgs e)
    {
      MessageBox.Show(string.Format(Resources.StringDeviceConfigurationError, e.Error.Message));
    }

    /// <summary>
    /// Shows the sensor's error text inside the device configuration error message.
    /// </summary>
    private void DigitalSensor_Error(object sender, ErrorEventArgs e)
    {
      MessageBox.Show(string.Format(Resources.StringDeviceConfigurationError, e.Error.Message));
    }

    #endregion

    /// <summary>
    /// Cutting and frame removal exclude each other: while cut is checked, the frame removal label
    /// and combo are disabled.
    /// </summary>
    private void CheckBoxCutXrays_CheckedChanged(object sender, EventArgs e)
    {
      // Runs during loading too, so the enabled state always follows the checkbox.
      this.labelFrameRemoval.Enabled = this.comboBoxFrameRemoval.Enabled = !this.checkBoxCutXrays.Checked;
      if (!this._loading)
      {
        this.OnIsDirty();
      }
    }

    #region > Security

    /// <summary>
    /// Registers one security command for each protected button; X-ray series is checked against
    /// the XraySeries action and the rest against Preferences.
    /// </summary>
    private void ProtectFeatures()
    {
       this._enforcer = new CommandEnforcer();
       
       this._enforcer.Set(this.buttonXraySeries,
        new DexSecurityCommand(ProtectedActions.XraySeries, this, this.ShowXRaySeriesDialog));
       
       this._enforcer.Set(this.buttonIntraoralFilters, 
        new DexSecurityCommand(ProtectedActions.Preferences, this, this.ShowInteroralFiltersDialog));
       
       this._enforcer.Set(this.buttonIntraoralDeviceColors, 
        new DexSecurityCommand(ProtectedActions.Preferences, this, this.ShowInteroralDeviceColors));
       
       this._enforcer.Set(this.buttonIntraoralDeviceSettings, 
        new DexSecurityCommand(ProtectedActions.Preferences, this, this.ShowInteroralDeviceSettings));
       
       this._enforcer.Set(this.buttonExtraoralFilters, 
        new DexSecurityCommand(ProtectedActions.Preferences, this, this.ShowExtraloralFiltersDialog));
       
       this._enforcer.Set(this.buttonExtraoralDeviceSettings, 
        new DexSecurityCommand(ProtectedActions.Preferences, this, this.ShowExtraloralDeviceSettingsDialog));
    }

    /// <summary>
    /// Every protected button's Click is wired here; the enforcer finds the sender's command and
    /// runs its Show method through that command.
    /// </summary>
    private void ProtectedButtonClick(object sender, EventArgs e)
    {
      this._enforcer.Check(sender);
    }
    #endregion

    #endregion
  }
}
