/*
 * Preference panel that maps the digital camera acquisition settings onto three controls: a camera
 * list, a memory card folder box and a frame removal list. The panel fills the camera list on
 * load, adding two fixed entries followed by each TWAIN source, and then selects the entry whose
 * key matches the stored device. Defaults and saves move values between the same controls and
 * DEXISPreferences.DigitalCameraAcquisition. Control changes raise OnIsDirty only after loading
 * has finished. DeviceItem pairs the stored key with the text the list shows.
 */
using System;
using RalraTra.Unified_Core.DEXISSpecific.Help;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections;
using RalraTra.Unified_Core.Properties;
using System.Linq; 

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels
{
    public partial class DigitalCameraAcquisitionPanel : PreferencePanelBase
    {
        public DigitalCameraAcquisitionPanel()
        {
            InitializeComponent();
        }

        protected override void LoadSettingsInternal()
        {
            base.LoadSettingsInternal();
            PopulateDigitalCameraComboBox();
            textBoxMemoryCardFolder.Text = DEXISPreferences.DigitalCameraAcquisition.MemoryCardFolder;
            // The stored value is used directly as a list position, so it must lie between 0 and 6
            // for the seven frame removal items, or be -1; any other value makes SelectedIndex
            // throw ArgumentOutOfRangeException.
            comboBoxFrameRemoval.SelectedIndex = DEXISPreferences.DigitalCameraAcquisition.FrameRemoval;
            // Cleared only after the assignments above, so the change events those assignments
            // raise do not mark the panel dirty.
            _loading = false;
        }

        protected override void LoadDefaultsInternal()
        {
            base.LoadDefaultsInternal();
            // This relies on the list already having been filled, because index 0 is the first
            // entry added there, "No Device".
            comboBoxDigitalCamera.SelectedIndex = 0; // None
            textBoxMemoryCardFolder.Text = (string)DEXISPreferences.GetSettingsDefault(typeof(DigitalCameraAcquisitionSection), "MemoryCardFolder");
            comboBoxFrameRemoval.SelectedIndex = (int)DEXISPreferences.GetSettingsDefault(typeof(DigitalCameraAcquisitionSection), "FrameRemoval");
        }

        protected override void SaveSettingsInternal()
        {
            base.SaveSettingsInternal();
            // The stored device is kept when nothing is selected, as DisplayActiveDevice selects
            // nothing when the stored key matches no listed device.
            var selectedDevice = comboBoxDigitalCamera.SelectedItem as DeviceItem;
            if (selectedDevice != null)
                DEXISPreferences.DigitalCameraAcquisition.DigitalCameraDevice = selectedDevice.PreferenceKey;
            DEXISPreferences.DigitalCameraAcquisition.MemoryCardFolder = textBoxMemoryCardFolder.Text;
            DEXISPreferences.DigitalCameraAcquisition.FrameRemoval = comboBoxFrameRemoval.SelectedIndex;
        }

        private void PopulateDigitalCameraComboBox()
        {
            // Add non-twain camera devices (aka not devices that implement the twain camera, NOT not twain devices)
            comboBoxDigitalCamera.Items.Add(new DeviceItem("No Device", Resources.StringNoDevice));
            // Both fixed entries store a constant key but show localized text, so the stored value
            // does not depend on the interface language.
            comboBoxDigitalCamera.Items.Add(new DeviceItem("Memory Card", Resources.StringMemoryCard));

            try
            {
                // The using block disposes the TWAIN control once the sources have been listed.
                using (var twainControl = new DTI.ImageMan.Twain.TwainControl { UseTwainVersion = default(DTI.ImageMan.Twain.TwainVersion) })
                {
                    foreach (DTI.ImageMan.Twain.Identity source in twainControl.Sources.Cast<DTI.ImageMan.Twain.Identity>())
                    {
                        // TWAIN sources use the product name as both key and display text, so a
                        // saved camera is matched by that name on the next load.
                        comboBoxDigitalCamera.Items.Add(new DeviceItem(source.ProductName));
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed enumeration still leaves the two fixed entries in the list, and the
                // active device is still selected afterwards.
                MessageBox.Show(string.Format(Resources.StringTWAINSourcesFailed, ex.Message), Resources.StringError);
            }

            DisplayActiveDevice();
        }

        /// <summary>
        /// Displays the active camera, highlighting it in the combobox.
        /// </summary>
        private void DisplayActiveDevice()
        {
            // The comparison uses string equality, which is case-sensitive, and the loop stops at
            // the first match. For example, a stored "Memory Card" selects the second entry, which
            // shows Resources.StringMemoryCard. If nothing matches, the selection is left
            // unchanged.
            foreach (DeviceItem item in comboBoxDigitalCamera.Items)
            {
                if (item.PreferenceKey == DEXISPreferences.DigitalCameraAcquisition.DigitalCameraDevice)
                {
                    comboBoxDigitalCamera.SelectedItem = item;
                    break;
                }
            }
        }

        #region Event Handlers

        private void ComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_loading)
                OnIsDirty();
        }

        private void TextBoxTextChanged(object sender, EventArgs e)
        {
            if (!_loading)
                OnIsDirty();
        }

        private void ButtonBrowseClick(object sender, EventArgs e)
        {
            using (var browserDialog = new FolderBrowserDialog())
            {
                browserDialog.SelectedPath = textBoxMemoryCardFolder.Text;
                // Only OK updates the text box; that change raises TextChanged, which marks the
                // panel dirty.
                if (browserDialog.ShowDialog(this) == DialogResult.OK)
                    textBoxMemoryCardFolder.Text = browserDialog.SelectedPath;
            }
        }

        #endregion

        // ReSharper disable InconsistentNaming
        // ReSharper disable IdentifierTypo
        private class DeviceItem
        {
            /// <summary>
            /// The ComboBox displays items through ToString, so this field is the visible label and
            /// PreferenceKey is the value that gets saved.
            /// </summary>
            private readonly string _displayText;

            public DeviceItem(string preferenceKey, string displayText)
            {
                PreferenceKey = preferenceKey;
                _displayText = displayText;
            }

            /// <summary>
            /// Used when the key is also readable as a label, such as a TWAIN product name.
            /// </summary>
            public DeviceItem(string preferenceKey)
            {
                PreferenceKey = preferenceKey;
                _displayText = preferenceKey;
            }

            public string PreferenceKey { get; private set; }

            public override string ToString()
            {
                return _displayText;
            }
        }
        // ReSharper restore InconsistentNaming
        // ReSharper restore IdentifierTypo
    }
}
