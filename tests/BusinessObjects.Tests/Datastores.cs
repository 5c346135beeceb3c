using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Data.SqlClient;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.DexBusinessObjects;
using RalraTra.SQLDataAccess;

namespace BusinessObjects.Tests
{
    /// <summary>
    /// Starts the SQL stand-in once for the tests and makes datastores on it: a database created
    /// from 004's schema script and an image folder, connected the way the program does it.
    /// </summary>
    [TestClass]
    public static class Datastores
    {
        static Process _server;
        public static int Port;
        public static string Root;

        /// <summary>The datastore that DexLayer.DefaultFactory points at.</summary>
        public static SQLDataAccessFactory Main;

        [AssemblyInitialize]
        public static void Start(TestContext context)
        {
            Root = Path.Combine(Path.GetTempPath(), "bo-tests-" + Guid.NewGuid().ToString("N"));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string bin = Path.GetDirectoryName(typeof(Datastores).Assembly.Location);
            _server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "SqlServer.exe") + "\" --port " + Port + " --data \"" + Path.Combine(Root, "sql") + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            var started = _server.StandardOutput.ReadLineAsync();
            Assert.IsTrue(started.Wait(TimeSpan.FromSeconds(30)) && started.Result != null, "The SQL stand-in did not start.");
            Main = Create("Main");
            DexLayer.DefaultFactory = Main;
        }

        [AssemblyCleanup]
        public static void Stop()
        {
            if (_server != null && !_server.HasExited) _server.Kill();
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }

        static string ConnectionString(string database)
        {
            return "Data Source=127.0.0.1," + Port + ";Initial Catalog=" + database + ";User ID=sa;Password=sa;Connect Timeout=5";
        }

        /// <summary>
        /// A new, empty datastore made from the schema script that ships with 004, reached the way
        /// the program's DatastoreFactory reaches it: data.config in the data folder.
        /// </summary>
        public static SQLDataAccessFactory Create(string name)
        {
            using (var connection = new SqlConnection(ConnectionString("master")))
            {
                connection.Open();
                new SqlCommand("create database " + name, connection).ExecuteNonQuery();
            }
            string script = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(SQLDataAccessFactory).Assembly.Location), "Schema", "CreateDatastore.sql"));
            using (var connection = new SqlConnection(ConnectionString(name)))
            {
                connection.Open();
                new SqlCommand(script, connection).ExecuteNonQuery();
            }
            string dataDirectory = Path.Combine(Root, name);
            Directory.CreateDirectory(dataDirectory);
            string config = Path.Combine(dataDirectory, "data.config");
            File.WriteAllText(config, new SqlParams { ServerName = "127.0.0.1," + Port, InitialCatalog = name, UserId = "sa", PasswordClear = "sa" }.ToXml());
            var sqlParams = new SqlParams();
            sqlParams.FromXml(File.ReadAllText(config));
            sqlParams.ImageRootDir = dataDirectory;
            var factory = SQLDataAccessFactory.Connect(sqlParams);
            factory.Verify();
            return factory;
        }
    }
}
