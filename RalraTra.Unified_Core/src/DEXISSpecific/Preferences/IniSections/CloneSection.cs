/*
 * Keeps window placement and brush type, size and clone mode in the "Clone" INI section. Each
 * getter casts the object ReadIniValue returns for the named key and each setter passes the value
 * to WriteIniValue under the same key. The brush and mode enums come from DIOViewer through the
 * static using, and the defaults Diamond, Size5 and CloneFromOriginal must name members of those
 * enums, as "Normal" must for FormWindowState.
 */
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using static RalraTra.Unified_Core.DIOViewer;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
    public class CloneSection : IniSectionBase
    {
        [UserScopedSetting()]
        [DefaultSettingValue("0,0,0,0")]
        public Rectangle Bounds {
            get { return (Rectangle) ReadIniValue("Bounds"); }
            set { WriteIniValue("Bounds", value); }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("Normal")]
        public FormWindowState WindowState
        {
            get { return (FormWindowState)ReadIniValue("WindowState"); }
            set { WriteIniValue("WindowState", value); }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("Diamond")]
        public BrushTypes BrushType
        {
            get { return (BrushTypes)ReadIniValue("BrushType"); }
            set { WriteIniValue("BrushType", value); }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("Size5")]
        public BrushSizes BrushSize {
            get { return (BrushSizes) ReadIniValue("BrushSize"); }
            set { WriteIniValue("BrushSize", value); }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("CloneFromOriginal")]
        public CloneModes CloneMode
        {
            get { return (CloneModes) ReadIniValue("CloneMode"); }
            set { WriteIniValue("CloneMode", value); }
        }

        /// <summary>
        /// Section name shared by every key above; changing it leaves earlier saved values unread.
        /// </summary>
        protected override string SectionName {
            get {
                return "Clone";
            }
        }
    }
}
