/*
 * Runs datastore work in a retry loop. A caller passes a delegate that usually opens its own
 * connection through GetOpenedConnection, and RunWithRetries runs it up to three times. It retries
 * only SQL errors judged passing by IsPassing, waiting a little longer before each new try. Any
 * other failure, or the last passing one, is logged and rethrown as the exception built by
 * SqlDataStoreExceptionFactory.
 */
using System;
using System.Data.SqlClient;
using System.Threading;
using RalraTra.DataLayer;
using RalraTra.Logging_Core;

namespace RalraTra.SQLDataAccess
{
    /// <summary>
    /// Opens connections and runs each datastore operation, running it again when SQL Server
    /// reports a passing failure (deadlock, timeout, broken connection). A failure that remains is
    /// handed on as a DatastoreException.
    /// </summary>
    internal class SqlCommandRunner
    {
        /// <summary>
        /// Counts the first try, so there are at most two retries.
        /// </summary>
        private const int MaxAttempts = 3;
        /// <summary>
        /// The SQL Server error number for a deadlock victim.
        /// </summary>
        private const int DeadlockVictim = 1205;
        /// <summary>
        /// The number SqlClient gives a client-side command timeout.
        /// </summary>
        private const int Timeout = -2;

        private readonly string _connectStr;
        private readonly ILog _log;

        public SqlCommandRunner(string connectStr, ILog log)
        {
            _connectStr = connectStr;
            _log = log;
        }

        public SqlConnection GetOpenedConnection()
        {
            var connection = new SqlConnection(_connectStr);
            try
            {
                connection.Open();
            }
            catch
            {
                // A connection whose Open fails is disposed here, because the caller never
                // receives it.
                connection.Dispose();
                throw;
            }
            return connection;
        }

        public void RunWithRetries(Action action)
        {
            // Adapts an Action to a Func<bool> so both overloads share one loop.
            RunWithRetries(() =>
            {
                action();
                return true;
            });
        }

        public T RunWithRetries<T>(Func<T> operation)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    // A retry runs the whole delegate again, so it must do all its work itself. A
                    // lazy query has to be read to the end inside it.
                    return operation();
                }
                catch (DatastoreException)
                {
                    // An exception that is already a DatastoreException passes through without a
                    // retry or another log entry.
                    throw;
                }
                catch (SqlException ex)
                {
                    if (attempt >= MaxAttempts || !IsPassing(ex))
                    {
                        _log.Error("Datastore operation failed.", ex);
                        throw SqlDataStoreExceptionFactory.CreateException(ex.Message, ex);
                    }
                    _log.Warn("Datastore operation failed (" + ex.Message + "), attempt " + attempt + " of " + MaxAttempts + "; trying again.");
                    // Waits 100 ms after the first failure and 200 ms after the second.
                    Thread.Sleep(100 * attempt);
                }
                catch (Exception ex)
                {
                    _log.Error("Datastore operation failed.", ex);
                    throw SqlDataStoreExceptionFactory.CreateException(ex.Message, ex);
                }
            }
        }

        private static bool IsPassing(SqlException ex)
        {
            // Severity 20 and above is the range SQL Server uses for fatal errors, which usually
            // close the connection.
            return ex.Number == DeadlockVictim || ex.Number == Timeout || ex.Class >= 20;
        }
    }
}
