using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.DexBusinessObjects;
using RalraTra.SQLDataAccess;
using Tests.Shared;

namespace BusinessObjects.Tests
{
    /// <summary>
    /// Starts the SQL stand-in once for the tests and makes datastores on it: a database created
    /// from RalraTra.SQLDataAccess's schema script and an image folder, connected the way the program does it.
    /// </summary>
    [TestClass]
    public static class Datastores
    {
        public static string Root;

        /// <summary>The datastore that DexLayer.DefaultFactory points at.</summary>
        public static SQLDataAccessFactory Main;

        [AssemblyInitialize]
        public static void Start(TestContext context)
        {
            Root = Path.Combine(Path.GetTempPath(), "bo-tests-" + Guid.NewGuid().ToString("N"));
            SqlStandIn.Start(Path.Combine(Root, "sql"));
            Main = Create("Main");
            DexLayer.DefaultFactory = Main;
        }

        [AssemblyCleanup]
        public static void Stop()
        {
            SqlStandIn.Stop();
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }

        /// <summary>
        /// A new, empty datastore made from the schema script that ships with RalraTra.SQLDataAccess, reached the way
        /// the program's DatastoreFactory reaches it: data.config in the data folder.
        /// </summary>
        public static SQLDataAccessFactory Create(string name)
        {
            string dataDirectory = Path.Combine(Root, name);
            SqlStandIn.CreateDatastore(name, dataDirectory);
            string config = Path.Combine(dataDirectory, "data.config");
            var sqlParams = new SqlParams();
            sqlParams.FromXml(File.ReadAllText(config));
            sqlParams.ImageRootDir = dataDirectory;
            var factory = SQLDataAccessFactory.Connect(sqlParams);
            factory.Verify();
            return factory;
        }
    }
}
