/*
 * Reads and writes per-plug-in settings in the application INI file through the Win32 private
 * profile calls, one section per plug-in. Every public method funnels into Read or Write, which
 * build the section name from the PluginInformation type converter. Two entries that convert to
 * the same text therefore share one section.
 */
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;

using RalraTra.Unified_Core.WinAPI;
using RalraTra.Unified_Device_Interface;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
    /// <summary>
    /// Settings of one device plug-in entry, kept in the application INI file in a section named
    /// after the entry ("Plugin Name,Assembly,PluginType,Modality"): its device configuration, its
    /// acquisition filters (the AcquisitionFilterTools text) and a colour per device mode.
    /// Nothing stored reads as an empty string, or as Color.Empty for a mode colour.
    /// </summary>
    public static class DevicePluginPreferences
    {
        private const string DeviceConfigurationKey = "DeviceConfiguration";
        private const string AcquisitionFiltersKey = "AcquisitionFilters";
        /// <summary>
        /// The trailing space separates prefix and mode: mode "Live" gives the key "DeviceModeColor
        /// Live".
        /// </summary>
        private const string DeviceModeColorKeyPrefix = "DeviceModeColor ";

        public static string ReadPluginDeviceConfiguration(PluginInformation pluginInformation)
        {
            return Read(pluginInformation, DeviceConfigurationKey);
        }

        public static void WritePluginDeviceConfiguration(PluginInformation pluginInformation, string configuration)
        {
            Write(pluginInformation, DeviceConfigurationKey, configuration);
        }

        public static string ReadPluginAcquisitionFilters(PluginInformation pluginInformation)
        {
            return Read(pluginInformation, AcquisitionFiltersKey);
        }

        public static void WritePluginAcquisitionFilters(PluginInformation pluginInformation, string tools)
        {
            Write(pluginInformation, AcquisitionFiltersKey, tools);
        }

        public static Color ReadPluginDeviceModeColor(PluginInformation pluginInformation, string mode)
        {
            var value = Read(pluginInformation, DeviceModeColorKeyPrefix + mode);
            // Empty means nothing is stored. Any other text is parsed with the invariant culture,
            // the same one the writer uses, so a colour reads back whatever the user's list
            // separator is.
            return value.Length == 0
                       ? Color.Empty
                       : (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(null, CultureInfo.InvariantCulture, value);
        }

        public static void WritePluginDeviceModeColor(PluginInformation pluginInformation, string mode, Color color)
        {
            Write(pluginInformation, DeviceModeColorKeyPrefix + mode,
                  TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(null, CultureInfo.InvariantCulture, color));
        }

        private static string SectionName(PluginInformation pluginInformation)
        {
            // The section is "Plugin " followed by the converter's comma-separated text of the
            // entry.
            return "Plugin " + TypeDescriptor.GetConverter(typeof(PluginInformation)).ConvertToString(pluginInformation);
        }

        private static string Read(PluginInformation pluginInformation, string key)
        {
            // A 1024-character buffer, with its capacity passed as the size. A missing key or
            // section gives the empty default.
            var value = new StringBuilder(1024);
            Kernel32.GetPrivateProfileString(SectionName(pluginInformation), key, string.Empty, value, (uint)value.Capacity, DEXISPreferences.ApplicationIniFile);
            return value.ToString();
        }

        private static void Write(PluginInformation pluginInformation, string key, string value)
        {
            // Writes straight to the file, creating the section or key when it is absent.
            Kernel32.WritePrivateProfileString(SectionName(pluginInformation), key, value, DEXISPreferences.ApplicationIniFile);
        }
    }
}
