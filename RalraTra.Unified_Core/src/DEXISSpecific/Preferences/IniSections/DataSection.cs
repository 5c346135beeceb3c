/*
 * Reads and writes two path values in the Data section of the application INI file through Win32
 * private-profile calls; nothing is cached, so every get or set goes to the file.
 */
using System.Text;
using RalraTra.Unified_Core.WinAPI;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
    /// <summary>
    /// Contains application preferences information
    /// </summary>
    public class DataSection : IniSectionBase
    {
        #region Fields
        private const string BackupPathKey = "BackupPath";
        #endregion

        #region Properties
        /// <summary>
        /// Every profile call below uses this section name, so changing it moves both keys.
        /// </summary>
        protected override string SectionName
        {
            get { return "Data"; }
        }

        public string DataDirectory
        {
            set { Kernel32.WritePrivateProfileString(SectionName, DataFolderPathKey, value, ApplicationIniFile); }
            get
            {
                // The 256-character buffer bounds the read, so a longer stored value comes back
                // truncated, and a missing key yields the empty default.
                StringBuilder sbPersistDataValue = new StringBuilder(256);
                Kernel32.GetPrivateProfileString(SectionName, DataFolderPathKey, string.Empty, sbPersistDataValue,
                                                 (uint)sbPersistDataValue.Capacity, ApplicationIniFile);
                return sbPersistDataValue.ToString();
            }
        }

        public string BackupPath
        {
            // Passing null deletes the key, per WritePrivateProfileString.
            set { Kernel32.WritePrivateProfileString(SectionName, BackupPathKey, value, ApplicationIniFile); }
            get
            {
                StringBuilder sbPersistDataValue = new StringBuilder(256);
                Kernel32.GetPrivateProfileString(SectionName, BackupPathKey, string.Empty, sbPersistDataValue,
                                                 (uint)sbPersistDataValue.Capacity, ApplicationIniFile);
                return sbPersistDataValue.ToString();
            }
        }
        #endregion
    }
}
