/*
 * Reads a string value from the practice program's general settings key under the current user or,
 * failing that, the local machine.
 */
using Microsoft.Win32;

namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// The practice program's general settings in the registry (the current user's first).
    /// </summary>
    internal static class DentrixGeneralSettings
    {
        private static string KeyName = @"SOFTWARE\Dentrix Dental Systems, Inc.\Dentrix\General";

        public static bool TryReadStringValue(string valueName, out string versionStr)
        {
            // Only a missing key or a non-string value falls back to the local machine. An empty
            // string under the current user stops there and gives false.
            versionStr = ReadStringValue(Registry.CurrentUser, valueName) ?? ReadStringValue(Registry.LocalMachine, valueName);
            return !string.IsNullOrEmpty(versionStr);
        }

        private static string ReadStringValue(RegistryKey root, string valueName)
        {
            using (RegistryKey key = root.OpenSubKey(KeyName))
                return key == null ? null : key.GetValue(valueName, null) as string;
        }
    }
}
