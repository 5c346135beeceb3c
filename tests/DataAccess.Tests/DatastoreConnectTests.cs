/*
 * Runs the SQL access layer against a SqlStandIn server started once for the class in a fresh
 * temporary folder and stopped, with the folder deleted, after all tests. Each test makes its own
 * database through SqlStandIn, reads the data.config in its folder with LoadDataConfig and
 * connects a SQLDataAccessFactory from those parameters. One test stores a provider, a referrer
 * and a patient and reads each back with names, phone, address and IDs; the other shows that
 * Verify throws on a database holding no datastore.
 */
using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.DataLayer;
using RalraTra.SQLDataAccess;
using Tests.Shared;

namespace DataAccess.Tests
{
    /// <summary>
    /// A data.config points at the SQL stand-in (stubs/SqlServer), which these tests start
    /// themselves under mono on a free loopback port with a temporary data folder; the schema
    /// script shipped with RalraTra.SQLDataAccess creates the datastore.
    /// </summary>
    [TestClass]
    public class DatastoreConnectTests
    {
        private static string _root;

        [ClassInitialize]
        public static void StartServer(TestContext context)
        {
            // A GUID in the folder name keeps separate runs from sharing data.
            _root = Path.Combine(Path.GetTempPath(), "DataAccess.Tests." + Guid.NewGuid().ToString("N"));
            SqlStandIn.Start(Path.Combine(_root, "sql"));
        }

        [ClassCleanup]
        public static void StopServer()
        {
            SqlStandIn.Stop();
            // _root stays null if StartServer never set it, and the delete is then skipped.
            if (_root != null && Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        [TestMethod]
        public void DataConfigConnectsToNewDatastoreAndPeopleRoundTrip()
        {
            SqlStandIn.CreateDatastore("Datastore", Path.Combine(_root, "Datastore"));
            var factory = SQLDataAccessFactory.Connect(LoadDataConfig(Path.Combine(_root, "Datastore")));
            // Verify passes here because CreateDatastore made the datastore; the second test shows
            // it throwing when there is none.
            factory.Verify();

            var provider = ProviderData.CreateAll(factory);
            // Providers and patients are numbered separately: each gets "1" here, and after one
            // patient the patient counter gives "2".
            provider.ExternalId = factory.ProviderAccess.GetNextExternalID();
            provider.PracticeData.PracticeName = "Smile Practice";
            // Names are keyed by type; the PUBLIC entry is the one read back below.
            provider.PracticeData.PersonData.Names[DBName.NameType.PUBLIC] = new DBName { TypeID = DBName.NameType.PUBLIC, FirstName = "Ann", LastName = "Molar" };
            factory.ProviderAccess.AddProvider(provider);

            var referrer = ReferrerData.CreateAll(factory);
            referrer.ExternalId = "R7";
            referrer.PracticeData.LicenseNum = "L-42";
            referrer.PracticeData.PersonData.PhoneNumbers["Work"] = "555-0100";
            factory.ReferrerAccess.AddReferrer(referrer);

            var patient = PatientData.CreateAll(factory);
            patient.ExternalId = factory.PatientAccess.GetNextExternalID();
            // 29 February of a leap year checks that the date survives the round trip unchanged.
            patient.DateOfBirth = new DBDate(1980, 2, 29);
            patient.Sex = false;
            // The patient is linked to the provider by the provider's person ID, which must come
            // back unchanged.
            patient.DefaultProviderId = provider.PracticeData.PersonData.Id;
            patient.PersonData.Names[DBName.NameType.PUBLIC] = new DBName { TypeID = DBName.NameType.PUBLIC, FirstName = "Bo", LastName = "Bite" };
            patient.PersonData.Addresses["Home"] = new DBAddress { StreetAddressLine1 = "1 Main St", City = "Springfield" };
            factory.PatientAccess.AddPatient(patient);

            ProviderData readProvider = factory.ProviderAccess.GetProviderByID(provider.PracticeData.PersonData.Id, PersonAccessType.None);
            Assert.AreEqual("1", readProvider.ExternalId);
            Assert.AreEqual("Smile Practice", readProvider.PracticeData.PracticeName);
            Assert.AreEqual("Molar", readProvider.PracticeData.PersonData.Names[DBName.NameType.PUBLIC].LastName);

            // Looked up by external ID R7, the referrer must come back with the person ID it was
            // stored under.
            ReferrerData readReferrer = factory.ReferrerAccess.GetReferrerByExternalID("R7", PersonAccessType.None);
            Assert.AreEqual(referrer.PracticeData.PersonData.Id, readReferrer.PracticeData.PersonData.Id);
            Assert.AreEqual("L-42", readReferrer.PracticeData.LicenseNum);
            Assert.AreEqual("555-0100", readReferrer.PracticeData.PersonData.PhoneNumbers["Work"]);

            PatientData readPatient = factory.PatientAccess.GetPatientByID(patient.PersonData.Id, PersonAccessType.None);
            Assert.AreEqual("1", readPatient.ExternalId);
            Assert.AreEqual(new DBDate(1980, 2, 29), readPatient.DateOfBirth);
            Assert.AreEqual(false, readPatient.Sex);
            Assert.AreEqual(provider.PracticeData.PersonData.Id, readPatient.DefaultProviderId);
            Assert.AreEqual("Bite", readPatient.PersonData.Names[DBName.NameType.PUBLIC].LastName);
            Assert.AreEqual("Springfield", readPatient.PersonData.Addresses["Home"].City);
            // Provider and patient are separate persons and must get distinct person IDs.
            Assert.AreNotEqual(provider.PracticeData.PersonData.Id, patient.PersonData.Id);
            Assert.AreEqual("2", factory.PatientAccess.GetNextExternalID());
        }

        [TestMethod]
        public void VerifyRefusesDatabaseWithoutDatastore()
        {
            // The second argument is null here, and the data.config is written by a separate
            // WriteDataConfig call.
            SqlStandIn.CreateDatabase("Empty", null);
            SqlStandIn.WriteDataConfig("Empty", Path.Combine(_root, "Empty"));
            var factory = SQLDataAccessFactory.Connect(LoadDataConfig(Path.Combine(_root, "Empty")));
            Assert.ThrowsException<DatastoreQueryException>(() => factory.Verify());
        }

        /// <summary>Reads data.config as SqlParamsArchiver.Load does.</summary>
        private static SqlParams LoadDataConfig(string dataDirectory)
        {
            // ImageRootDir is set after FromXml, so it overrides whatever the XML held with the
            // folder the file was read from.
            var sqlParams = new SqlParams();
            sqlParams.FromXml(File.ReadAllText(Path.Combine(dataDirectory, "data.config")));
            sqlParams.ImageRootDir = dataDirectory;
            return sqlParams;
        }
    }
}
