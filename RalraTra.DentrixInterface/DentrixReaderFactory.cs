using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// Creates the patient search for the installed version of the practice program.
    /// </summary>
    public static class DentrixReaderFactory
    {
        public enum DentrixVersion
        {
            G5,
            G4,
            Unknown,
            None
        }

        // The settings file of the practice program lies in its data folder (the PATH value of its
        // general settings); its name, section and entry are chosen here once.
        private const string SettingsFileName = "Dentrix.ini";
        private const string VersionSection = "General";
        private const string VersionEntry = "Version";

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);

        /// <summary>
        /// The search over the practice data of the installed version; fileName is the G4 patient
        /// file. Null when no known version is installed.
        /// </summary>
        public static DentrixPatientOps CreatePatientOps(string fileName)
        {
            return CreatePatientOps(GetInstalledVersion(), fileName);
        }

        public static DentrixPatientOps CreatePatientOps(DentrixVersion dentrixVer, string fileName)
        {
            return CreateDentrixPatientOps(CreateReader(dentrixVer, fileName));
        }

        public static DentrixVersion GetInstalledVersion()
        {
            return DetermineVersion(GetInstalledVersionString());
        }

        private static string GetInstalledVersionString()
        {
            string dataPath;
            if (!DentrixGeneralSettings.TryReadStringValue("PATH", out dataPath))
                return string.Empty;

            var version = new StringBuilder(64);
            GetPrivateProfileString(VersionSection, VersionEntry, string.Empty, version, (uint)version.Capacity, Path.Combine(dataPath, SettingsFileName));
            return version.ToString();
        }

        private static DentrixPatientOps CreateDentrixPatientOps(IDentrixReader reader)
        {
            return reader == null ? null : new DentrixPatientOps(reader);
        }

        /// <summary>
        /// The version is "G" and the generation, e.g. "G4" or "G5.2"; G5 and later keep the
        /// patients in the database.
        /// </summary>
        private static DentrixVersion DetermineVersion(string versionStr)
        {
            if (string.IsNullOrEmpty(versionStr))
                return DentrixVersion.None;

            string version = versionStr.Trim().ToUpperInvariant();
            int digits = 1;
            while (digits < version.Length && char.IsDigit(version[digits]))
                digits++;

            int generation;
            if (!version.StartsWith("G") || !int.TryParse(version.Substring(1, digits - 1), out generation))
                return DentrixVersion.Unknown;
            if (generation >= 5)
                return DentrixVersion.G5;
            return generation == 4 ? DentrixVersion.G4 : DentrixVersion.Unknown;
        }

        private static IDentrixReader CreateReader(DentrixVersion version, string fileName)
        {
            switch (version)
            {
                case DentrixVersion.G4:
                    return new DentrixG4Reader(fileName);
                case DentrixVersion.G5:
                    return new DentrixG5Reader();
                default:
                    return null;
            }
        }
    }
}
