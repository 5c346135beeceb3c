/*
 * Resolves the Desktop folder from the SOFTWARE section of dexwrt.ini with a two-file fallback.
 * Desktop reads its key from the dexwrt.ini beside DEXISPreferences.ApplicationIniFile; if that is
 * empty, DefaultQueueFolder reads the same key from dexwrt.ini in the startup folder, and if that
 * is also empty returns a Queue folder under local application data. The value has no setter.
 */
using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections {
    public class DexwriteSection : IniSectionBase {
        #region Properties
        public static string DexwrtIni {
            get { return "dexwrt.ini"; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string Desktop {
            get {
                var result = (string)ReadIniValue("Desktop", Path.Combine(Path.GetDirectoryName(DEXISPreferences.ApplicationIniFile), DexwrtIni));
                // A null result is not string.Empty, so it is returned rather than falling back.
                if (result != string.Empty) {
                    return result;
                }
                else {
                    return DefaultQueueFolder;
                }
            }
        }

        protected override string SectionName {
            get { return "SOFTWARE"; }
        }
        #endregion Properties

        private string DefaultQueueFolder
        {
            get {
                var result = (string)ReadIniValue("Desktop", Path.Combine(Application.StartupPath, DexwrtIni));
                if (result != string.Empty) {
                    return result;
                }
                else {
                    string localApplicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    return Path.Combine(localApplicationDataFolder, "Queue");
                }
            }
        }
    }
}
