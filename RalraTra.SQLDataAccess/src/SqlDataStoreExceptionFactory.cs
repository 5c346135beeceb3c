/*
 * Turns exceptions raised during data access into the data layer's DatastoreException kinds.
 * SqlExceptions are sorted by their severity class, and any other exception is wrapped as a CLR
 * exception.
 */
using System;
using System.Data.SqlClient;
using RalraTra.DataLayer;

namespace RalraTra.SQLDataAccess
{
    public static class SqlDataStoreExceptionFactory
    {
        public static DatastoreException CreateException(byte exceptionClass, string message, Exception innerException)
        {
            // Classes 0 through 16 become query exceptions, for example class 16 gives
            // DatastoreQueryException.
            if (17 > exceptionClass)
                return new DatastoreQueryException(message, innerException);

            // Classes 20 and above become connection exceptions, so class 20 gives
            // DatastoreConnectionException.
            if (19 < exceptionClass)
                return new DatastoreConnectionException(message, innerException);

            // Only classes 17, 18 and 19 reach this line.
            return new DatastoreOperationException(message, innerException);
        }

        public static DatastoreException CreateException(string message, Exception exception)
        {
            // The `as` cast yields null for every exception type that is not a SqlException,
            // including its absence.
            var dbException = exception as SqlException;

            if (null != dbException)
                return CreateSqlException(message, dbException);

            return new DatastoreClrException(message, exception);
        }

        private static DatastoreException CreateSqlException(string message, SqlException exception)
        {
            // Class is the severity byte the SQL Server client reports with the error.
            return CreateException(exception.Class, message, exception);
        }
    }
}
