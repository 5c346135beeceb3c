/*
 * Persists the Smile Library window's state and bounds, plus its selection and copy-reshape brush
 * choices, as keys of the "Smile Library" INI section. Each property passes its own name to the
 * base class as the key, and the base class converts the text with the property type's converter.
 * All of them are user-scoped, so writes land in the user file, and reads prefer that file once a
 * key exists there.
 */
using System.Drawing;
using System.Windows.Forms;
using static RalraTra.Unified_Core.DIOViewer;
using System.Configuration;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
    public class SmileLibrarySection : IniSectionBase
    {
        
        [UserScopedSetting]
        [DefaultSettingValue(@"Normal")]
        public FormWindowState WindowState
        {
            get { return (FormWindowState)ReadIniValue("WindowState"); }
            set { WriteIniValue("WindowState", value); }
        }

        /// <summary>
        /// The Rectangle converter parses this as X, Y, width and height, so the default is an
        /// empty rectangle at the origin.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue(@"0,0,0,0")]
        
        public Rectangle Bounds
        {
            get { return (Rectangle)ReadIniValue("Bounds"); }
            set { WriteIniValue("Bounds", value); }
        }

        /// <summary>
        /// Enum defaults are member names, parsed by the enum converter; a stored name that no
        /// longer parses falls back to this default.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue(@"RectangleSelection")]
        public SelectionModes SelectionMode
        {
            get { return (SelectionModes)ReadIniValue("SelectionMode"); }
            set { WriteIniValue("SelectionMode", value); }
        }

        [UserScopedSetting]
        [DefaultSettingValue(@"Diamond")]
        public BrushTypes SelectionBrushType
        {
            get { return (BrushTypes)ReadIniValue("SelectionBrushType"); }
            set { WriteIniValue("SelectionBrushType", value); }
        }

        [UserScopedSetting]
        [DefaultSettingValue(@"Size5")]
        public BrushSizes SelectionBrushSize
        {
            get { return (BrushSizes)ReadIniValue("SelectionBrushSize"); }
            set { WriteIniValue("SelectionBrushSize", value); }
        }

        [UserScopedSetting]
        [DefaultSettingValue(@"Diamond")]
        public BrushTypes CopyReshapeBrushType
        {
            get { return (BrushTypes)ReadIniValue("CopyReshapeBrushType"); }
            set { WriteIniValue("CopyReshapeBrushType", value); }
        }

        [UserScopedSetting]
        [DefaultSettingValue(@"Size5")]
        public BrushSizes CopyReshapeBrushSize
        {
            get { return (BrushSizes)ReadIniValue("CopyReshapeBrushSize"); }
            set { WriteIniValue("CopyReshapeBrushSize", value); }
        }

        protected override string SectionName
        {
            get { return "Smile Library"; }
        }
    }
}
