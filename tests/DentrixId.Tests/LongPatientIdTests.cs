using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using DentrixConverter.DataProvider;
using DentrixConverter.Conversion;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Microsoft.Win32;

namespace DentrixId.Tests
{
    /// <summary>
    /// The converter resolves a long practice patient id through DentrixIDClass, DentrixID.dll
    /// (stubs/native libDentrixID.so), DentrixId and RalraTra.DentrixInterface over the G4 patient file
    /// of stubs/PracticeData, which the practice program's registry settings point at.
    /// The converter's classes are internal, so its form check and its provider are reached by
    /// reflection. Needs LD_LIBRARY_PATH=stubs/native/lib.
    /// </summary>
    [TestClass]
    public class LongPatientIdTests
    {
        private const string SettingsKey = @"SOFTWARE\Dentrix Dental Systems, Inc.\Dentrix\General";
        private const string JohnUid = "6F1C2A34-0B5E-4C3D-9A7E-1D2C3B4A5F60";
        private static readonly Assembly Converter = typeof(ILogger).Assembly;
        private static readonly string DataFolder = Path.Combine(Path.GetDirectoryName(typeof(LongPatientIdTests).Assembly.Location), "PracticeData");

        private class NoLog : ILogger
        {
            public void Log(LogType type, string entry)
            {
            }
        }

        [ClassInitialize]
        public static void PointAtPracticeData(TestContext context)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
                key.SetValue("PATH", DataFolder);
        }

        [ClassCleanup]
        public static void ForgetPracticeData()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SettingsKey, true))
                key.DeleteValue("PATH", false);
        }

        /// <summary>
        /// What ConvertForm does on load: the id library is used only when it opens the patient
        /// file of the Dentrix path.
        /// </summary>
        private static void CheckIdLibrary(string dentrixPath)
        {
            Converter.GetType("DentrixConverter.Misc.Global").GetField("checkDentrixIDDLL").SetValue(null, 0);
            var settings = (ApplicationSettingsBase)Converter.GetType("DentrixConverter.Properties.Settings").GetProperty("Default").GetValue(null);
            settings["DentrixPath"] = dentrixPath;
            using (var form = (IDisposable)Activator.CreateInstance(Converter.GetType("DentrixConverter.ConvertForm"), PracticeManagementSystemEnum.Dentrix))
                form.GetType().GetMethod("DentrixIDDllCheck", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
        }

        /// <summary>
        /// A patient of the practice database as the converter's provider reads it, updated from
        /// the patient file of the Dentrix path.
        /// </summary>
        private static object UpdatePatient(string dentrixPath, string patientId, string last, string first, string middle)
        {
            Type providerType = Converter.GetType("DentrixConverter.DataProvider.SqlReaderPatientDataProvider");
            object provider = Activator.CreateInstance(providerType, string.Empty, Path.Combine(dentrixPath, "PAT_DAT.DAT"), PracticeManagementSystemEnum.Dentrix, new NoLog());
            object patient = Activator.CreateInstance(Converter.GetType("DentrixConverter.DataProvider.DataObject.Patient"));
            Set(patient, "PatientInternalId", 7);
            Set(patient, "PatientId", patientId);
            Set(patient, "LastName", last);
            Set(patient, "FirstName", first);
            Set(patient, "MiddleName", middle);
            providerType.GetMethod("UpdatePatientData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(provider, new[] { patient });
            return patient;
        }

        private static void Set(object target, string name, object value)
        {
            target.GetType().GetProperty(name).SetValue(target, value);
        }

        private static object Get(object target, string name)
        {
            return target.GetType().GetProperty(name).GetValue(target);
        }

        // A library that cannot be loaded makes the form's check ask in a message box.
        [TestMethod, Timeout(60000)]
        public void LongPatientIdIsResolvedFromThePracticeData()
        {
            CheckIdLibrary(DataFolder);
            object patient = UpdatePatient(DataFolder, JohnUid, "Smith", "John", "Quincy");
            Assert.AreEqual("101", Get(patient, "PatientId"));
            Assert.AreEqual("1970-01-02", Get(patient, "Birthday"));
            Assert.AreEqual("123456789", Get(patient, "SocialSecurityNumber"));

            // Renamed in the practice program since: the name found there is taken.
            patient = UpdatePatient(DataFolder, JohnUid, "Smyth", "Jon", string.Empty);
            Assert.AreEqual("101", Get(patient, "PatientId"));
            Assert.AreEqual("Smith John Q", Get(patient, "LastName") + " " + Get(patient, "FirstName") + " " + Get(patient, "MiddleName"));
        }

        [TestMethod, Timeout(60000)]
        public void MissingPatientFileGivesAnOrphanId()
        {
            string noData = Path.Combine(DataFolder, "missing");
            CheckIdLibrary(noData);
            Assert.AreEqual("O_7", Get(UpdatePatient(noData, JohnUid, "Smith", "John", "Q"), "PatientId"));
        }
    }
}
