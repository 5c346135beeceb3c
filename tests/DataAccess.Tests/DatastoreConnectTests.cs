using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.DataLayer;
using RalraTra.SQLDataAccess;

namespace DataAccess.Tests
{
    /// <summary>
    /// J9: a data.config points at the SQL stand-in (stubs/SqlServer), which these tests start
    /// themselves under mono on a free loopback port with a temporary data folder; the schema
    /// script shipped with 004 creates the datastore.
    /// </summary>
    [TestClass]
    public class DatastoreConnectTests
    {
        private static Process _server;
        private static string _root;
        private static int _port;

        [ClassInitialize]
        public static void StartServer(TestContext context)
        {
            _root = Path.Combine(Path.GetTempPath(), "DataAccess.Tests." + Guid.NewGuid().ToString("N"));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string exe = Path.Combine(Path.GetDirectoryName(typeof(DatastoreConnectTests).Assembly.Location), "SqlServer.exe");
            _server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --port {1} --data \"{2}\"", exe, _port, Path.Combine(_root, "sql")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            Task<string> started = _server.StandardOutput.ReadLineAsync();
            Assert.IsTrue(started.Wait(TimeSpan.FromSeconds(30)) && started.Result != null, "The SQL stand-in did not start.");
        }

        [ClassCleanup]
        public static void StopServer()
        {
            if (_server != null && !_server.HasExited) _server.Kill();
            if (_root != null && Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        [TestMethod]
        public void DataConfigConnectsToNewDatastoreAndPeopleRoundTrip()
        {
            CreateDatabase("Datastore", File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(SQLDataAccessFactory).Assembly.Location), "Schema", "CreateDatastore.sql")));
            var factory = SQLDataAccessFactory.Connect(LoadDataConfig(WriteDataConfig("Datastore")));
            factory.Verify();

            var provider = ProviderData.CreateAll(factory);
            provider.ExternalId = factory.ProviderAccess.GetNextExternalID();
            provider.PracticeData.PracticeName = "Smile Practice";
            provider.PracticeData.PersonData.Names[DBName.NameType.PUBLIC] = new DBName { TypeID = DBName.NameType.PUBLIC, FirstName = "Ann", LastName = "Molar" };
            factory.ProviderAccess.AddProvider(provider);

            var referrer = ReferrerData.CreateAll(factory);
            referrer.ExternalId = "R7";
            referrer.PracticeData.LicenseNum = "L-42";
            referrer.PracticeData.PersonData.PhoneNumbers["Work"] = "555-0100";
            factory.ReferrerAccess.AddReferrer(referrer);

            var patient = PatientData.CreateAll(factory);
            patient.ExternalId = factory.PatientAccess.GetNextExternalID();
            patient.DateOfBirth = new DBDate(1980, 2, 29);
            patient.Sex = false;
            patient.DefaultProviderId = provider.PracticeData.PersonData.Id;
            patient.PersonData.Names[DBName.NameType.PUBLIC] = new DBName { TypeID = DBName.NameType.PUBLIC, FirstName = "Bo", LastName = "Bite" };
            patient.PersonData.Addresses["Home"] = new DBAddress { StreetAddressLine1 = "1 Main St", City = "Springfield" };
            factory.PatientAccess.AddPatient(patient);

            ProviderData readProvider = factory.ProviderAccess.GetProviderByID(provider.PracticeData.PersonData.Id, PersonAccessType.None);
            Assert.AreEqual("1", readProvider.ExternalId);
            Assert.AreEqual("Smile Practice", readProvider.PracticeData.PracticeName);
            Assert.AreEqual("Molar", readProvider.PracticeData.PersonData.Names[DBName.NameType.PUBLIC].LastName);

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
            Assert.AreNotEqual(provider.PracticeData.PersonData.Id, patient.PersonData.Id);
            Assert.AreEqual("2", factory.PatientAccess.GetNextExternalID());
        }

        [TestMethod]
        public void VerifyRefusesDatabaseWithoutDatastore()
        {
            CreateDatabase("Empty", null);
            var factory = SQLDataAccessFactory.Connect(LoadDataConfig(WriteDataConfig("Empty")));
            Assert.ThrowsException<DatastoreQueryException>(() => factory.Verify());
        }

        /// <summary>A new database on the server, with the script run in it.</summary>
        private static void CreateDatabase(string name, string script)
        {
            var builder = new SqlConnectionStringBuilder { DataSource = "127.0.0.1," + _port, UserID = "sa", Password = "stand-in", ConnectTimeout = 5 };
            using (var connection = new SqlConnection(builder.ConnectionString))
            {
                connection.Open();
                new SqlCommand("create database " + name, connection).ExecuteNonQuery();
                connection.ChangeDatabase(name);
                if (script != null) new SqlCommand(script, connection).ExecuteNonQuery();
            }
        }

        /// <summary>A data folder whose data.config names the stand-in, written as SqlParamsArchiver.Save does.</summary>
        private static string WriteDataConfig(string database)
        {
            string dataDirectory = Path.Combine(_root, database);
            Directory.CreateDirectory(dataDirectory);
            var sqlParams = new SqlParams { ServerName = "127.0.0.1," + _port, InitialCatalog = database, UserId = "sa", PasswordClear = "stand-in" };
            File.WriteAllText(Path.Combine(dataDirectory, "data.config"), sqlParams.ToXml());
            return dataDirectory;
        }

        /// <summary>Reads data.config as SqlParamsArchiver.Load does.</summary>
        private static SqlParams LoadDataConfig(string dataDirectory)
        {
            var sqlParams = new SqlParams();
            sqlParams.FromXml(File.ReadAllText(Path.Combine(dataDirectory, "data.config")));
            sqlParams.ImageRootDir = dataDirectory;
            return sqlParams;
        }
    }
}
