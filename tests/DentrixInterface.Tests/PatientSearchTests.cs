/*
 * Tests patient lookup. CreatePatientOps picks a reader for a version over the patient file copied
 * next to the test assembly, and FindPatient takes the names and uid through SearchData.
 * FindResult reports how a patient was found: uid and name agree, uid found but name differs,
 * found by name when the uid is unknown, not found, or error. The data-driven tests run once for
 * each reader version with the same expectations, apart from how the social security number is
 * formatted. The accessor types reach the factory's version parsing and the first-name list's
 * private dictionary, and the qt alias supplies PrivateObject.
 */
extern alias qt;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.DentrixInterface;
using Version = RalraTra.DentrixInterface.DentrixReaderFactory.DentrixVersion;

namespace DentrixInterface.Tests
{
    /// <summary>
    /// Patient search by uid and by name in the G4 patient file and the G5 database of
    /// stubs/PracticeData (the G5 data source comes from stubs/PracticeData/setup-odbc.sh).
    /// </summary>
    [TestClass]
    public class PatientSearchTests
    {
        private const string JohnUid = "6F1C2A34-0B5E-4C3D-9A7E-1D2C3B4A5F60";
        private const string UnknownUid = "00000000-0000-4000-8000-000000000000";

        /// <summary>
        /// A fixed search request passed to FindPatient; a middle initial of '\0' is used where no
        /// initial is given.
        /// </summary>
        private class SearchData : IPatientSearchData
        {
            public SearchData(string uid, string firstName, char middleInitial, string lastName)
            {
                Uid = uid;
                FirstName = firstName;
                MiddleInitial = middleInitial;
                LastName = lastName;
            }

            public string Uid { get; private set; }
            public string FirstName { get; private set; }
            public char MiddleInitial { get; private set; }
            public string LastName { get; private set; }
        }

        private static string PatientFile(string name = "PAT_DAT.DAT")
        {
            return Path.Combine(Path.GetDirectoryName(typeof(PatientSearchTests).Assembly.Location), "PracticeData", name);
        }

        /// <summary>
        /// Creates a new reader over the patient file for each search.
        /// </summary>
        private static DentrixPatientResult Find(Version version, string uid, string first, char middle, string last)
        {
            return DentrixReaderFactory.CreatePatientOps(version, PatientFile()).FindPatient(new SearchData(uid, first, middle, last));
        }

        /// <summary>
        /// The G4 reader returns the number with dashes; the G5 reader returns plain digits.
        /// </summary>
        [TestMethod]
        [DataRow(Version.G4, "123-45-6789")]
        [DataRow(Version.G5, "012345678")]
        public void FindsPatientByUid(Version version, string ssn)
        {
            // Names given in a different case from the stored ones still give Success, so names
            // are compared without regard to case.
            DentrixPatientResult result = Find(version, JohnUid, "JOHN", 'q', "smith");
            Assert.AreEqual(FindResult.Success, result.Result);
            Assert.AreEqual("101", result.PatientData.Id);
            Assert.AreEqual("1970-01-02", result.PatientData.Dob);
            Assert.AreEqual(ssn, result.PatientData.Ssn);
            Assert.AreEqual("DDS1", result.PatientData.DentistId);

            // The uid finds the patient but "Jon" differs from the stored name; the result still
            // carries the stored "John".
            result = Find(version, JohnUid, "Jon", 'Q', "Smith");
            Assert.AreEqual(FindResult.SuccessPatientNotMatched, result.Result);
            Assert.AreEqual("John", result.PatientData.FirstName);
        }

        [TestMethod]
        [DataRow(Version.G4)]
        [DataRow(Version.G5)]
        public void FindsPatientByNameWhenUidIsUnknown(Version version)
        {
            Assert.AreEqual("102", Find(version, UnknownUid, "Mary", '\0', "Doe").PatientData.Id);
            // An empty uid also falls back to the name search.
            Assert.AreEqual("104", Find(version, string.Empty, "Bob", 'B', "Brown").PatientData.Id);
            // Without the initial, first and last name must name one patient.
            DentrixPatientResult result = Find(version, UnknownUid, "mary", 'X', "DOE");
            // With 'X' as the initial, the match rests on first and last name alone, and only one
            // Mary Doe is found.
            Assert.AreEqual(FindResult.SuccessUidNotFound, result.Result);
            Assert.AreEqual("102", result.PatientData.Id);

            // Bob B Brown is found, yet initial C is not found, so here first and last name alone
            // do not settle the patient.
            Assert.AreEqual(FindResult.PatientNotInDatabase, Find(version, UnknownUid, "Bob", 'C', "Brown").Result);
            Assert.AreEqual(FindResult.PatientNotInDatabase, Find(version, UnknownUid, "Ann", '\0', "Nobody").Result);
        }

        [TestMethod]
        public void MissingPatientFileIsAnError()
        {
            DentrixPatientOps ops = DentrixReaderFactory.CreatePatientOps(Version.G4, PatientFile("MISSING.DAT"));
            // A missing file does not fail when the reader is created; it shows up as Error in
            // FindPatient's result.
            Assert.AreEqual(FindResult.Error, ops.FindPatient(new SearchData(JohnUid, "John", 'Q', "Smith")).Result);
        }

        [TestMethod]
        public void InstalledVersionChoosesTheReader()
        {
            // DetermineVersion trims the text and ignores case; G5 and later map to the G5 reader,
            // G3 and other text give Unknown, and empty text gives None.
            Assert.AreEqual(Version.G4, DentrixReaderFactory_Accessor.DetermineVersion("G4"));
            Assert.AreEqual(Version.G5, DentrixReaderFactory_Accessor.DetermineVersion(" g5.2 "));
            Assert.AreEqual(Version.G5, DentrixReaderFactory_Accessor.DetermineVersion("G6"));
            Assert.AreEqual(Version.Unknown, DentrixReaderFactory_Accessor.DetermineVersion("G3"));
            Assert.AreEqual(Version.Unknown, DentrixReaderFactory_Accessor.DetermineVersion("11.0"));
            Assert.AreEqual(Version.None, DentrixReaderFactory_Accessor.DetermineVersion(string.Empty));
            // Version None gives no reader at all.
            Assert.IsNull(DentrixReaderFactory.CreatePatientOps(Version.None, PatientFile()));
        }

        [TestMethod]
        public void TheFirstNameListAccessorShowsItsLists()
        {
            // PrivateObject creates a new instance of the list's type from its assembly and type
            // names, and the accessor wraps it.
            var list = new FirstNameList_Accessor(new qt::Microsoft.VisualStudio.TestTools.UnitTesting.PrivateObject(FirstNameList_Accessor.ShadowedType.ReferencedType.Assembly.FullName, FirstNameList_Accessor.ShadowedType.ReferencedType.FullName));
            list.Add(Find(Version.G4, JohnUid, "John", 'Q', "Smith").PatientData);
            // The stored first name John is filed under "JOHN", so the list is keyed by upper-case
            // first name.
            Assert.AreEqual("101", list._nameList["JOHN"].Patients.Single().Id);
        }
    }
}
