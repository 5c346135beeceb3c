/*
 * Holds application-wide settings: the two ini file paths, which live on IniSectionBase, and one
 * static instance per settings section. Either InitializeIniFilePaths overload sets both paths and
 * creates their folders. The parameterless one puts a shared ini under common application data and
 * a per-user ini under local application data, each in a RalraTra subfolder. SetCulture applies
 * the culture named in the DEXIS section to the current thread. When that culture is not
 * installed, it instead shows a message with the ini value and the property's declared default.
 */
using System;
using System.IO;
using System.Configuration;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;

using RalraTra.Unified_Core.Properties;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
    public static class DEXISPreferences
    {
        /// <summary>
        /// The value is kept in a static member of IniSectionBase rather than here, so this
        /// property and that type share one path.
        /// </summary>
        public static string ApplicationIniFile
        {
            get { return IniSectionBase.ApplicationIniFile; }
            private set { IniSectionBase.ApplicationIniFile = value; }
        }

        public static string UserIniFile
        {
            get { return IniSectionBase.UserIniFile; }
            private set { IniSectionBase.UserIniFile = value; }
        }

        public const string CompanyFolder = "RalraTra";

        /// <summary>
        /// CreateDirectory also makes any missing parent folders, so one call is enough for the
        /// nested company folder.
        /// </summary>
        public static void InitializeIniFilePaths()
        {
            var configFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CompanyFolder);
            if (!Directory.Exists(configFolderPath))
            {
                Directory.CreateDirectory(configFolderPath);
            }

            ApplicationIniFile = Path.Combine(configFolderPath , "DEXIS.ini");


            var userConfigFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CompanyFolder);
            if (!Directory.Exists(userConfigFolderPath))
            {
                Directory.CreateDirectory(userConfigFolderPath);
            }

            UserIniFile = Path.Combine(userConfigFolderPath, "DEXIS_User.ini");
        }


        /// <summary>
        /// Each section is created once, when the class is first used, and shared by the whole
        /// process.
        /// </summary>
        public static IniSections.BlendSection Blend = new BlendSection();
        public static IniSections.CloneSection Clone = new CloneSection();
        public static IniSections.CopyReshapeSection CopyReshape = new CopyReshapeSection();
        public static IniSections.CosmeticHomeSection CosmeticHome = new CosmeticHomeSection();
        public static IniSections.DataSection Data = new DataSection();
        public static IniSections.ComponentLicensingSection Licensing = new ComponentLicensingSection();
        public static IniSections.DEXimplantSection DEXimplant = new DEXimplantSection();
        public static IniSections.DEXISSection DEXIS = new DEXISSection();
        public static IniSections.ExternalApplicationSection ExternalProgram = new ExternalApplicationSection();
        public static IniSections.DigitalCameraAcquisitionSection DigitalCameraAcquisition = new DigitalCameraAcquisitionSection();
        public static IniSections.DrawSection Draw = new DrawSection();
        public static IniSections.PatientAdministrationSection PatientAdministration = new PatientAdministrationSection();
        public static IniSections.PrintSection Print = new PrintSection();
        public static IniSections.DexwriteSection Dexwrite = new DexwriteSection();
        public static IniSections.PullSection Pull = new PullSection();
        public static IniSections.SeriesSection Series = new SeriesSection();
        public static IniSections.SmileLibrarySection SmileLibrary = new SmileLibrarySection();
        public static IniSections.SplitScreenSection SplitScreen = new SplitScreenSection();
        public static IniSections.VideoAcquisitionSection VideoAcquisition = new VideoAcquisitionSection();
        public static IniSections.WhitenSmileSection WhitenSmile = new WhitenSmileSection();
        public static IniSections.XrayAcquisitionSection XrayAcquisition = new XrayAcquisitionSection();
        public static IniSections.DicomPacsSection DicomPacs = new DicomPacsSection();


	    public static void SetCulture()
        {
            // The installed-culture check runs before new CultureInfo, so an unknown name shows a
            // message instead of throwing; on that path the thread cultures are left as they were.
            if (Utility.GetInstalledCultures().Contains(DEXIS.Culture))
            {
                var cultureInfo = new CultureInfo(DEXIS.Culture);
                // Sets both the UI culture, used for resource lookup, and the formatting culture,
                // but only for the calling thread.
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
                Thread.CurrentThread.CurrentCulture = cultureInfo;
            }
            else
            {
                MessageBox.Show(string.Format(Resources.DEXISSection_Culture_Culture_not_supported, DEXIS.Culture, // culture that has been written in dexis.ini
                                                    GetSettingsDefault(typeof(DEXISSection), "Culture") // default value as defined in the .settings file
                                                    )
                    );
            }
        }
        /// <summary>
        /// Unlike the parameterless overload, this one takes full file paths and creates only their
        /// parent folders. Each path is stored before its folder is created.
        /// </summary>
        public static void InitializeIniFilePaths(string applicationIniFile, string userIniFile)
        {
            ApplicationIniFile = applicationIniFile;

            var configFolderPath = Path.GetDirectoryName(applicationIniFile);
            if (!Directory.Exists(configFolderPath))
            {
                Directory.CreateDirectory(configFolderPath);
            }

            UserIniFile = userIniFile;
            var userConfigFolderPath = Path.GetDirectoryName(userIniFile);

            if (!Directory.Exists(userConfigFolderPath))
            {
                Directory.CreateDirectory(userConfigFolderPath);
            }
        }

        // from http://stackoverflow.com/a/4070002
        public static object GetSettingsDefault(Type settingsClassType, string settingName)
        {
            // Reads the DefaultSettingValue attribute declared on the named property. For example,
            // settingName Culture on DEXISSection returns the default declared on that property,
            // converted to the property's type.
            var p = settingsClassType.GetProperty(settingName);

            var d = (DefaultSettingValueAttribute)p.GetCustomAttributes(typeof(DefaultSettingValueAttribute), false)[0];
            
            var ds = d.Value;
            // The AppStartupPath token is replaced with the running executable's folder before
            // conversion, so a default of AppStartupPath followed by a subfolder becomes a path
            // under the startup folder.
            if (ds.Contains("AppStartupPath")) ds = ds.Replace("AppStartupPath", Application.StartupPath);
            // The type converter turns the attribute's string into the property's own type, so a
            // bool property yields a bool rather than text.
            return (TypeDescriptor.GetConverter(p.PropertyType).ConvertFromString(ds));
        }

    }
}
