using System.Configuration;
using System.Drawing;
using System.Windows.Forms;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
    /// <summary>
    /// Class for the Digital Camera Acquisition Form.
    /// </summary>
    public class DigitalCameraAcquisitionSection : IniSectionBase
    {
        /// <summary>
        /// Gets or sets the size of the window.
        /// </summary>
        /// <value>The size of the Digital Camera Acquisition Window.</value>
        [UserScopedSetting]
        [DefaultSettingValue("0,0,0,0")]
        public Rectangle Bounds
        {
            // The cast expects the stored value to be a Rectangle. The default of 0,0,0,0 gives an
            // empty rectangle at the origin.
            get { return (Rectangle)ReadIniValue("Bounds"); }
            set { WriteIniValue("Bounds", value); }
        }

        /// <summary>
        /// Gets or sets the state of the window.
        /// </summary>
        /// <value>Current state of the window</value>
        [UserScopedSetting]
        [DefaultSettingValue("Normal")]
        public FormWindowState WindowState
        {
            // The stored value must convert to FormWindowState. The default is Normal.
            get { return (FormWindowState)ReadIniValue("WindowState"); }
            set { WriteIniValue("WindowState", value); }
        }
        
        /// <summary>
        /// Gets or sets the digital camera device.
        /// </summary>
        /// <value>The digital camera device.</value>        
        [UserScopedSetting]
        [DefaultSettingValue("No Device")]
        public string DigitalCameraDevice
        {
            // "No Device" is the default text when no camera has been chosen, so code that tests
            // for a device must treat this string as none.
            get { return (string)ReadIniValue("DigitalCameraDevice"); }
            set { WriteIniValue("DigitalCameraDevice", value); }
        }

        /// <summary>
        /// Gets or sets the memory card folder.
        /// Identify the most recent memory card folder user used
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string MemoryCardFolder
        {
            // The default is an empty string, meaning no folder has been remembered yet.
            get { return (string)ReadIniValue("MemoryCardFolder"); }
            set { WriteIniValue("MemoryCardFolder", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether frame rejection is enabled.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int FrameRemoval
        {
            // The setting is an int, although the summary describes an on/off value. The default
            // is 0.
            get { return (int)ReadIniValue("FrameRemoval"); }
            set { WriteIniValue("FrameRemoval", value); }
        }

        /// <summary>
        /// Gets the section name.
        /// </summary>
        /// <value>The name of the section.</value>
        protected override string SectionName
        {
            // Every key above is read and written under this section name, so renaming it orphans
            // saved values.
            get { return "Digital Camera Acquisition"; }
        }
    }
}
