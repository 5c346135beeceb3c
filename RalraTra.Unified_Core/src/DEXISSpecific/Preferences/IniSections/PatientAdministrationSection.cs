/*
 * Reads and writes practice details, folder paths, patient-id and start-up mode choices in the
 * "Patient Administration" INI section. Each property is a thin wrapper: the getter casts the
 * object ReadIniValue returns for a key spelled like the property, and the setter passes the value
 * to WriteIniValue under that key. The DefaultSettingValue text therefore has to convert to the
 * property's type.
 */
using System;
using System.Configuration;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
    /// <summary>
    /// Practice data, folders and start-up choices, stored in the "Patient Administration" INI section.
    /// </summary>
    public class PatientAdministrationSection : IniSectionBase
    {
        /// <summary>
        /// Every key below lives in this section; changing the text leaves values saved under the
        /// old name unread.
        /// </summary>
        protected override string SectionName
        {
            get { return "Patient Administration"; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool HidePatientList
        {
            // The unboxing cast throws if ReadIniValue returns null or a value that is not a bool.
            get { return (bool)ReadIniValue("HidePatientList"); }
            set { WriteIniValue("HidePatientList", value); }
        }

        /// <summary>
        /// Unlike the user-scoped settings around it, this and the other folder, practice and flag
        /// settings carry only DefaultSettingValue, without UserScopedSetting.
        /// </summary>
        [DefaultSettingValue("")]
        public string CommFolder
        {
            get { return (string)ReadIniValue("CommFolder"); }
            set { WriteIniValue("CommFolder", value); }
        }

        /// <summary>
        /// Empty means the Smile Library folder under the application folder.
        /// </summary>
        [DefaultSettingValue("")]
        public string SmileLibraryFolder
        {
            get { return (string)ReadIniValue("SmileLibraryFolder"); }
            set { WriteIniValue("SmileLibraryFolder", value); }
        }

        /// <summary>
        /// The default is the literal text DataPath\Temp; the getter itself does no substitution on
        /// the string it receives.
        /// </summary>
        [DefaultSettingValue("DataPath\\Temp")]
        public string TempFolder
        {
            get { return (string)ReadIniValue("TempFolder"); }
            set { WriteIniValue("TempFolder", value); }
        }

        [DefaultSettingValue("DataPath\\Recycle")]
        public string RecycleFolder
        {
            get { return (string)ReadIniValue("RecycleFolder"); }
            set { WriteIniValue("RecycleFolder", value); }
        }

        [DefaultSettingValue("True")]
        public bool PatientIdAutomatic
        {
            get { return (bool)ReadIniValue("PatientIdAutomatic"); }
            set { WriteIniValue("PatientIdAutomatic", value); }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool InitialXrayModeMouth
        {
            get { return (bool)ReadIniValue("InitialXrayModeMouth"); }
            set { WriteIniValue("InitialXrayModeMouth", value); }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool InitialColorModeMouth
        {
            get { return (bool)ReadIniValue("InitialColorModeMouth"); }
            set { WriteIniValue("InitialColorModeMouth", value); }
        }

        /// <summary>
        /// The default must spell a SYDAVIALaunchMode member; IntraoralGray is that enum's first
        /// member, value zero.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("IntraoralGray")]
        public SYDAVIALaunchMode InitialDEXISLaunchMode
        {
            get { return (SYDAVIALaunchMode)ReadIniValue("InitialDEXISLaunchMode"); }
            set { WriteIniValue("InitialDEXISLaunchMode", value); }
        }

        [DefaultSettingValue("")]
        public string PracticeName
        {
            get { return (string)ReadIniValue("PracticeName"); }
            set { WriteIniValue("PracticeName", value); }
        }

        [DefaultSettingValue("")]
        public string PracticePhoneNumber
        {
            get { return (string)ReadIniValue("PracticePhoneNumber"); }
            set { WriteIniValue("PracticePhoneNumber", value); }
        }

        /// <summary>
        /// DICOM mode: on only while a DICOM component is licensed.
        /// </summary>
        [DefaultSettingValue("False")]
        public bool DEXcom
        {
            // The getter and setter only store the flag; neither checks a license.
            get { return (bool)ReadIniValue("DEXcom"); }
            set { WriteIniValue("DEXcom", value); }
        }

        [DefaultSettingValue("False")]
        public bool DentrixExists
        {
            get { return (bool)ReadIniValue("DentrixExists"); }
            set { WriteIniValue("DentrixExists", value); }
        }
    }
}
