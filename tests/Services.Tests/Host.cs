using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.DexBusinessObjects;
using RalraTra.SQLDataAccess;
using RalraTra.Unified_Core;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;

namespace Services.Tests
{
    /// <summary>
    /// Does the host program's part once for the tests: settings files and a data folder, the SQL
    /// stand-in with a datastore made from 004's schema script, data.config in the data folder,
    /// and the datastore connected through DatastoreFactory.
    /// </summary>
    [TestClass]
    public static class Host
    {
        static Process _server;
        public static string Root;
        public static string DataDirectory;

        [AssemblyInitialize]
        public static void Start(TestContext context)
        {
            Root = Path.Combine(Path.GetTempPath(), "services-tests-" + Guid.NewGuid().ToString("N"));
            DataDirectory = Path.Combine(Root, "Data");
            Directory.CreateDirectory(DataDirectory);
            DEXISPreferences.InitializeIniFilePaths(Path.Combine(Root, "DEXIS.ini"), Path.Combine(Root, "DEXIS_User.ini"));
            DEXISPreferences.Data.DataDirectory = DataDirectory;

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string bin = Path.GetDirectoryName(typeof(Host).Assembly.Location);
            _server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "SqlServer.exe") + "\" --port " + port + " --data \"" + Path.Combine(Root, "sql") + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            var started = _server.StandardOutput.ReadLineAsync();
            Assert.IsTrue(started.Wait(TimeSpan.FromSeconds(30)) && started.Result != null, "The SQL stand-in did not start.");

            string server = "127.0.0.1," + port;
            Run(server, "master", "create database Services");
            Run(server, "Services", File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(SQLDataAccessFactory).Assembly.Location), "Schema", "CreateDatastore.sql")));
            File.WriteAllText(Path.Combine(DataDirectory, "data.config"), new SqlParams { ServerName = server, InitialCatalog = "Services", UserId = "sa", PasswordClear = "sa" }.ToXml());
            DexLayer.DefaultFactory = new DatastoreFactory().Create();
        }

        static void Run(string server, string database, string sql)
        {
            using (var connection = new SqlConnection("Data Source=" + server + ";Initial Catalog=" + database + ";User ID=sa;Password=sa;Connect Timeout=5"))
            {
                connection.Open();
                new SqlCommand(sql, connection).ExecuteNonQuery();
            }
        }

        [AssemblyCleanup]
        public static void Stop()
        {
            if (_server != null && !_server.HasExited) _server.Kill();
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
