using RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections {
    /// <summary>
    /// Some digital cameras additionally supply drive letter support to camera folder locations.
    /// </summary>
    public static class DigitalCameraKnownDeviceNames {
        /// <summary>
        /// These names are offered alongside drive letters as camera folder sources.
        /// </summary>
        public const string NoDevice = "No Device";
        public const string MemoryCard = "Memory Card";
    }
}
