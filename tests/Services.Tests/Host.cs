using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using Tests.Shared;

namespace Services.Tests
{
    /// <summary>
    /// Does the host program's part once for the tests: settings files and a data folder, the SQL
    /// stand-in with a datastore made from RalraTra.SQLDataAccess's schema script, data.config in the data folder,
    /// and the datastore connected through DatastoreFactory.
    /// </summary>
    [TestClass]
    public static class Host
    {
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

            SqlStandIn.Start(Path.Combine(Root, "sql"));
            SqlStandIn.CreateDatastore("Services", DataDirectory);
            DexLayer.DefaultFactory = new DatastoreFactory().Create();
        }

        [AssemblyCleanup]
        public static void Stop()
        {
            SqlStandIn.Stop();
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
