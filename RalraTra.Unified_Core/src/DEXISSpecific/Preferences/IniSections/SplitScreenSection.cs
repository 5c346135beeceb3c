/*
 * Exposes the "Split Screen" preference section's window bounds and window state as typed
 * properties, reading and writing each by key through the base class's ReadIniValue and
 * WriteIniValue. The section name given here decides which section those calls use.
 */
namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
    /// <summary>
    /// Preferences for Split Screen
    /// </summary>
    public class SplitScreenSection : IniSectionBase
    {
        protected override string SectionName
        {
            get
            {
                return "Split Screen";
            }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("0,0,0,0")]
        public System.Drawing.Rectangle Bounds
        {
            get
            {
                // The stored object is cast directly, so ReadIniValue must return a boxed
                // Rectangle here, or the getter throws InvalidCastException.
                return (System.Drawing.Rectangle)(this.ReadIniValue("Bounds"));
            }
            set
            {
                WriteIniValue("Bounds", value);
            }
        }

        [System.Configuration.UserScopedSetting()]
        [System.Configuration.DefaultSettingValue("Normal")]
        public System.Windows.Forms.FormWindowState WindowState
        {
            get
            {
                return (System.Windows.Forms.FormWindowState)(this.ReadIniValue("WindowState"));
            }
            set
            {
                this.WriteIniValue("WindowState", value);
            }
        }
    }
}
