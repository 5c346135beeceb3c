using System;
using System.Windows.Forms;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels;

namespace Example
{
    /// <summary>
    /// The main window: a menu that opens the libraries' dialogs.
    /// </summary>
    public class MainForm : Form
    {
        public MainForm()
        {
            Text = "Example";
            Width = 640;
            Height = 400;
            var menu = new MenuStrip();
            var tools = new ToolStripMenuItem("&Tools");
            tools.DropDownItems.Add(new ToolStripMenuItem("&Preferences...", null, (s, e) => ShowPreferences()) { Name = "Preferences" });
            menu.Items.Add(tools);
            MainMenuStrip = menu;
            Controls.Add(menu);
        }

        /// <summary>
        /// The preference panels that the host hands to the dialog, in the order shown.
        /// </summary>
        public static PreferencePanelBase[] CreatePreferencePanels()
        {
            return new PreferencePanelBase[]
            {
                new SYDAVIAPanel(),
                new DigitalCameraAcquisitionPanel(),
                new MeasurementImplantPanel(),
                new DicomPacsPanel(),
                new ComponentLicensingPanel(),
            };
        }

        private void ShowPreferences()
        {
            using (var dialog = new ToolsAndPreferencesDialog(CreatePreferencePanels()))
            {
                // A changed culture applies to the windows opened after it.
                if (dialog.ShowDialog(this) == DialogResult.OK && dialog.SettingsChanged)
                    DEXISPreferences.SetCulture();
            }
        }
    }
}
