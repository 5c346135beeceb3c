/*
 * Exposes the "Print" section of the preferences file as typed properties, each reading or writing
 * one key through the base class's ReadIniValue and WriteIniValue. The settings attributes give
 * each key a default value.
 */
using System;
using System.Configuration;
using System.Drawing.Printing;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
    #region -- PrintSection --
    public class PrintSection : IniSectionBase
    {
        #region -- IniSectionBase Overrides --
        protected override string SectionName
        {
            get
            {
                return "Print";
            }
        }
        #endregion -- IniSectionBase Overrides --

        #region -- Public interface --
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public String PrinterName
        {
            get
            {
                // The key string must match the one used by the setter below, or reads and writes
                // would land on different keys.
                return (String)ReadIniValue("PrinterName");
            }
            set
            {
                WriteIniValue("PrinterName", value);
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("50, 50, 50, 50")]
        public Margins Margins
        {
            get
            {
                return (Margins)ReadIniValue("Margins");
            }
            set
            {
                WriteIniValue("Margins", value);
            }
        }
        #endregion -- Public interface --
    }
    #endregion -- PrintSection --
}
