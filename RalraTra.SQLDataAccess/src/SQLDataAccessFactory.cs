/*
 * Opens and checks a SQL Server datastore and hands out one access object for each kind of record.
 * The constructor is private, so callers go through Connect, which builds the factory and then
 * opens and closes a single connection to prove that the server answers. Every access object and
 * the schema-version reader are given this same factory. Verify can be called after Connect to
 * check the schema version and the image folder. Settings lists the connection values for display.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RalraTra.DataLayer;
using RalraTra.Logging_Core;

namespace RalraTra.SQLDataAccess
{
    /// <summary>
    /// A datastore on SQL Server: the records in the database named by SqlParams and their files
    /// under its image folder. The layout it expects is Schema/CreateDatastore.sql.
    /// </summary>
    public class SQLDataAccessFactory : ISqlAccessFactory
    {
        /// <summary>The schema version this code reads and writes.</summary>
        public const int SchemaMajor = 1;
        /// <summary>
        /// Verify needs the stored major version to equal SchemaMajor and the stored minor version
        /// to be no higher than SchemaMinor.
        /// </summary>
        public const int SchemaMinor = 0;

        private static readonly ILog Log = LogManager.GetLogger(typeof(SQLDataAccessFactory));

        private readonly SqlParams _sqlParams;
        private readonly SqlSchemaVersion _schemaVersion;

        /// <summary>
        /// Nothing here touches the database; reaching the server is left to Connect.
        /// </summary>
        private SQLDataAccessFactory(SqlParams sqlParams)
        {
            _sqlParams = sqlParams;
            ConnectStr = sqlParams.ConnectionString;
            ImageRootDir = sqlParams.ImageRootDir;

            // ConnectStr and ImageRootDir are assigned before the access objects are built, so
            // they are already set if those constructors read them from the factory.
            PersonLockProvder = new SqlPersonLock(this);
            PatientAccess = new SqlPatient(this);
            StudyAccess = new SqlStudy(this);
            SeriesAccess = new SqlSeries(this);
            VisualAccess = new SqlVisual(this);
            ImageAccess = new SqlImage(this);
            MovieAccess = new SqlMovie(this);
            PersonAccess = new SqlPerson(this);
            ProviderAccess = new SQLProvider(this);
            ReferrerAccess = new SQLReferrer(this);
            ReportAccess = new SqlReport(this);
            ActivityLogAccess = new SQLActivityLog(this);
            _schemaVersion = new SqlSchemaVersion(this);
        }

        /// <summary>
        /// Opens the datastore; a server that cannot be reached gives a DatastoreException.
        /// </summary>
        public static SQLDataAccessFactory Connect(SqlParams sqlParams)
        {
            var factory = new SQLDataAccessFactory(sqlParams);
            try
            {
                // The connection is opened only as a reachability test and is disposed at once, so
                // the factory holds no open connection.
                new SqlCommandRunner(factory.ConnectStr, Log).GetOpenedConnection().Dispose();
            }
            catch (Exception ex)
            {
                Log.Error("Unable to connect to the datastore.", ex);
                // The failure is logged and then rethrown as a datastore exception, so the caller
                // never gets a factory it cannot use.
                throw SqlDataStoreExceptionFactory.CreateException("Unable to connect to the datastore.", ex);
            }
            return factory;
        }

        /// <summary>
        /// Checks that the database holds a datastore of the layout this code expects and that
        /// the image folder exists; throws a DatastoreException saying what is wrong.
        /// </summary>
        public void Verify()
        {
            // The property queries the database on every read, so it is read once into a local
            // variable.
            var version = SchemaVersion;
            if (version == null)
                throw new DatastoreQueryException("The database holds no datastore (no schema version).", null);
            // Worked example: 1.0 passes; 1.1 fails because its minor version is above 0; 0.x and
            // 2.0 fail on the major version. The service pack appears only in the message and is
            // never checked.
            if (version.Major != SchemaMajor || version.Minor > SchemaMinor)
                throw new DatastoreQueryException(string.Format("The datastore has schema version {0}.{1}.{2}; this program needs {3}.{4}.",
                    version.Major, version.Minor, version.ServicePack, SchemaMajor, SchemaMinor), null);
            // A null or empty image root fails here just like a folder that does not exist.
            if (string.IsNullOrEmpty(ImageRootDir) || !Directory.Exists(ImageRootDir))
                throw new DatastoreClrException("The image folder of the datastore does not exist: " + ImageRootDir, null);
        }

        public string ConnectStr { get; private set; }
        public string ImageRootDir { get; private set; }
        public IPersonLockProvider PersonLockProvder { get; private set; }

        public IPatientAccess PatientAccess { get; private set; }
        public IStudyAccess StudyAccess { get; private set; }
        public ISeriesAccess SeriesAccess { get; private set; }
        public IVisualAccess VisualAccess { get; private set; }
        public IImageAccess ImageAccess { get; private set; }
        public IMovieAccess MovieAccess { get; private set; }
        public IPersonAccess PersonAccess { get; private set; }
        public IProviderAccess ProviderAccess { get; private set; }
        public IReferrerAccess ReferrerAccess { get; private set; }
        public IReportAccess ReportAccess { get; private set; }
        public IActivityLogAccess ActivityLogAccess { get; private set; }

        /// <summary>Read from the database on each call; null when it holds no version.</summary>
        public IDBVersion SchemaVersion
        {
            get { return _schemaVersion.GetVersion(); }
        }

        public IEnumerable<KeyValuePair<string, string>> Settings
        {
            // This is an iterator, so the values are read from _sqlParams each time it is
            // enumerated. The password is never listed, and the user id appears only for SQL
            // Server logins.
            get
            {
                yield return new KeyValuePair<string, string>("SQL Server", _sqlParams.ServerName);
                yield return new KeyValuePair<string, string>("Database", _sqlParams.InitialCatalog);
                yield return new KeyValuePair<string, string>("Authentication", _sqlParams.UseWindowsAuth ? "Windows" : "SQL Server (" + _sqlParams.UserId + ")");
                yield return new KeyValuePair<string, string>("Image folder", ImageRootDir);
            }
        }
    }
}
