/*
 * Exposes four user-scoped settings of the "Whiten Smile" INI section: window bounds, window
 * state, brush type and brush size. Each getter casts the result of the base class's ReadIniValue
 * to its declared type, and each setter passes the value to WriteIniValue.
 */
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using static RalraTra.Unified_Core.DIOViewer;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
    public class WhitenSmileSection : IniSectionBase
    {
        /// <summary>
        /// The default string describes a rectangle whose location and size are all zero.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0,0,0,0")]
        public Rectangle Bounds
        {
            get { return (Rectangle)ReadIniValue(); }
            set { WriteIniValue(value); }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Normal")]
        public FormWindowState WindowState
        {
            get { return (FormWindowState)ReadIniValue(); }
            set { WriteIniValue(value); }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Diamond")]
        public BrushTypes BrushType
        {
            get { return (BrushTypes)ReadIniValue(); }
            set { WriteIniValue(value); }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Size5")]
        public BrushSizes BrushSize
        {
            get { return (BrushSizes)ReadIniValue(); }
            set { WriteIniValue(value); }
        }

        /// <summary>
        /// Selects the INI section that the base class reads and writes for every property above.
        /// </summary>
        protected override string SectionName { get { return "Whiten Smile"; } }
    }
}
