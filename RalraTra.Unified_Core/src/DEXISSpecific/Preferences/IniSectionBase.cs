/*
 * Maps the public properties of derived section classes onto keys of one INI section, read and
 * written through the Windows private-profile calls. A property's name is its key. Its
 * DefaultSettingValue attribute supplies the text used when the key is absent. Its
 * UserScopedSetting attribute routes it to the per-user file: reads use that file only if the key
 * is already there, and writes always go there. Values travel as text, converted by the property
 * type's TypeConverter in the invariant culture.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using RalraTra.Unified_Core.WinAPI;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
    public abstract class IniSectionBase
    {
        protected abstract string SectionName { get; }

        /// <summary>
        /// Shared by every section, so both paths must be set for the process before any property
        /// is read or written.
        /// </summary>
        public static string ApplicationIniFile = string.Empty;
        public static string UserIniFile = string.Empty;

        /// <summary>
        /// Tokens that may appear in a default value; when the default is read they are replaced
        /// with the startup folder or the data folder.
        /// </summary>
        public const string ApplicationStartupPathKey = @"AppStartupPath";
        public const string DataFolderPathKey = @"DataPath";

        #region Methods

        /// <summary>
        /// propertyName must name a public property of the runtime type; otherwise GetProperty
        /// returns null and the attribute scan throws.
        /// </summary>
        protected object ReadIniValue([CallerMemberName] string propertyName = null)
        {
            var userOverride = false;
            var pi = GetType().GetProperty(propertyName);
            
            foreach (var attribute in pi.GetCustomAttributes(false))
            {
                if (attribute is UserScopedSettingAttribute)
                    userOverride = true;
            }
            
            if (userOverride && UserOverridePresent(propertyName))
                return ReadIniValue(propertyName, UserIniFile);

            return ReadIniValue(propertyName, ApplicationIniFile);
        }

        private bool UserOverridePresent(string propertyName)
        {
            // Sentinel default: if the call hands it back, the key is absent, so even an empty
            // value stored in the user file counts as an override.
            const string DefaultValue = @"If you got this back the key isn't present";
            var sb = new StringBuilder(256);
            Kernel32.GetPrivateProfileString(SectionName, propertyName, DefaultValue, sb, (uint)sb.Capacity, UserIniFile);
            return string.Compare(DefaultValue, sb.ToString()) != 0;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Debug code builds c herent methds")]
        protected object ReadIniValue(string propertyName, string iniFileName)
        {
            var defaultValue = string.Empty;
            var pi = GetType().GetProperty(propertyName);

            foreach (var attribute in pi.GetCustomAttributes(false))
            {
                if (attribute is DefaultSettingValueAttribute)
                    defaultValue = ((DefaultSettingValueAttribute)attribute).Value;
            }

            // Example: a default of AppStartupPath\Images becomes the startup folder followed by
            // \Images.
            if (defaultValue.Contains(ApplicationStartupPathKey))
                defaultValue = defaultValue.Replace(ApplicationStartupPathKey, Application.StartupPath);

            if (defaultValue.Contains(DataFolderPathKey))
            {
                defaultValue = defaultValue.Replace(DataFolderPathKey, DEXISPreferences.Data.DataDirectory);
            }
            
            var value = new StringBuilder(256);
            Kernel32.GetPrivateProfileString(SectionName, propertyName, defaultValue, value, (uint) value.Capacity, iniFileName);

            // Runs only in debug builds and checks that the default itself converts to the
            // property type.
            try
            {
                Debug.Assert(null != TypeDescriptor.GetConverter(pi.PropertyType).ConvertFromString(null, CultureInfo.InvariantCulture, defaultValue), "Must be able to use the default!");
            }
            catch (Exception e)
            {
                Debug.Fail(e.Message, string.Format("Possible invalid default value \"{0}\"?", defaultValue));
            }

            try
            {
                // A stored value that fails to convert falls through to converting the default
                // below, so the read does not throw.
                return TypeDescriptor.GetConverter(pi.PropertyType).ConvertFromString(null, CultureInfo.InvariantCulture, value.ToString());
            }
            catch (Exception e)
            {
                Debug.Fail(e.Message, string.Format("Possibly corrupted value \"{0}\" in file \"{2}\" section [{1}]?", propertyName, SectionName, iniFileName));
            }

            return TypeDescriptor.GetConverter(pi.PropertyType).ConvertFromString(null, CultureInfo.InvariantCulture, defaultValue);
        }

        protected void WriteIniValue(string propertyName, object value)
        {
            var userOverride = false;
            var pi = GetType().GetProperty(propertyName);

            foreach (var attribute in pi.GetCustomAttributes(false))
            {
                if (attribute is UserScopedSettingAttribute)
                    userOverride = true;
            }

            var strValue = TypeDescriptor.GetConverter(pi.PropertyType).ConvertToString(null, CultureInfo.InvariantCulture, value);
            // User-scoped values are written only to the user file, so UserOverridePresent is true
            // for later reads of that key.
            Kernel32.WritePrivateProfileString(SectionName, propertyName, strValue, userOverride ? UserIniFile : ApplicationIniFile);
        }

        /// <summary>
        /// Writes value under the calling property's name. The name parameter is an object so that
        /// a call with a name and a string value still picks WriteIniValue(string, object).
        /// </summary>
        protected void WriteIniValue(object value, [CallerMemberName] object propertyName = null)
        {
            WriteIniValue((string)propertyName, value);
        }
        #endregion
    }
}
