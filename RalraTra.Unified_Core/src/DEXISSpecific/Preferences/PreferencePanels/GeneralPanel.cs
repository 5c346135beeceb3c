/*
 * Lets the user edit the practice specialty, practice mode (standard, DICOM, VA/VistA) and
 * culture, and offers buttons that launch DEXscreen and export or print a system report. LoadData
 * copies stored preferences into the controls, and SaveData writes the control state back. Saving
 * then reloads the controls, so they show values that were adjusted during the save. The mode
 * buttons depend on license checks made through ComponentLicensingService on every load and save.
 * WriteSysinfoDataToFile collects hardware, OS, drive, version, settings and image-count data into
 * sysinfo.txt on the desktop for both the export and print buttons.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Windows.Forms;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing;
using Microsoft.Win32;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels
{
    public partial class GeneralPanel : PreferencePanelBase
    {
        public GeneralPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Refreshes the controls from preferences after the base class has applied its defaults.
        /// </summary>
        protected override void LoadDefaultsInternal()
        {
            base.LoadDefaultsInternal();
            LoadData();
        }

        /// <summary>
        /// _loading is cleared only after LoadData, so change events raised while the controls are
        /// filled do not mark the panel dirty.
        /// </summary>
        protected override void LoadSettingsInternal()
        {
            base.LoadSettingsInternal();
            LoadData();
            _loading = false;
        }

        protected override void SaveSettingsInternal()
        {
            base.SaveSettingsInternal();
            SaveData();
            // Reloading shows what was actually stored: if DICOM was checked but its component no
            // longer tests as licensed, SaveModeChange stores DEXcom false and SetModeButtons then
            // checks Standard again.
            LoadData();
        }

        private void SaveData()
        {
            // The first checked specialty wins. If none is checked, Specialty and
            // InitialXrayModeMouth keep their stored values. General and Perio set
            // InitialXrayModeMouth to true; Endo sets it to false.
            if (SpecialtyGeneral.Checked)
            {
                DEXISPreferences.DEXIS.Specialty = IniSections.PracticeSpecialtyEnum.General;
                DEXISPreferences.PatientAdministration.InitialXrayModeMouth = true;
            }
            else if (SpecialtyPerio.Checked)
            {
                DEXISPreferences.DEXIS.Specialty = IniSections.PracticeSpecialtyEnum.Perio;
                DEXISPreferences.PatientAdministration.InitialXrayModeMouth = true;
            }
            else if (SpecialtyEndo.Checked)
            {
                DEXISPreferences.DEXIS.Specialty = IniSections.PracticeSpecialtyEnum.Endo;
                DEXISPreferences.PatientAdministration.InitialXrayModeMouth = false;
            }

            // With no culture selected, for example when the stored name is not installed, the
            // SYDAVIASection default "Culture" is saved instead.
            if (comboBoxCulture.SelectedIndex > -1)
                DEXISPreferences.DEXIS.Culture = comboBoxCulture.SelectedItem.ToString();
            else
                DEXISPreferences.DEXIS.Culture = (string)DEXISPreferences.GetSettingsDefault(typeof(IniSections.DEXISSection), "Culture");

            SaveModeChange();
        }

        /// <summary>
        /// Maps the mode buttons to two flags. Standard gives DEXcom false and Vista false. DICOM
        /// gives DEXcom equal to the DICOM component's license result and Vista false. VA/VistA
        /// gives DEXcom equal to the VA component's license result and Vista true.
        /// </summary>
        private void SaveModeChange()
        {
			var cls = new ComponentLicensingService();
            var dicomChecked = false;
            var vistaChecked = false;

            // The license is tested again at save time, so a mode checked earlier is stored as
            // DEXcom only if IsLicensed still reads true after TestRegistration.
            if (ModeButtonDicom.Checked)
            {
				var componentDexCom = cls.GetComponentDexCom();
                cls.TestRegistration(componentDexCom);
                dicomChecked = componentDexCom.IsLicensed;
            }
            else if (ModeButtonVaVista.Checked)
            {
				var ld = cls.GetComponentDexComVa();
                cls.TestRegistration(ld);
                dicomChecked = ld.IsLicensed;

                // Vista is set whether or not the VA component is licensed, so this mode can be
                // stored with DEXcom false and Vista true.
                vistaChecked = true;
            }

            // The warning is shown, and both flags are written, only when at least one differs
            // from its stored value; re-saving the same mode changes nothing.
            if (dicomChecked != DEXISPreferences.PatientAdministration.DEXcom || vistaChecked != DEXISPreferences.DicomPacs.Vista)
            {
                MessageBox.Show(Properties.Resources.StringGeneralPreferencesDEXISModeChanged, Properties.Resources.StringWarning);

                DEXISPreferences.PatientAdministration.DEXcom = dicomChecked;
                DEXISPreferences.DicomPacs.Vista = vistaChecked;
            }
        }

        /// <summary>
        /// Sets the specialty button, the mode buttons, the read-only install path and the culture
        /// selection from the current preferences.
        /// </summary>
        private void LoadData()
        {
            // Specialty
            switch (DEXISPreferences.DEXIS.Specialty)
            {
                case IniSections.PracticeSpecialtyEnum.General:
                    SpecialtyGeneral.Checked = true;
                    break;
                case IniSections.PracticeSpecialtyEnum.Perio:
                    SpecialtyPerio.Checked = true;
                    break;
                case IniSections.PracticeSpecialtyEnum.Endo:
                    SpecialtyEndo.Checked = true;
                    break;
                // Any specialty value other than the three handled falls back to General.
                default:
                    SpecialtyGeneral.Checked = true;
                    break;
            }

            // Practice Mode
            SetModeButtons();

            // Install Path
            textBoxInstallPath.Text = Application.StartupPath;

            // Culture
            if (comboBoxCulture.Items.Count == 0)
                foreach (var c in Utility.GetInstalledCultures())
                    comboBoxCulture.Items.Add(c);
            // FindStringExact returns -1 when the stored culture is not among the installed ones,
            // which leaves nothing selected; SaveData then stores the default culture. The list is
            // filled only on the first load, so later loads only reselect.
            comboBoxCulture.SelectedIndex = comboBoxCulture.FindStringExact(DEXISPreferences.DEXIS.Culture);
        }

        /// <summary>
        /// Standard is the starting choice, and a DICOM mode is chosen only when stored DEXcom is
        /// true and a component is licensed. For example, with DEXcom true, only VA licensed and
        /// Vista false, both DICOM buttons end up unchecked and Standard stays checked.
        /// </summary>
        private void SetModeButtons()
        {
            // Checking Standard first unchecks the other buttons in the group box, so it remains
            // selected when the branch below checks neither of them.
            ModeButtonStandard.Checked = true;
			var cls = new ComponentLicensingService();
            var dicomComponent = cls.GetComponentDexCom();
            var dicomVaComponent = cls.GetComponentDexComVa();
            cls.TestRegistration(dicomComponent);
            cls.TestRegistration(dicomVaComponent);

            // Buttons for unlicensed components are disabled, so the user cannot pick a mode whose
            // license test failed.
            ModeButtonDicom.Enabled = dicomComponent.IsLicensed;
            ModeButtonVaVista.Enabled = dicomVaComponent.IsLicensed;

            if ((dicomComponent.IsLicensed || dicomVaComponent.IsLicensed) && DEXISPreferences.PatientAdministration.DEXcom)
            {
                // VA/VistA takes priority. DICOM is checked only if it is licensed and VA/VistA
                // was not checked, so at most one of the two is set.
                ModeButtonVaVista.Checked = dicomVaComponent.IsLicensed && DEXISPreferences.DicomPacs.Vista;
                ModeButtonDicom.Checked = dicomComponent.IsLicensed && !ModeButtonVaVista.Checked;
            }

            if (!dicomComponent.IsLicensed && !dicomVaComponent.IsLicensed && DEXISPreferences.PatientAdministration.DEXcom)
            {
                //If both components expired, set DEXcom variable to false
                DEXISPreferences.PatientAdministration.DEXcom = false;
            }
        }

        private void RadioButtonCheckedChanged(object sender, EventArgs e)
        {
            // Any specialty or mode change outside loading marks the panel dirty so the host can
            // enable saving.
            if (!_loading) OnIsDirty();
        }

        private void ComboBoxCultureSelectedIndexChanged(object sender, EventArgs e)
        {
            // Culture changes outside loading mark the panel dirty, the same way radio-button
            // changes do.
            if (!_loading) OnIsDirty();
        }

        private void ButtonDEXscreenClick(object sender, EventArgs e)
        {
            new ProcessLauncher().LaunchDexScreen();
        }

        private void ButtonExportSysInfoClick(object sender, EventArgs e)
        {
            // The export dialog is shown only if the report file was written; any exception while
            // collecting or writing just skips the dialog. The out values are not used here.
            bool proceed = true;
            try
            {
                string bios, cpu, memory;
                int deskHeight, deskWidth;
                string disk;
                object dvxVer;
                WriteSysinfoDataToFile(out bios, out cpu, out memory, out deskHeight, out deskWidth, out disk, out dvxVer);
            }
            catch
            {
                proceed = false;
            }
            if (proceed)
            {
                var dlg = new SysInfoExportDialog();
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    dlg.Close();
                }
            }
        }

        private void ButtonPrintSysInfoClick(object sender, EventArgs e)
        {
            string bios, cpu, memory, disk;
            int deskHeight, deskWidth;
            object dvxVer;
            // The report is written before the print dialog opens. On cancel, the file stays on
            // the desktop.
            var filePath = WriteSysinfoDataToFile(out bios, out cpu, out memory, out deskHeight, out deskWidth, out disk, out dvxVer);
            var dlg = new PrintDialog();
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                // Waiting for the print process to exit before deleting keeps the file in place
                // while the job reads it.
                new ProcessLauncher().LaunchPrintFileJob(filePath).WaitForExit();
                File.Delete(filePath);
            }
        }

        /// <summary>
        /// Builds each report section as a string and also returns it through an out parameter. It
        /// writes everything to sysinfo.txt on the desktop and returns that path. Exceptions from
        /// the queries or file writing reach the caller.
        /// </summary>
        private static string WriteSysinfoDataToFile(out string bios, out string cpu, out string memory, out int deskHeight, out int deskWidth, out string disk, out object dvxVer)
        {
            var tempEntry = new StringBuilder();
            var hklm = Registry.LocalMachine;

            // Get the display info
            deskHeight = Screen.PrimaryScreen.Bounds.Height;
            deskWidth = Screen.PrimaryScreen.Bounds.Width;

            // Do DirectX version now since we are accessing the registry
            var regKey = Registry.LocalMachine;

            // Get BIOS Information
            var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_BIOS");
            var results = searcher.Get();
            // Each BIOS object appends "Version Description"; several objects would run together
            // with no separator.
            foreach (var result in results)
            {
                tempEntry.Append(result.GetPropertyValue("Version").ToString());
                tempEntry.Append(" ");
                tempEntry.Append(result.GetPropertyValue("Description").ToString());
            }
            bios = tempEntry.ToString();

            // Now for CPU Type
            tempEntry = new StringBuilder();
            // hklm is replaced by the processor 0 key. If that key is missing, cpu is only the
            // three-space separator.
            hklm = hklm.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0");
            if (hklm != null)
            {
                tempEntry.Append((string)hklm.GetValue("Identifier"));
            }

            tempEntry.Append("   ");

            if (hklm != null)
            {
                tempEntry.Append((string)hklm.GetValue("VendorIdentifier"));
            }
            cpu = tempEntry.ToString();

            // Now for Memory
            tempEntry = new StringBuilder();
            searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");

            string OsCaption = null;
            // Only the caption of the last returned object is kept.
            foreach (ManagementObject result in searcher.Get())
            {
                OsCaption = result["Caption"].ToString();
            }

            foreach (ManagementObject mo in searcher.Get())
            {
                // The reported values are divided by 1024 with integer division and labeled MB.
                // For example, 8388608 becomes 8192.
                int Total = ((int)Convert.ToInt32(mo.GetPropertyValue("TotalVisibleMemorySize")) / 1024);
                int Free = ((int)Convert.ToInt32(mo.GetPropertyValue("FreePhysicalMemory")) / 1024);

                tempEntry.Append(Total + " MB " );
                tempEntry.Append("(" + Free + " MB free)");
            }
            memory = tempEntry.ToString();

            // Now for DirectX
            tempEntry = new StringBuilder();
            regKey = regKey.OpenSubKey(@"SOFTWARE\Microsoft\DirectX");
            // A missing DirectX key leaves dvxVer null, which prints as nothing after its label.
            dvxVer = regKey == null ? null : regKey.GetValue("Version");

            // Now do the disks...
            DriveInfo[] allDrives = DriveInfo.GetDrives();

            foreach (DriveInfo item in allDrives)
            {
                // Only ready fixed drives report sizes. The drive name runs straight into the
                // size, so a 10737418240-byte drive gives "C:10240 MB". Convert.ToInt32 rounds the
                // decimal megabytes.
                if (item.DriveType.ToString() == "Fixed" && item.IsReady)
                {
                    decimal tmp1 = Convert.ToDecimal(item.TotalSize) / 1048576;
                    decimal tmp2 = Convert.ToDecimal(item.AvailableFreeSpace) / 1048576;

                    tempEntry.Append(item.Name.TrimEnd('\\'));
                    tempEntry.Append(Convert.ToInt32(tmp1) + " MB");
                    tempEntry.Append("  (" + Convert.ToInt32(tmp2) + " MB Free)" + Environment.NewLine);
                }
                // CD-ROM drives are listed whether or not they are ready, indented by 22 spaces,
                // with an inserted or not-inserted note.
                if (item.DriveType.ToString() == "CDRom")
                {
                    tempEntry.Append("                      " + item.Name.TrimEnd('\\'));
                    tempEntry.Append(" CD-ROM");

                    if (item.IsReady)
                    {
                        tempEntry.Append("  DISK Inserted" + Environment.NewLine);
                    }
                    else
                    {
                        tempEntry.Append("  Not Inserted" + Environment.NewLine);
                    }
                }
            }
            disk = tempEntry.ToString();

            int saveImageCount = 0;
            int tempImageCount = 0;
            int xrayCount = 0;

            // Xray images count as intra-oral X-rays, ExtraoralXray as pans, and Photo or
            // Extension as color pictures; other categories are not counted.
            foreach (var img in DexBusinessObjects.NarrowDexImage.GetAllImages())
            {
                if (img.ImageCategory == DataLayer.ImageCategory.Xray) xrayCount++;
                if (img.ImageCategory == DataLayer.ImageCategory.ExtraoralXray) saveImageCount++;
                if (img.ImageCategory == DataLayer.ImageCategory.Photo || img.ImageCategory == DataLayer.ImageCategory.Extension) tempImageCount++;
            }

            // Write the data to text file on desktop
            var stylesheetFolder = Path.GetDirectoryName(Application.ExecutablePath);
            var targetFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "sysinfo.txt");
            // Opening with append false overwrites any earlier report.
            var file = new StreamWriter(targetFile, false);
            try
            {
                file.WriteLine(Properties.Resources.GeneralPanel_WriteSysinfoDataToFile_Practice + DEXISPreferences.PatientAdministration.PracticeName + "  " + DEXISPreferences.PatientAdministration.PracticePhoneNumber);
                file.WriteLine(Properties.Resources.GeneralPanel_WriteSysinfoDataToFile_Date + DateTime.Now.ToShortDateString());
                file.WriteLine(Properties.Resources.GeneralPanel_WriteSysinfoDataToFile_Workstation + Environment.MachineName);

                file.WriteLine("-----------------------------------------------------------------------");

                file.WriteLine(Properties.Resources.GeneralPanel_WriteSysinfoDataToFile_Windows + Environment.Version + "  " + OsCaption);
                file.WriteLine(Properties.Resources.GeneralPanel_WriteSysinfoDataToFile_BIOS + bios);
                file.WriteLine(Properties.Resources.GeneralPanel_WriteSysinfoDataToFile_CPU + cpu);
                file.WriteLine(Properties.Resources.GeneralPanel_WriteSysinfoDataToFile_Memory + memory);
                file.WriteLine(Properties.Resources.GeneralPanel_WriteSysinfoDataToFile_Display + deskWidth + " X " + deskHeight);
                file.WriteLine(Properties.Resources.GeneralPanel_WriteSysinfoDataToFile_DirectX + dvxVer);
                file.WriteLine(Properties.Resources.GeneralPanel_WriteSysinfoDataToFile_Disk + disk);

                file.WriteLine("-----------------------------------------------------------------------");
                // A failure while listing executable versions is ignored, so the settings and
                // counts below are still written.
                try
                {
                    if (stylesheetFolder != null)
                    {
                        // Each executable in the application folder gets its name, file version
                        // and creation date.
                        var files = Directory.GetFiles(stylesheetFolder, "*.exe");
                        foreach (var f in files)
                        {
                            var fi = new FileInfo(f);
                            var fviFileVersionInfo = FileVersionInfo.GetVersionInfo(f);
                            // PadRight(33) aligns versions into one column, e.g. "SYDAVIA:"
                            // padded to 33 characters.
                            file.WriteLine(((Path.GetFileNameWithoutExtension(stylesheetFolder + f) + ":").PadRight(33)) +
                                           fviFileVersionInfo.FileVersion + " (" + fi.CreationTime.ToShortDateString() + ")");
                        }
                    }

                    file.WriteLine("-----------------------------------------------------------------------");
                }
                catch
                {
                    //ignored
                }

                foreach (var setting in DexBusinessObjects.DexLayer.DefaultFactory.Settings)
                {
                    // The key plus its colon is left-aligned in a 22-character column before the
                    // value.
                    file.WriteLine("{0,-22}{1}", setting.Key + ":", setting.Value);
                }

                file.WriteLine(Properties.Resources.GeneralPanel_WriteSysinfoDataToFile_Folders_software_in_0_data_in_1, stylesheetFolder, DEXISPreferences.Data.DataDirectory);
                file.WriteLine(Properties.Resources.GeneralPanel_WriteSysinfoDataToFile_Data_0__patients, DexBusinessObjects.DexPatient.GetPatientCount(true));
                // The three counts from the image loop fill the placeholders in order: intra-oral
                // X-rays, pans, color pictures.
                file.WriteLine(Properties.Resources.GeneralPanel_WriteSysinfoDataToFile_0_intra_oral_X_rays_1_pans_2_color_pictures, xrayCount, saveImageCount, tempImageCount);
                file.Close();
            }
            finally
            {
                // The finally block releases the file handle even when a write throws partway
                // through the report.
                if (file != null) file.Dispose();
            }
            // Both button handlers use this path: the export path shows the dialog after it, and
            // the print path deletes the file after printing.
            return targetFile;
        }
    }
}
