/*
 * Checks the preferences dialog and the INI-backed settings it reads and writes. Each test begins
 * with Settings.Fresh, which points the application and user INI files and the data directory at a
 * new temporary folder, so the preference sections start from their defaults. The dialog tests
 * open ToolsAndPreferencesDialog on the panels from MainForm.CreatePreferencePanels, change
 * controls, then apply or confirm and read the files and sections back. The others check DICOM
 * server slot parsing, the camera panel, the precedence of the two INI files over defaults, enum
 * defaults read from empty files, and that SetCulture sets both thread cultures.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Example;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels;

namespace UnifiedCore.Tests
{
    /// <summary>
    /// Tools and Preferences with the example's panels; INI read/write; culture.
    /// </summary>
    [TestClass]
    public class PreferencesTests
    {
        [TestInitialize]
        public void Init()
        {
            Settings.Fresh();
        }

        [TestMethod]
        public void EveryPanelOpensAndApplyWritesItsValuesToTheIniFiles()
        {
            var panels = MainForm.CreatePreferencePanels();
            using (var dialog = new ToolsAndPreferencesDialog(panels))
            {
                dialog.Show();
                var list = Settings.Find<ListBox>(dialog, "listBoxSettingPanel");
                // Selecting each index in turn opens every panel once before any change is made.
                for (int i = 0; i < panels.Length; i++)
                    list.SelectedIndex = i;
                list.SelectedIndex = 0;

                // The default must be true, so unchecking the box is a real change that enables
                // Apply.
                Assert.IsTrue(DEXISPreferences.DEXIS.UseNavigator);
                Settings.Find<CheckBox>(panels.OfType<SYDAVIAPanel>().Single(), "checkBoxNavigator").Checked = false;
                Settings.Find<TextBox>(panels.OfType<DicomPacsPanel>().Single(), "AETitle_textBox").Text = "STATION2";
                var apply = Settings.Find<Button>(dialog, "buttonApply");
                Assert.IsTrue(apply.Enabled, "a change enables Apply");
                // the DICOM panel warns that a change needs a restart
                Assert.AreEqual(1, Settings.CloseWhenShown("MessageBoxForm", apply.PerformClick));

                // After applying, Apply is disabled again while SettingsChanged stays true.
                Assert.IsFalse(apply.Enabled);
                Assert.IsTrue(dialog.SettingsChanged);
            }
            // user-scoped values go to the user file, the others to the application file
            StringAssert.Contains(File.ReadAllText(DEXISPreferences.UserIniFile), "UseNavigator=False");
            StringAssert.Contains(File.ReadAllText(DEXISPreferences.ApplicationIniFile), "AETitle=STATION2");
            // The sections read back the applied values, not only the files.
            Assert.IsFalse(DEXISPreferences.DEXIS.UseNavigator);
            Assert.AreEqual("STATION2", DEXISPreferences.DicomPacs.AETitle);
        }

        [TestMethod]
        public void DefaultsRestoreThePanelAndOkWritesThem()
        {
            // Set before the panels are created, so the panel must show 77 instead of the default.
            DEXISPreferences.DEXIS.IntraoralGraySize = 77;
            var panels = MainForm.CreatePreferencePanels();
            using (var dialog = new ToolsAndPreferencesDialog(panels))
            {
                dialog.Show();
                var imaging = panels.OfType<SYDAVIAPanel>().Single();
                Settings.Find<ListBox>(dialog, "listBoxSettingPanel").SelectedIndex = Array.IndexOf(panels, imaging);
                var size = Settings.Find<NumericUpDown>(imaging, "numericUpDownIntraoralGraySize");
                Assert.AreEqual(77m, size.Value, "the panel shows the INI value");
                // LoadDefaults changes the control to 50; OK then writes that value, which the
                // section reads back after the dialog is gone.
                imaging.LoadDefaults();
                Assert.AreEqual(50m, size.Value);
                Settings.Find<Button>(dialog, "buttonOK").PerformClick();
                Assert.AreEqual(DialogResult.OK, dialog.DialogResult);
            }
            Assert.AreEqual(50, DEXISPreferences.DEXIS.IntraoralGraySize);
        }

        [TestMethod]
        public void AServerSlotThatDoesNotParseIsSkipped()
        {
            // "Archive" has no parenthesised fields and is dropped; of Server2 the name before the
            // parenthesis becomes FriendlyName and the first field Peer.
            DEXISPreferences.DicomPacs.Server1 = "Archive";
            DEXISPreferences.DicomPacs.Server2 = "Pacs(localhost,104,5,PACS,False)";
            Assert.AreEqual("Pacs", DexisDicomServer.ReadListFromIniFile().Single().FriendlyName);
            Assert.AreEqual("localhost", DexisDicomServer.GetServerByName("Pacs").Peer);
        }

        [TestMethod]
        public void CameraPanelSavesWhenTheStoredCameraIsNotListed()
        {
            DEXISPreferences.DigitalCameraAcquisition.DigitalCameraDevice = "Unplugged camera";
            using (var form = new Form())
            using (var panel = new DigitalCameraAcquisitionPanel())
            {
                form.Controls.Add(panel);
                form.Show();
                panel.LoadSettings();
                // Settings.Folder is an existing directory, so it is usable as the memory card
                // folder.
                Settings.Find<TextBox>(panel, "textBoxMemoryCardFolder").Text = Settings.Folder;
                panel.SaveSettings();
            }
            Assert.AreEqual(Settings.Folder, DEXISPreferences.DigitalCameraAcquisition.MemoryCardFolder);
            Assert.AreEqual("Unplugged camera", DEXISPreferences.DigitalCameraAcquisition.DigitalCameraDevice);
        }

        [TestMethod]
        public void UserFileOverridesApplicationFileWhichOverridesTheDefault()
        {
            Assert.AreEqual(50, DEXISPreferences.DEXIS.IntraoralGraySize);
            // Only the application file is written, so 60 overrides the default 50.
            File.WriteAllText(DEXISPreferences.ApplicationIniFile, "[DEXIS]\nIntraoralGraySize=60\n");
            Assert.AreEqual(60, DEXISPreferences.DEXIS.IntraoralGraySize);
            // The setter writes the user file: the read gives 70 while the application file still
            // holds 60.
            DEXISPreferences.DEXIS.IntraoralGraySize = 70;
            Assert.AreEqual(70, DEXISPreferences.DEXIS.IntraoralGraySize);
            StringAssert.Contains(File.ReadAllText(DEXISPreferences.ApplicationIniFile), "IntraoralGraySize=60");
        }

        [TestMethod]
        public void EverySettingReadsFromEmptyFiles()
        {
            // Each public static field of DEXISPreferences holds a section object whose properties
            // are read here.
            foreach (var field in typeof(DEXISPreferences).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var section = field.GetValue(null);
                // Mono's MarginsConverter does not read the "50, 50, 50, 50" form of PrintSection
                if (section is PrintSection)
                    continue;
                // Reading every property with a DefaultSettingValueAttribute from empty files must
                // not throw; only enum properties are compared with their default.
                foreach (var property in section.GetType().GetProperties().Where(p => p.GetCustomAttributes(typeof(DefaultSettingValueAttribute), false).Any()))
                {
                    var expected = DEXISPreferences.GetSettingsDefault(section.GetType(), property.Name);
                    var value = property.GetValue(section, null);
                    // an enum default must name a member
                    if (property.PropertyType.IsEnum)
                        Assert.AreEqual(expected, value, section.GetType().Name + "." + property.Name);
                }
            }
        }

        [TestMethod]
        public void SetCultureAppliesTheStoredCulture()
        {
            // Both cultures are saved and restored in finally, so later tests keep the thread's
            // cultures.
            var ui = Thread.CurrentThread.CurrentUICulture;
            var format = Thread.CurrentThread.CurrentCulture;
            try
            {
                DEXISPreferences.DEXIS.Culture = "en-US";
                // Both are set to invariant first, so en-US afterwards can only come from
                // SetCulture.
                Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InvariantCulture;
                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                DEXISPreferences.SetCulture();
                Assert.AreEqual("en-US", Thread.CurrentThread.CurrentUICulture.Name);
                Assert.AreEqual("en-US", Thread.CurrentThread.CurrentCulture.Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = ui;
                Thread.CurrentThread.CurrentCulture = format;
            }
        }
    }
}
