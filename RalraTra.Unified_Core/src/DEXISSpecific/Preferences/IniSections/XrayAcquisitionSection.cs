/*
 * Maps the "Xray Acquisition" INI section to typed properties, each reading and writing the key
 * named like it through the IniSectionBase helpers and casting the stored object to its type. Two
 * PluginInformation values pick the intra-oral and extra-oral X-ray plug-ins. The rest are device
 * name lists, processing switches and measurement settings, and many of them also carry
 * UserScopedSetting.
 */
using System;
using System.Configuration;
using RalraTra.Unified_Device_Interface;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
    /// <summary>
    /// X-ray sensor and scanner choices and what is done to acquired X-rays, stored in the "Xray Acquisition" INI section.
    /// </summary>
    public class XrayAcquisitionSection : IniSectionBase
    {
        protected override string SectionName
        {
            get { return "Xray Acquisition"; }
        }

        /// <summary>
        /// The default holds the four comma-separated fields of a plug-in entry (name, assembly,
        /// plug-in type, modality): empty name and assembly, and None for type and modality.
        /// </summary>
        [DefaultSettingValue(",,None,None")]
        public PluginInformation IntraoralXrayPlugin
        {
            // The cast throws InvalidCastException if ReadIniValue returns anything but a
            // PluginInformation.
            get { return (PluginInformation)ReadIniValue("IntraoralXrayPlugin"); }
            set { WriteIniValue("IntraoralXrayPlugin", value); }
        }

        [DefaultSettingValue(",,None,None")]
        public PluginInformation ExtraoralXrayPlugin
        {
            get { return (PluginInformation)ReadIniValue("ExtraoralXrayPlugin"); }
            set { WriteIniValue("ExtraoralXrayPlugin", value); }
        }

        /// <summary>
        /// Names of virtual intra-oral devices, separated by ';'.
        /// </summary>
        [DefaultSettingValue("")]
        public string VirtualIntraoralPlugins
        {
            // For example, "Sim A;Sim B" lists two devices, and the empty default lists none.
            get { return (string)ReadIniValue("VirtualIntraoralPlugins"); }
            set { WriteIniValue("VirtualIntraoralPlugins", value); }
        }

        /// <summary>
        /// Names of virtual extra-oral devices, separated by ';'.
        /// </summary>
        [DefaultSettingValue("")]
        public string VirtualExtraoralPlugins
        {
            get { return (string)ReadIniValue("VirtualExtraoralPlugins"); }
            set { WriteIniValue("VirtualExtraoralPlugins", value); }
        }

        [DefaultSettingValue("")]
        public string ScannerDevice
        {
            get { return (string)ReadIniValue("ScannerDevice"); }
            set { WriteIniValue("ScannerDevice", value); }
        }

        /// <summary>
        /// Index of the frame removal choice, 0 to 6.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("0")]
        public int FrameRemoval
        {
            // The property itself does not keep the value within 0 to 6; any int is passed to
            // WriteIniValue.
            get { return (int)ReadIniValue("FrameRemoval"); }
            set { WriteIniValue("FrameRemoval", value); }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool ExtraoralFrameRemoval
        {
            get { return (bool)ReadIniValue("ExtraoralFrameRemoval"); }
            set { WriteIniValue("ExtraoralFrameRemoval", value); }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool CutXrays
        {
            get { return (bool)ReadIniValue("CutXrays"); }
            set { WriteIniValue("CutXrays", value); }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool FlipXrays
        {
            get { return (bool)ReadIniValue("FlipXrays"); }
            set { WriteIniValue("FlipXrays", value); }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool AutoContrastXrays
        {
            get { return (bool)ReadIniValue("AutoContrastXrays"); }
            set { WriteIniValue("AutoContrastXrays", value); }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool UseClassicClearVuMode
        {
            get { return (bool)ReadIniValue("UseClassicClearVuMode"); }
            set { WriteIniValue("UseClassicClearVuMode", value); }
        }

        [DefaultSettingValue("False")]
        public bool ShowAcquisitionFiltersButtons
        {
            get { return (bool)ReadIniValue("ShowAcquisitionFiltersButtons"); }
            set { WriteIniValue("ShowAcquisitionFiltersButtons", value); }
        }

        /// <summary>
        /// Root canal file length in millimetres, 0 to 99.5.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("25")]
        public decimal LengthOfRcFile
        {
            // Held as decimal, so half-millimetre steps such as 24.5 stay exact. As with
            // FrameRemoval, the 0 to 99.5 range is not checked here.
            get { return (decimal)ReadIniValue("LengthOfRcFile"); }
            set { WriteIniValue("LengthOfRcFile", value); }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool RecordSimpleMeasurements
        {
            // These two recording switches default to True, while every other switch in the
            // section defaults to False.
            get { return (bool)ReadIniValue("RecordSimpleMeasurements"); }
            set { WriteIniValue("RecordSimpleMeasurements", value); }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool RecordCanalMeasurements
        {
            get { return (bool)ReadIniValue("RecordCanalMeasurements"); }
            set { WriteIniValue("RecordCanalMeasurements", value); }
        }
    }
}
