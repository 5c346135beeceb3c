using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.SQLDataAccess;

namespace Tests.Shared
{
    /// <summary>
    /// The SQL stand-in (stubs/SqlServer), copied beside the tests, started under mono on a free
    /// loopback port with a data folder of its own; databases and datastores made on it.
    /// Linked into each test project that needs it.
    /// </summary>
    public static class SqlStandIn
    {
        static Process _server;

        /// <summary>The server as a data.config names it.</summary>
        public static string Server;

        public static void Start(string dataFolder)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Server = "127.0.0.1," + port;
            string bin = Path.GetDirectoryName(typeof(SqlStandIn).Assembly.Location);
            _server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "SqlServer.exe") + "\" --port " + port + " --data \"" + dataFolder + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            var started = _server.StandardOutput.ReadLineAsync();
            Assert.IsTrue(started.Wait(TimeSpan.FromSeconds(30)) && started.Result != null, "The SQL stand-in did not start.");
        }

        public static void Stop()
        {
            if (_server != null && !_server.HasExited) _server.Kill();
        }

        /// <summary>A new database on the server, with the script run in it (none if null).</summary>
        public static void CreateDatabase(string name, string script)
        {
            using (var connection = new SqlConnection("Data Source=" + Server + ";User ID=sa;Password=sa;Connect Timeout=5"))
            {
                connection.Open();
                new SqlCommand("create database " + name, connection).ExecuteNonQuery();
                connection.ChangeDatabase(name);
                if (script != null) new SqlCommand(script, connection).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A new datastore made from the schema script that ships with RalraTra.SQLDataAccess, and data.config in the
        /// data folder naming it, written as SqlParamsArchiver.Save does.
        /// </summary>
        public static void CreateDatastore(string name, string dataDirectory)
        {
            CreateDatabase(name, File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(SQLDataAccessFactory).Assembly.Location), "Schema", "CreateDatastore.sql")));
            WriteDataConfig(name, dataDirectory);
        }

        /// <summary>A data folder whose data.config names the database on the stand-in.</summary>
        public static void WriteDataConfig(string database, string dataDirectory)
        {
            Directory.CreateDirectory(dataDirectory);
            File.WriteAllText(Path.Combine(dataDirectory, "data.config"), new SqlParams { ServerName = Server, InitialCatalog = database, UserId = "sa", PasswordClear = "sa" }.ToXml());
        }
    }
}
