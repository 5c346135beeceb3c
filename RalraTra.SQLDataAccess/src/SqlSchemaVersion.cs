/*
 * Reads the datastore layout version and instance id from the SchemaVersion table and returns them
 * as a read-only value object. GetVersion runs the worker inside RunWithRetries; the worker opens
 * its own connection, reads at most one row and copies its four columns into a private DBVersion.
 */
using System;
using System.Data.SqlClient;
using RalraTra.DataLayer;
using RalraTra.Logging_Core;

namespace RalraTra.SQLDataAccess
{
    /// <summary>
    /// Reads the one row of the SchemaVersion table: the version of the datastore layout and the
    /// id of this datastore instance.
    /// </summary>
    internal class SqlSchemaVersion : SQLEntity
    {
        private readonly SqlCommandRunner _commandRunner;

        public SqlSchemaVersion(ISqlAccessFactory sqlAccessFactory)
        {
            _commandRunner = new SqlCommandRunner(sqlAccessFactory.ConnectStr, LogManager.GetLogger(typeof(SqlSchemaVersion)));
        }

        /// <summary>Null when the table holds no row.</summary>
        public IDBVersion GetVersion()
        {
            return _commandRunner.RunWithRetries(() => GetVersionInternal());
        }

        private IDBVersion GetVersionInternal()
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select Major, Minor, ServicePack, InstanceId from SchemaVersion", connection))
            using (var reader = command.ExecuteReader())
            {
                // Only the first row is read and any further rows are ignored. A null or
                // differently typed column makes a cast below throw instead of returning a partial
                // version.
                if (reader == null || !reader.Read())
                    return null;
                return new DBVersion((int)reader["Major"], (int)reader["Minor"], (int)reader["ServicePack"], (Guid)reader["InstanceId"]);
            }
        }

        private class DBVersion : IDBVersion
        {
            public DBVersion(int major, int minor, int servicePack, Guid instanceId)
            {
                Major = major;
                Minor = minor;
                ServicePack = servicePack;
                InstanceId = instanceId;
            }

            /// <summary>
            /// The setters are private, so holders of the IDBVersion see only the values the
            /// constructor set.
            /// </summary>
            public int Major { get; private set; }
            public int Minor { get; private set; }
            public int ServicePack { get; private set; }
            public Guid InstanceId { get; private set; }
        }
    }
}
