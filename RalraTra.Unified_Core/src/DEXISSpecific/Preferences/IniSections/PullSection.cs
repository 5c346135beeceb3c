/*
 * Exposes four per-user window and brush settings for the "Pull" section of an INI-backed
 * preference store, reading and writing each value by its own key through the base class. Each
 * getter casts the object returned by ReadIniValue straight to the property type, so the stored
 * value must already be of that type or the cast throws.
 */
using System.Drawing;
using System.Configuration;
using System.Windows.Forms;
using static RalraTra.Unified_Core.DIOViewer;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
    public class PullSection: IniSectionBase
    {
        #region Overridden Properties

        /// <summary>
        /// Section name the base class pairs with each key below; changing it moves all four
        /// settings to a different section.
        /// </summary>
        protected override string SectionName
        {
            get { return @"Pull"; }
        }

        #endregion
        #region Properties

        /// <summary>
        /// The default "0,0,0,0" is an empty rectangle at the origin.
        /// </summary>
        [DefaultSettingValue(@"0,0,0,0")]
        [UserScopedSettingAttribute()]
        public Rectangle Bounds
        {
            get { return (Rectangle)ReadIniValue(@"Bounds"); }
            set { WriteIniValue(@"Bounds", value); }
        }

        [UserScopedSettingAttribute()]
        [DefaultSettingValue(@"Normal")]
        public FormWindowState WindowState
        {
            get { return (FormWindowState)ReadIniValue(@"WindowState"); }
            set { WriteIniValue(@"WindowState", value); }
        }

        [DefaultSettingValue(@"Diamond")]
        [UserScopedSettingAttribute()]
        public BrushTypes BrushType
        {
            get { return (BrushTypes)ReadIniValue(@"BrushType"); }
            set { WriteIniValue(@"BrushType", value); }
        }

        [UserScopedSettingAttribute()]
        [DefaultSettingValue(@"Size5")]
        public BrushSizes BrushSize
        {
            get { return (BrushSizes)ReadIniValue(@"BrushSize"); }
            set { WriteIniValue(@"BrushSize", value); }
        }

        #endregion
    }
}
