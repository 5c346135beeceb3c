/*
 * Exposes a window's bounds and window state as user-scoped settings in the "Cosmetic Home" INI
 * section. Each getter casts the value that ReadIniValue returns for its key, and each setter
 * passes the new value to WriteIniValue.
 */
namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
    using System.Configuration;

    public class CosmeticHomeSection : IniSectionBase
    {
        [UserScopedSetting()]
        [DefaultSettingValue("0,0,0,0")]
        public System.Drawing.Rectangle Bounds
        {
            get
            {
                // The explicit cast throws InvalidCastException if the stored value is not a
                // Rectangle.
                return (System.Drawing.Rectangle)this.ReadIniValue("Bounds");
            }
            set
            {
                this.WriteIniValue("Bounds", value);
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("Normal")]
        public System.Windows.Forms.FormWindowState WindowState
        {
            get
            {
                return (System.Windows.Forms.FormWindowState)this.ReadIniValue("WindowState");
            }
            set
            {
                this.WriteIniValue("WindowState", value);
            }
        }

        protected override string SectionName
        {
            get
            {
                return "Cosmetic Home";
            }
        }
    }
}
