/*
 * Shows one preference panel at a time, chosen from a list built from the panels' labels, and
 * saves the panels the user has opened and changed. Each panel loads its settings the first time
 * it is selected. Clicks on OK, Apply and Page Defaults go to a CommandEnforcer that holds Save,
 * Apply and SetDefaults under the Preferences protected action. Saving first validates each
 * loaded, dirty panel, letting the user keep invalid settings or stop. It then saves those panels
 * and records that settings changed.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.Security;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
    /// <summary>
    /// Dialog that hosts the preference panels and saves their settings.
    /// </summary>
    public partial class ToolsAndPreferencesDialog : Form
    {
        private readonly PreferencePanelBase[] _panels;
        /// <summary>
        /// Parallel to _panels: an entry becomes true once that panel's LoadSettings has run, and
        /// panels never loaded are neither validated nor saved.
        /// </summary>
        private readonly bool[] _panelsLoaded;
        /// <summary>
        /// Set once any panel saves and never reset, so it stays true through later Apply or OK
        /// presses.
        /// </summary>
        private bool _settingsChanged;
        private CommandEnforcer _enforcer;

        public ToolsAndPreferencesDialog(PreferencePanelBase[] panels)
        {
            InitializeComponent();
            _panels = panels;
            _panelsLoaded = new bool[panels.Length];
            foreach (PreferencePanelBase panel in _panels)
            {
                // Items are added in panel order, so a list index is also an index into _panels
                // and _panelsLoaded.
                listBoxSettingPanel.Items.Add(panel.labelName.Text);
                panel.IsDirty += Preferences_IsDirty;
            }
            // Setting the index fires SelectedIndexChanged, which loads and shows the first panel;
            // an empty panels array makes this throw ArgumentOutOfRangeException.
            listBoxSettingPanel.SelectedIndex = 0;
            ProtectedFeatures();
        }

        public override Color BackColor
        {
            // Only the getter is overridden, so reading the color always returns
            // DexisColors.DexisBackColor.
            get { return DexisColors.DexisBackColor; }
        }

        /// <summary>
        /// True when at least one panel saved its settings.
        /// </summary>
        public bool SettingsChanged
        {
            get { return _settingsChanged; }
        }

        private void Preferences_IsDirty(object sender, EventArgs e)
        {
            buttonApply.Enabled = true;
        }

        private void ListBoxSettingPanel_SelectedIndexChanged(object sender, EventArgs e)
        {
            using (new Utility.BusyCursor())
            {
                if (!_panelsLoaded[listBoxSettingPanel.SelectedIndex])
                {
                    _panels[listBoxSettingPanel.SelectedIndex].LoadSettings();
                    _panelsLoaded[listBoxSettingPanel.SelectedIndex] = true;
                }
                // The new panel is added after the one on display, so when two are present the old
                // one is at index 0 and is removed.
                panelSettingContainer.Controls.Add(_panels[listBoxSettingPanel.SelectedIndex]);
                if (panelSettingContainer.Controls.Count > 1)
                    panelSettingContainer.Controls.RemoveAt(0);
                buttonPageDefaults.Enabled = _panels[listBoxSettingPanel.SelectedIndex].SupportsDefaults;
            }
        }

        private void SetDefaults()
        {
            // Defaults are loaded only into the panel on display, and only after the user
            // confirms.
            if (MessageBox.Show(Resources.StringLoadDefaults, Resources.StringWarning, MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                _panels[listBoxSettingPanel.SelectedIndex].LoadDefaults();
                buttonApply.Enabled = true;
            }
        }

        private void Save()
        {
            // Setting DialogResult on a modally shown form closes it; after a failed save the
            // dialog stays open.
            if (TryToSaveSettings())
                DialogResult = DialogResult.OK;
        }

        private void Apply()
        {
            if (TryToSaveSettings())
                buttonApply.Enabled = false;
        }

        private bool TryToSaveSettings()
        {
            if (AreAnySettingsInvalid())
                return false;

            SaveSettings();
            return true;
        }

        private bool AreAnySettingsInvalid()
        {
            // Any stops at the first panel the user refuses. For example, with panels 0 and 2
            // loaded, dirty and invalid, answering Yes for panel 0 moves on to panel 2, while
            // answering No ends the check and nothing is saved.
            var dirtyPanels = _panels.Where((panel, index) => _panelsLoaded[index] && panel.PanelIsDirty);
            return dirtyPanels.Any(AreTheSettingsInvalid);
        }

        private static bool AreTheSettingsInvalid(PreferencePanelBase panel)
        {
            if (panel.AreSettingsInvalid())
            {
                string message = panel.InvalidSettingsMessage;
                return DontUseTheSettingsAnyway(message);
            }
            return false;
        }

        private static bool DontUseTheSettingsAnyway(string promptMessage)
        {
            // A null message accepts the invalid settings without a prompt; otherwise only a Yes
            // answer accepts them.
            if (promptMessage != null)
            {
                string message = string.Format(Resources.StringPanelSettingsInvalidContinue, promptMessage);
                DialogResult result = MessageBox.Show(message, Resources.StringInvalidSettings, MessageBoxButtons.YesNo);
                if (result != System.Windows.Forms.DialogResult.Yes)
                    return true;
            }
            return false;
        }

        private void SaveSettings()
        {
            for (int i = 0; i < _panels.Length; i++)
            {
                if (_panelsLoaded[i] && _panels[i].PanelIsDirty)
                {
                    _panels[i].SaveSettings();
                    _settingsChanged = true;
                }
            }
        }

        private void ProtectedFeatures()
        {
            _enforcer = new CommandEnforcer();
            _enforcer.Set(buttonPageDefaults, new DexSecurityCommand(ProtectedActions.Preferences, this, new Action(SetDefaults), null));
            _enforcer.Set(buttonOK, new DexSecurityCommand(ProtectedActions.Preferences, this, new Action(Save), null));
            _enforcer.Set(buttonApply, new DexSecurityCommand(ProtectedActions.Preferences, this, new Action(Apply), null));
        }

        private void ProtectedButtonClick(object sender, EventArgs e)
        {
            // The clicked button is the key registered in ProtectedFeatures, so this one handler
            // serves OK, Apply and Page Defaults.
            _enforcer.Check(sender);
        }
    }
}
