/*
 * Edits the video acquisition preferences: primary and secondary capture plugins, a footswitch
 * plugin, the camera-button and footswitch types, several capture flags and a video folder. It
 * reads and writes them through DEXISPreferences.VideoAcquisition. Loading fills the device combo
 * boxes from the plugin scanner and records, for each item index, which plugin it stands for;
 * saving maps the selected indices back through those records. Every change handler marks the
 * panel dirty only when _loading is false, and LoadSettingsInternal clears that flag as its last
 * step. The footswitch settings button runs through a CommandEnforcer, which is handed
 * ShowFootSwitchSettings as the protected action.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using RalraTra.Unified_Device_Interface;
using RalraTra.Unified_Core.Acquisition;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.Security;
using RalraTra.Unified_Core.Properties;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels
{
	/// <summary>
	/// Preference panel whose load, default and save steps are the overrides of PreferencePanelBase
	/// below; the base call runs first in each.
	/// </summary>
	public class VideoAcquisitionPanel : PreferencePanelBase
    {
        #region Fields

        /// <summary>
        /// Built in ProtectFeatures; ties buttonFootswitchSettings to a Preferences-protected
        /// command, and ProtectedButtonClick passes clicks to it.
        /// </summary>
        private CommandEnforcer _enforcer;

        /// <summary>
        /// Maps each primary-device combo index to its plugin. With two scanned plugins: 0 is the
        /// any-device entry (Empty), 1 and 2 are the plugins, and 3 is the simulation entry
        /// (Empty). The secondary combo reuses indices 0 to 2, because only the primary combo gets
        /// the simulation item.
        /// </summary>
        private readonly Dictionary<int, PluginInformation> _videoDeviceDictionary = new Dictionary<int, PluginInformation>();
        /// <summary>
        /// Maps each footswitch combo index to its plugin; index 0 is the no-device entry and maps
        /// to PluginInformation.Empty.
        /// </summary>
        private readonly Dictionary<int, PluginInformation> _footswitchDeviceDictionary = new Dictionary<int, PluginInformation>();

        private System.Windows.Forms.CheckBox checkBoxAllowVideoUpsizing;
        private System.Windows.Forms.CheckBox checkBoxUseVMR9Rendering;
        private System.Windows.Forms.ComboBox comboBoxPrimaryDevice;
        private System.Windows.Forms.Label labelPrimaryDevice;
        private System.Windows.Forms.Button buttonFootswitchSettings;
        private System.Windows.Forms.ComboBox comboBoxFootswitchDevice;
        private System.Windows.Forms.Label labelFootswitch;
        private System.Windows.Forms.ComboBox comboBoxFootswitchType;
        private System.Windows.Forms.Label labelFootswitchType;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Label labelVideoFolder;
        private System.Windows.Forms.TextBox textBoxVideoFolder;
        private Help.PDFHelpProvider PreferencePanelsHelp;
        private System.Windows.Forms.ComboBox comboBoxPrimaryButtonType;
        private System.Windows.Forms.Label labelPrimaryButtonType;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.ComboBox comboBoxSecondaryDevice;
        private System.Windows.Forms.Label labelSecondaryDevice;
        private System.Windows.Forms.CheckBox checkBoxDeafultToMotionVideo;
		private System.Windows.Forms.CheckBox checkBoxUseCapturePinForPreview;        
        private System.Windows.Forms.CheckBox checkBoxIgnoreStillPin;
        private System.Windows.Forms.CheckBox checkBoxIgnoreHolsterEvents;
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Ctor
		/// <summary>
		/// InitializeComponent must run before ProtectFeatures, because the enforcer registers
		/// buttonFootswitchSettings, which the designer code creates.
		/// </summary>
		public VideoAcquisitionPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            ProtectFeatures();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container, which holds the tooltip, is released only on an explicit
            // Dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Fills the device lists first, so the index assignments below refer to items that already
        /// exist.
        /// </summary>
        protected override void LoadSettingsInternal()
        {
            base.LoadSettingsInternal();

            // Both populate methods append items and dictionary keys, so they expect empty lists;
            // Dictionary.Add throws if a key is already present.
            PopulateVideoDeviceComboBoxes();
            PopulateFootswitchDeviceComboBox();
            // The stored enum value is used directly as the item index, so the four resource items
            // must stay in the enum's order.
            comboBoxPrimaryButtonType.SelectedIndex = (int)DEXISPreferences.VideoAcquisition.CameraButtonFootswitchType;
            comboBoxFootswitchType.SelectedIndex = (int)DEXISPreferences.VideoAcquisition.FootswitchType;
            checkBoxDeafultToMotionVideo.Checked = DEXISPreferences.VideoAcquisition.DefaultToMotionVideo;
            checkBoxAllowVideoUpsizing.Checked = DEXISPreferences.VideoAcquisition.AllowVideoUpsizing;
            checkBoxUseVMR9Rendering.Checked = DEXISPreferences.VideoAcquisition.UseVMR9Rendering;
            checkBoxIgnoreStillPin.Checked = DEXISPreferences.VideoAcquisition.IgnoreStillPin;
            checkBoxUseCapturePinForPreview.Checked = DEXISPreferences.VideoAcquisition.UseCapturePinForPreview;
            checkBoxIgnoreHolsterEvents.Checked = DEXISPreferences.VideoAcquisition.IgnoreHolsterEvents;
            textBoxVideoFolder.Text = DEXISPreferences.VideoAcquisition.VideoFolder;

            // Simulation is always the last primary item, so this overrides whatever plugin match
            // the populate step selected.
            if (DEXISPreferences.VideoAcquisition.UseVideoSimulation)
                comboBoxPrimaryDevice.SelectedIndex = comboBoxPrimaryDevice.Items.Count - 1;

            // Cleared only after every control is set, so the programmatic changes above do not
            // raise OnIsDirty.
            _loading = false;
        }

        /// <summary>
        /// Resets the device combos to their first entry, which is any device for video and no
        /// device for the footswitch, and takes every other value from the section's declared
        /// defaults.
        /// </summary>
        protected override void LoadDefaultsInternal()
        {
            base.LoadDefaultsInternal();
            
            comboBoxPrimaryDevice.SelectedIndex = 0;
            comboBoxSecondaryDevice.SelectedIndex = 0;
            comboBoxFootswitchDevice.SelectedIndex = 0;
            // GetSettingsDefault returns object, so each cast must match the stored type of that
            // named setting, or the unboxing throws.
            comboBoxPrimaryButtonType.SelectedIndex = (int)DEXISPreferences.GetSettingsDefault
                (typeof(VideoAcquisitionSection), "CameraButtonFootswitchType");
            comboBoxFootswitchType.SelectedIndex = (int)DEXISPreferences.GetSettingsDefault
                (typeof(VideoAcquisitionSection), "FootswitchType");
            checkBoxDeafultToMotionVideo.Checked = (bool)DEXISPreferences.GetSettingsDefault
                (typeof(VideoAcquisitionSection), "DefaultToMotionVideo");
            checkBoxAllowVideoUpsizing.Checked = (bool)DEXISPreferences.GetSettingsDefault
                (typeof(VideoAcquisitionSection), "AllowVideoUpsizing");
            checkBoxUseVMR9Rendering.Checked = (bool)DEXISPreferences.GetSettingsDefault
                (typeof(VideoAcquisitionSection), "UseVMR9Rendering");
            checkBoxIgnoreStillPin.Checked = (bool)DEXISPreferences.GetSettingsDefault
                (typeof(VideoAcquisitionSection), "IgnoreStillPin");
            checkBoxUseCapturePinForPreview.Checked = (bool)DEXISPreferences.GetSettingsDefault
                (typeof(VideoAcquisitionSection), "UseCapturePinForPreview");
            checkBoxIgnoreHolsterEvents.Checked = (bool)DEXISPreferences.GetSettingsDefault
                (typeof(VideoAcquisitionSection), "IgnoreHolsterEvents");
            textBoxVideoFolder.Text = (string)DEXISPreferences.GetSettingsDefault
                (typeof(VideoAcquisitionSection), "VideoFolder");
        }

        /// <summary>
        /// Turns the selected indices back into plugins through the dictionaries filled at load
        /// time.
        /// </summary>
        protected override void SaveSettingsInternal()
        {
            base.SaveSettingsInternal();

            DEXISPreferences.VideoAcquisition.PrimaryVideoPlugin
                = _videoDeviceDictionary[comboBoxPrimaryDevice.SelectedIndex];
            // Looked up in the primary map; this is valid because the secondary combo's items
            // match primary indices 0 to n-1.
            DEXISPreferences.VideoAcquisition.SecondaryVideoPlugin
                = _videoDeviceDictionary[comboBoxSecondaryDevice.SelectedIndex];
            DEXISPreferences.VideoAcquisition.FootswitchPlugin
                = _footswitchDeviceDictionary[comboBoxFootswitchDevice.SelectedIndex];
            DEXISPreferences.VideoAcquisition.CameraButtonFootswitchType
                = (FootswitchType)comboBoxPrimaryButtonType.SelectedIndex;
            DEXISPreferences.VideoAcquisition.FootswitchType = (FootswitchType)comboBoxFootswitchType.SelectedIndex;
            DEXISPreferences.VideoAcquisition.DefaultToMotionVideo = checkBoxDeafultToMotionVideo.Checked;
            DEXISPreferences.VideoAcquisition.AllowVideoUpsizing = checkBoxAllowVideoUpsizing.Checked;
            DEXISPreferences.VideoAcquisition.UseVMR9Rendering = checkBoxUseVMR9Rendering.Checked;
            DEXISPreferences.VideoAcquisition.IgnoreStillPin = checkBoxIgnoreStillPin.Checked;
            DEXISPreferences.VideoAcquisition.UseCapturePinForPreview = checkBoxUseCapturePinForPreview.Checked;
            DEXISPreferences.VideoAcquisition.IgnoreHolsterEvents = checkBoxIgnoreHolsterEvents.Checked;
            DEXISPreferences.VideoAcquisition.VideoFolder = textBoxVideoFolder.Text;
            // True only when the last primary item is selected; in that case PrimaryVideoPlugin
            // has just been set to Empty. Example: with two plugins, Count is 4 and index 3 gives
            // true.
            DEXISPreferences.VideoAcquisition.UseVideoSimulation = (comboBoxPrimaryDevice.SelectedIndex
                == comboBoxPrimaryDevice.Items.Count - 1);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the primary and secondary lists in step, so that one index names the same plugin
        /// in both, and selects the entries that equal the stored plugins.
        /// </summary>
        private void PopulateVideoDeviceComboBoxes()
        {
            comboBoxPrimaryDevice.Items.Add(Properties.Resources.StringAnyDevice);
            comboBoxSecondaryDevice.Items.Add(Properties.Resources.StringAnyDevice);
            // Key is Count - 1 after the add, which is 0 for this first item.
            _videoDeviceDictionary.Add(comboBoxPrimaryDevice.Items.Count - 1, PluginInformation.Empty);

            foreach (var pluginInformation in PluginScanner.ScanForPlugins(PluginType.Camera, Modality.VideoCapture))
            {
                comboBoxPrimaryDevice.Items.Add(pluginInformation.Name);
                comboBoxSecondaryDevice.Items.Add(pluginInformation.Name);
                _videoDeviceDictionary.Add(comboBoxPrimaryDevice.Items.Count - 1, pluginInformation);
                if (pluginInformation == DEXISPreferences.VideoAcquisition.PrimaryVideoPlugin)
                    comboBoxPrimaryDevice.SelectedIndex = comboBoxPrimaryDevice.Items.Count - 1;
                if (pluginInformation == DEXISPreferences.VideoAcquisition.SecondaryVideoPlugin)
                    comboBoxSecondaryDevice.SelectedIndex = comboBoxSecondaryDevice.Items.Count - 1;
            }

            // Added to the primary list only; the secondary list has no simulation choice.
            comboBoxPrimaryDevice.Items.Add(Properties.Resources.StringSimulation);
            _videoDeviceDictionary.Add(comboBoxPrimaryDevice.Items.Count - 1, PluginInformation.Empty);

            // Still -1 when no scanned plugin matched the stored one; falls back to the any-device
            // entry.
            if (comboBoxPrimaryDevice.SelectedIndex == -1)
                comboBoxPrimaryDevice.SelectedIndex = 0;
            if (comboBoxSecondaryDevice.SelectedIndex == -1)
                comboBoxSecondaryDevice.SelectedIndex = 0;
        }

        /// <summary>
        /// Same pattern as the video lists: index 0 is no device, followed by the scanned
        /// footswitch plugins, with the stored plugin preselected.
        /// </summary>
        private void PopulateFootswitchDeviceComboBox()
        {
            comboBoxFootswitchDevice.Items.Add(Properties.Resources.StringNoDevice);
            _footswitchDeviceDictionary.Add(comboBoxFootswitchDevice.Items.Count - 1, PluginInformation.Empty);

            foreach (var pluginInformation in PluginScanner.ScanForFootswitchPlugins(true))
            {
                comboBoxFootswitchDevice.Items.Add(pluginInformation.Name);
                _footswitchDeviceDictionary.Add(comboBoxFootswitchDevice.Items.Count - 1, pluginInformation);
                if (pluginInformation == DEXISPreferences.VideoAcquisition.FootswitchPlugin)
                    comboBoxFootswitchDevice.SelectedIndex = comboBoxFootswitchDevice.Items.Count - 1;
            }

            if (comboBoxFootswitchDevice.SelectedIndex == -1)
                comboBoxFootswitchDevice.SelectedIndex = 0;
        }

        /// <summary>
        /// Shared by every check box; change events raised while loading are ignored.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!_loading) OnIsDirty();
        }

        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_loading) OnIsDirty();
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (!_loading) OnIsDirty();
        }

        /// <summary>
        /// Starts the dialog at the current folder; the text changes only on OK, and that change
        /// marks the panel dirty through TextBox_TextChanged.
        /// </summary>
        private void ButtonBrowse_Click(object sender, EventArgs e)
        {
            using (var browserDialog = new FolderBrowserDialog())
            {
                browserDialog.SelectedPath = textBoxVideoFolder.Text;
                if (browserDialog.ShowDialog(this) == DialogResult.OK)
                    textBoxVideoFolder.Text = browserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Runs in two phases within one click. First, if the primary device is a real plugin, it
        /// configures any camera-button trigger plugin found in that plugin's assembly. Then it
        /// configures the selected footswitch device. Each configuration is written back only when
        /// ConfigureDevice returns true.
        /// </summary>
        private void ShowFootSwitchSettings()
        {
            //if user selected a HD camera use its trigger button
            PluginInformation hdWithTrigger,footSwitchDevice;
            // Excludes index 0 (any device) and the last index (simulation). With Count 4, only
            // indices 1 and 2 pass.
            if (comboBoxPrimaryDevice.SelectedIndex > 0 && comboBoxPrimaryDevice.SelectedIndex !=
                                                                comboBoxPrimaryDevice.Items.Count - 1)
            {
                var primaryDevice = _videoDeviceDictionary[comboBoxPrimaryDevice.SelectedIndex];
                //find and open trigger button if exist
                hdWithTrigger = PluginInformation.Empty;
                // Scans every plugin in the primary device's assembly; the first one of type
                // FootswitchCameraButtons is used and the loop stops.
                var plugins = PluginScanner.GetPluginInformation(primaryDevice.Assembly);
                for (var i = 0; i < plugins.Length; i++)
                {
                    if (plugins[i].PluginType == PluginType.FootswitchCameraButtons)
                    {
                        hdWithTrigger = plugins[i];
                        break;
                    }
                }
                if (hdWithTrigger != PluginInformation.Empty)
                {
                    //open plugin and show configuration dialog
                    var deviceConfiguration = DevicePluginPreferences.ReadPluginDeviceConfiguration(hdWithTrigger);
                    if (hdWithTrigger.PluginType == PluginType.FootswitchCameraButtons)
                    {
                        var footswitchCameraButtons = new FootswitchCameraButtons();
                        footswitchCameraButtons.Error += Footswitch_Error;
                        footswitchCameraButtons.OpenPlugin(hdWithTrigger);
                        if (footswitchCameraButtons.DeviceSupportsConfiguration)
                        {
                            footswitchCameraButtons.OpenDevice(deviceConfiguration);
                            // ConfigureDevice may edit the configuration passed by ref; the edits
                            // are saved only if it returns true.
                            if (footswitchCameraButtons.ConfigureDevice(ref deviceConfiguration))
                                DevicePluginPreferences.WritePluginDeviceConfiguration(hdWithTrigger,
                                                                                       deviceConfiguration);
                        }
                    }
                }
            }
            // Covers both the no-device entry (0) and no selection (-1); this runs even when the
            // trigger phase above has already shown a dialog.
            if (comboBoxFootswitchDevice.SelectedIndex < 1)
            {
                MessageBox.Show(Properties.Resources.StringDeviceConfigurationNotSupported);
                return;
            }
            footSwitchDevice = _footswitchDeviceDictionary[comboBoxFootswitchDevice.SelectedIndex];
            var footSwitchconfiguration = DevicePluginPreferences.ReadPluginDeviceConfiguration(footSwitchDevice);

            // Only FootswitchCameraButtons plugins can be configured here; any other type, or one
            // whose device reports no configuration support, gets the not-supported message.
            if (footSwitchDevice.PluginType == PluginType.FootswitchCameraButtons)
            {
                var footswitch = new FootswitchCameraButtons();
                footswitch.Error += Footswitch_Error;
                footswitch.OpenPlugin(footSwitchDevice);
                if (footswitch.DeviceSupportsConfiguration)
                {
                    footswitch.OpenDevice(footSwitchconfiguration);
                    if (footswitch.ConfigureDevice(ref footSwitchconfiguration))
                        DevicePluginPreferences.WritePluginDeviceConfiguration(footSwitchDevice,
                                                                               footSwitchconfiguration);
                }
                else
                    MessageBox.Show(Properties.Resources.StringDeviceConfigurationNotSupported);
            } 
            else
                MessageBox.Show(Properties.Resources.StringDeviceConfigurationNotSupported);
        }

        /// <summary>
        /// Shows the plugin's error message inside the localized configuration-error text.
        /// </summary>
        private void Footswitch_Error(object sender, ErrorEventArgs e)
        {
            MessageBox.Show(String.Format(Resources.StringDeviceConfigurationError, e.Error.Message));
        }

        /// <summary>
        /// Registers the footswitch settings button with a command under
        /// ProtectedActions.Preferences, so the click goes through the enforcer instead of calling
        /// ShowFootSwitchSettings directly.
        /// </summary>
        private void ProtectFeatures()
        {
            _enforcer = new CommandEnforcer();
            
            _enforcer.Set(buttonFootswitchSettings,
                new DexSecurityCommand(ProtectedActions.Preferences, this, ShowFootSwitchSettings, null));
        }

        /// <summary>
        /// Passes the clicked control, which is the same one registered in ProtectFeatures, to the
        /// enforcer, which decides whether to run the command.
        /// </summary>
        private void ProtectedButtonClick(object sender, EventArgs e)
        {
            _enforcer.Check(sender);
        }

        private void labelSecondaryDevice_Click(object sender, EventArgs e)
        {
        }
		#endregion

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VideoAcquisitionPanel));
            this.checkBoxUseVMR9Rendering = new System.Windows.Forms.CheckBox();
            this.checkBoxAllowVideoUpsizing = new System.Windows.Forms.CheckBox();
            this.comboBoxPrimaryDevice = new System.Windows.Forms.ComboBox();
            this.labelPrimaryDevice = new System.Windows.Forms.Label();
            this.buttonFootswitchSettings = new System.Windows.Forms.Button();
            this.comboBoxFootswitchDevice = new System.Windows.Forms.ComboBox();
            this.labelFootswitch = new System.Windows.Forms.Label();
            this.comboBoxFootswitchType = new System.Windows.Forms.ComboBox();
            this.labelFootswitchType = new System.Windows.Forms.Label();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.labelVideoFolder = new System.Windows.Forms.Label();
            this.textBoxVideoFolder = new System.Windows.Forms.TextBox();
            this.PreferencePanelsHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
            this.comboBoxPrimaryButtonType = new System.Windows.Forms.ComboBox();
            this.labelPrimaryButtonType = new System.Windows.Forms.Label();
            this.comboBoxSecondaryDevice = new System.Windows.Forms.ComboBox();
            this.labelSecondaryDevice = new System.Windows.Forms.Label();
            this.checkBoxDeafultToMotionVideo = new System.Windows.Forms.CheckBox();
            this.checkBoxUseCapturePinForPreview = new System.Windows.Forms.CheckBox();
            this.checkBoxIgnoreStillPin = new System.Windows.Forms.CheckBox();
            this.checkBoxIgnoreHolsterEvents = new System.Windows.Forms.CheckBox();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContainer
            // 
            this.panelContainer.AccessibleDescription = null;
            this.panelContainer.AccessibleName = null;
            resources.ApplyResources(this.panelContainer, "panelContainer");
            this.panelContainer.BackgroundImage = null;
            this.panelContainer.Controls.Add(this.checkBoxIgnoreHolsterEvents);
            this.panelContainer.Controls.Add(this.checkBoxIgnoreStillPin);
            this.panelContainer.Controls.Add(this.checkBoxUseCapturePinForPreview);
            this.panelContainer.Controls.Add(this.checkBoxDeafultToMotionVideo);
            this.panelContainer.Controls.Add(this.comboBoxSecondaryDevice);
            this.panelContainer.Controls.Add(this.labelSecondaryDevice);
            this.panelContainer.Controls.Add(this.comboBoxPrimaryButtonType);
            this.panelContainer.Controls.Add(this.labelPrimaryButtonType);
            this.panelContainer.Controls.Add(this.buttonBrowse);
            this.panelContainer.Controls.Add(this.labelVideoFolder);
            this.panelContainer.Controls.Add(this.textBoxVideoFolder);
            this.panelContainer.Controls.Add(this.comboBoxFootswitchType);
            this.panelContainer.Controls.Add(this.labelFootswitchType);
            this.panelContainer.Controls.Add(this.buttonFootswitchSettings);
            this.panelContainer.Controls.Add(this.comboBoxFootswitchDevice);
            this.panelContainer.Controls.Add(this.labelFootswitch);
            this.panelContainer.Controls.Add(this.comboBoxPrimaryDevice);
            this.panelContainer.Controls.Add(this.labelPrimaryDevice);
            this.panelContainer.Controls.Add(this.checkBoxAllowVideoUpsizing);
            this.panelContainer.Controls.Add(this.checkBoxUseVMR9Rendering);
            this.panelContainer.Font = null;
            this.PreferencePanelsHelp.SetPDFBookmark(this.panelContainer, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.panelContainer, resources.GetString("panelContainer.ToolTip"));
            // 
            // labelName
            // 
            this.labelName.AccessibleDescription = null;
            this.labelName.AccessibleName = null;
            resources.ApplyResources(this.labelName, "labelName");
            this.PreferencePanelsHelp.SetPDFBookmark(this.labelName, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.labelName, resources.GetString("labelName.ToolTip"));
            // 
            // checkBoxUseVMR9Rendering
            // 
            this.checkBoxUseVMR9Rendering.AccessibleDescription = null;
            this.checkBoxUseVMR9Rendering.AccessibleName = null;
            resources.ApplyResources(this.checkBoxUseVMR9Rendering, "checkBoxUseVMR9Rendering");
            this.checkBoxUseVMR9Rendering.BackgroundImage = null;
            this.checkBoxUseVMR9Rendering.Font = null;
            this.checkBoxUseVMR9Rendering.Name = "checkBoxUseVMR9Rendering";
            this.PreferencePanelsHelp.SetPDFBookmark(this.checkBoxUseVMR9Rendering, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.checkBoxUseVMR9Rendering, resources.GetString("checkBoxUseVMR9Rendering.ToolTip"));
            this.checkBoxUseVMR9Rendering.UseVisualStyleBackColor = true;
            this.checkBoxUseVMR9Rendering.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // checkBoxAllowVideoUpsizing
            // 
            this.checkBoxAllowVideoUpsizing.AccessibleDescription = null;
            this.checkBoxAllowVideoUpsizing.AccessibleName = null;
            resources.ApplyResources(this.checkBoxAllowVideoUpsizing, "checkBoxAllowVideoUpsizing");
            this.checkBoxAllowVideoUpsizing.BackgroundImage = null;
            this.checkBoxAllowVideoUpsizing.Font = null;
            this.checkBoxAllowVideoUpsizing.Name = "checkBoxAllowVideoUpsizing";
            this.PreferencePanelsHelp.SetPDFBookmark(this.checkBoxAllowVideoUpsizing, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.checkBoxAllowVideoUpsizing, resources.GetString("checkBoxAllowVideoUpsizing.ToolTip"));
            this.checkBoxAllowVideoUpsizing.UseVisualStyleBackColor = true;
            this.checkBoxAllowVideoUpsizing.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // comboBoxPrimaryDevice
            // 
            this.comboBoxPrimaryDevice.AccessibleDescription = null;
            this.comboBoxPrimaryDevice.AccessibleName = null;
            resources.ApplyResources(this.comboBoxPrimaryDevice, "comboBoxPrimaryDevice");
            this.comboBoxPrimaryDevice.BackgroundImage = null;
            this.comboBoxPrimaryDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPrimaryDevice.Font = null;
            this.comboBoxPrimaryDevice.FormattingEnabled = true;
            this.comboBoxPrimaryDevice.Name = "comboBoxPrimaryDevice";
            this.PreferencePanelsHelp.SetPDFBookmark(this.comboBoxPrimaryDevice, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.comboBoxPrimaryDevice, resources.GetString("comboBoxPrimaryDevice.ToolTip"));
            this.comboBoxPrimaryDevice.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // labelPrimaryDevice
            // 
            this.labelPrimaryDevice.AccessibleDescription = null;
            this.labelPrimaryDevice.AccessibleName = null;
            resources.ApplyResources(this.labelPrimaryDevice, "labelPrimaryDevice");
            this.labelPrimaryDevice.Font = null;
            this.labelPrimaryDevice.Name = "labelPrimaryDevice";
            this.PreferencePanelsHelp.SetPDFBookmark(this.labelPrimaryDevice, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.labelPrimaryDevice, resources.GetString("labelPrimaryDevice.ToolTip"));
            // 
            // buttonFootswitchSettings
            // 
            this.buttonFootswitchSettings.AccessibleDescription = null;
            this.buttonFootswitchSettings.AccessibleName = null;
            resources.ApplyResources(this.buttonFootswitchSettings, "buttonFootswitchSettings");
            this.buttonFootswitchSettings.BackgroundImage = null;
            this.buttonFootswitchSettings.Font = null;
            this.buttonFootswitchSettings.Name = "buttonFootswitchSettings";
            this.PreferencePanelsHelp.SetPDFBookmark(this.buttonFootswitchSettings, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.buttonFootswitchSettings, resources.GetString("buttonFootswitchSettings.ToolTip"));
            this.buttonFootswitchSettings.UseVisualStyleBackColor = true;
            this.buttonFootswitchSettings.Click += new System.EventHandler(this.ProtectedButtonClick);
            // 
            // comboBoxFootswitchDevice
            // 
            this.comboBoxFootswitchDevice.AccessibleDescription = null;
            this.comboBoxFootswitchDevice.AccessibleName = null;
            resources.ApplyResources(this.comboBoxFootswitchDevice, "comboBoxFootswitchDevice");
            this.comboBoxFootswitchDevice.BackgroundImage = null;
            this.comboBoxFootswitchDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFootswitchDevice.Font = null;
            this.comboBoxFootswitchDevice.FormattingEnabled = true;
            this.comboBoxFootswitchDevice.Name = "comboBoxFootswitchDevice";
            this.PreferencePanelsHelp.SetPDFBookmark(this.comboBoxFootswitchDevice, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.comboBoxFootswitchDevice, resources.GetString("comboBoxFootswitchDevice.ToolTip"));
            this.comboBoxFootswitchDevice.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // labelFootswitch
            // 
            this.labelFootswitch.AccessibleDescription = null;
            this.labelFootswitch.AccessibleName = null;
            resources.ApplyResources(this.labelFootswitch, "labelFootswitch");
            this.labelFootswitch.Font = null;
            this.labelFootswitch.Name = "labelFootswitch";
            this.PreferencePanelsHelp.SetPDFBookmark(this.labelFootswitch, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.labelFootswitch, resources.GetString("labelFootswitch.ToolTip"));
            // 
            // comboBoxFootswitchType
            // 
            this.comboBoxFootswitchType.AccessibleDescription = null;
            this.comboBoxFootswitchType.AccessibleName = null;
            resources.ApplyResources(this.comboBoxFootswitchType, "comboBoxFootswitchType");
            this.comboBoxFootswitchType.BackgroundImage = null;
            this.comboBoxFootswitchType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFootswitchType.Font = null;
            this.comboBoxFootswitchType.FormattingEnabled = true;
            this.comboBoxFootswitchType.Items.AddRange(new object[] {
            resources.GetString("comboBoxFootswitchType.Items"),
            resources.GetString("comboBoxFootswitchType.Items1"),
            resources.GetString("comboBoxFootswitchType.Items2"),
            resources.GetString("comboBoxFootswitchType.Items3")});
            this.comboBoxFootswitchType.Name = "comboBoxFootswitchType";
            this.PreferencePanelsHelp.SetPDFBookmark(this.comboBoxFootswitchType, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.comboBoxFootswitchType, resources.GetString("comboBoxFootswitchType.ToolTip"));
            this.comboBoxFootswitchType.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // labelFootswitchType
            // 
            this.labelFootswitchType.AccessibleDescription = null;
            this.labelFootswitchType.AccessibleName = null;
            resources.ApplyResources(this.labelFootswitchType, "labelFootswitchType");
            this.labelFootswitchType.Font = null;
            this.labelFootswitchType.Name = "labelFootswitchType";
            this.PreferencePanelsHelp.SetPDFBookmark(this.labelFootswitchType, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.labelFootswitchType, resources.GetString("labelFootswitchType.ToolTip"));
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.AccessibleDescription = null;
            this.buttonBrowse.AccessibleName = null;
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.BackgroundImage = null;
            this.buttonBrowse.Font = null;
            this.buttonBrowse.Name = "buttonBrowse";
            this.PreferencePanelsHelp.SetPDFBookmark(this.buttonBrowse, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.buttonBrowse, resources.GetString("buttonBrowse.ToolTip"));
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.ButtonBrowse_Click);
            // 
            // labelVideoFolder
            // 
            this.labelVideoFolder.AccessibleDescription = null;
            this.labelVideoFolder.AccessibleName = null;
            resources.ApplyResources(this.labelVideoFolder, "labelVideoFolder");
            this.labelVideoFolder.Font = null;
            this.labelVideoFolder.Name = "labelVideoFolder";
            this.PreferencePanelsHelp.SetPDFBookmark(this.labelVideoFolder, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.labelVideoFolder, resources.GetString("labelVideoFolder.ToolTip"));
            // 
            // textBoxVideoFolder
            // 
            this.textBoxVideoFolder.AccessibleDescription = null;
            this.textBoxVideoFolder.AccessibleName = null;
            resources.ApplyResources(this.textBoxVideoFolder, "textBoxVideoFolder");
            this.textBoxVideoFolder.BackgroundImage = null;
            this.textBoxVideoFolder.Font = null;
            this.textBoxVideoFolder.Name = "textBoxVideoFolder";
            this.PreferencePanelsHelp.SetPDFBookmark(this.textBoxVideoFolder, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.textBoxVideoFolder, resources.GetString("textBoxVideoFolder.ToolTip"));
            this.textBoxVideoFolder.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            // 
            // comboBoxPrimaryButtonType
            // 
            this.comboBoxPrimaryButtonType.AccessibleDescription = null;
            this.comboBoxPrimaryButtonType.AccessibleName = null;
            resources.ApplyResources(this.comboBoxPrimaryButtonType, "comboBoxPrimaryButtonType");
            this.comboBoxPrimaryButtonType.BackgroundImage = null;
            this.comboBoxPrimaryButtonType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPrimaryButtonType.Font = null;
            this.comboBoxPrimaryButtonType.FormattingEnabled = true;
            this.comboBoxPrimaryButtonType.Items.AddRange(new object[] {
            resources.GetString("comboBoxPrimaryButtonType.Items"),
            resources.GetString("comboBoxPrimaryButtonType.Items1"),
            resources.GetString("comboBoxPrimaryButtonType.Items2"),
            resources.GetString("comboBoxPrimaryButtonType.Items3")});
            this.comboBoxPrimaryButtonType.Name = "comboBoxPrimaryButtonType";
            this.PreferencePanelsHelp.SetPDFBookmark(this.comboBoxPrimaryButtonType, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.comboBoxPrimaryButtonType, resources.GetString("comboBoxPrimaryButtonType.ToolTip"));
            this.comboBoxPrimaryButtonType.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // labelPrimaryButtonType
            // 
            this.labelPrimaryButtonType.AccessibleDescription = null;
            this.labelPrimaryButtonType.AccessibleName = null;
            resources.ApplyResources(this.labelPrimaryButtonType, "labelPrimaryButtonType");
            this.labelPrimaryButtonType.Font = null;
            this.labelPrimaryButtonType.Name = "labelPrimaryButtonType";
            this.PreferencePanelsHelp.SetPDFBookmark(this.labelPrimaryButtonType, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.labelPrimaryButtonType, resources.GetString("labelPrimaryButtonType.ToolTip"));
            // 
            // comboBoxSecondaryDevice
            // 
            this.comboBoxSecondaryDevice.AccessibleDescription = null;
            this.comboBoxSecondaryDevice.AccessibleName = null;
            resources.ApplyResources(this.comboBoxSecondaryDevice, "comboBoxSecondaryDevice");
            this.comboBoxSecondaryDevice.BackgroundImage = null;
            this.comboBoxSecondaryDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSecondaryDevice.Font = null;
            this.comboBoxSecondaryDevice.FormattingEnabled = true;
            this.comboBoxSecondaryDevice.Name = "comboBoxSecondaryDevice";
            this.PreferencePanelsHelp.SetPDFBookmark(this.comboBoxSecondaryDevice, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.comboBoxSecondaryDevice, resources.GetString("comboBoxSecondaryDevice.ToolTip"));
            this.comboBoxSecondaryDevice.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // labelSecondaryDevice
            // 
            this.labelSecondaryDevice.AccessibleDescription = null;
            this.labelSecondaryDevice.AccessibleName = null;
            resources.ApplyResources(this.labelSecondaryDevice, "labelSecondaryDevice");
            this.labelSecondaryDevice.Font = null;
            this.labelSecondaryDevice.Name = "labelSecondaryDevice";
            this.PreferencePanelsHelp.SetPDFBookmark(this.labelSecondaryDevice, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.labelSecondaryDevice, resources.GetString("labelSecondaryDevice.ToolTip"));
            this.labelSecondaryDevice.Click += new System.EventHandler(this.labelSecondaryDevice_Click);
            // 
            // checkBoxDeafultToMotionVideo
            // 
            this.checkBoxDeafultToMotionVideo.AccessibleDescription = null;
            this.checkBoxDeafultToMotionVideo.AccessibleName = null;
            resources.ApplyResources(this.checkBoxDeafultToMotionVideo, "checkBoxDeafultToMotionVideo");
            this.checkBoxDeafultToMotionVideo.BackgroundImage = null;
            this.checkBoxDeafultToMotionVideo.Font = null;
            this.checkBoxDeafultToMotionVideo.Name = "checkBoxDeafultToMotionVideo";
            this.PreferencePanelsHelp.SetPDFBookmark(this.checkBoxDeafultToMotionVideo, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.checkBoxDeafultToMotionVideo, resources.GetString("checkBoxDeafultToMotionVideo.ToolTip"));
            this.checkBoxDeafultToMotionVideo.UseVisualStyleBackColor = true;
            this.checkBoxDeafultToMotionVideo.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // checkBoxUseCapturePinForPreview
            // 
            this.checkBoxUseCapturePinForPreview.AccessibleDescription = null;
            this.checkBoxUseCapturePinForPreview.AccessibleName = null;
            resources.ApplyResources(this.checkBoxUseCapturePinForPreview, "checkBoxUseCapturePinForPreview");
            this.checkBoxUseCapturePinForPreview.BackgroundImage = null;
            this.checkBoxUseCapturePinForPreview.Font = null;
            this.checkBoxUseCapturePinForPreview.Name = "checkBoxUseCapturePinForPreview";
            this.PreferencePanelsHelp.SetPDFBookmark(this.checkBoxUseCapturePinForPreview, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.checkBoxUseCapturePinForPreview, resources.GetString("checkBoxUseCapturePinForPreview.ToolTip"));
            this.checkBoxUseCapturePinForPreview.UseVisualStyleBackColor = true;
            this.checkBoxUseCapturePinForPreview.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // checkBoxIgnoreStillPin
            // 
            this.checkBoxIgnoreStillPin.AccessibleDescription = null;
            this.checkBoxIgnoreStillPin.AccessibleName = null;
            resources.ApplyResources(this.checkBoxIgnoreStillPin, "checkBoxIgnoreStillPin");
            this.checkBoxIgnoreStillPin.BackgroundImage = null;
            this.checkBoxIgnoreStillPin.Font = null;
            this.checkBoxIgnoreStillPin.Name = "checkBoxIgnoreStillPin";
            this.PreferencePanelsHelp.SetPDFBookmark(this.checkBoxIgnoreStillPin, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.checkBoxIgnoreStillPin, resources.GetString("checkBoxIgnoreStillPin.ToolTip"));
            this.checkBoxIgnoreStillPin.UseVisualStyleBackColor = true;
            this.checkBoxIgnoreStillPin.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // checkBoxIgnoreHolsterEvents
            // 
            this.checkBoxIgnoreHolsterEvents.AccessibleDescription = null;
            this.checkBoxIgnoreHolsterEvents.AccessibleName = null;
            resources.ApplyResources(this.checkBoxIgnoreHolsterEvents, "checkBoxIgnoreHolsterEvents");
            this.checkBoxIgnoreHolsterEvents.BackgroundImage = null;
            this.checkBoxIgnoreHolsterEvents.Font = null;
            this.checkBoxIgnoreHolsterEvents.Name = "checkBoxIgnoreHolsterEvents";
            this.PreferencePanelsHelp.SetPDFBookmark(this.checkBoxIgnoreHolsterEvents, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this.checkBoxIgnoreHolsterEvents, resources.GetString("checkBoxIgnoreHolsterEvents.ToolTip"));
            this.checkBoxIgnoreHolsterEvents.UseVisualStyleBackColor = true;
            this.checkBoxIgnoreHolsterEvents.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // _toolTip
            // 
            this._toolTip.IsBalloon = true;
            // 
            // VideoAcquisitionPanel
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Font = null;
            this.Name = "VideoAcquisitionPanel";
            this.PreferencePanelsHelp.SetPDFBookmark(this, "VideoAcquisitionPanel");
            this._toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.panelContainer.ResumeLayout(false);
            this.panelContainer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
    }
}
