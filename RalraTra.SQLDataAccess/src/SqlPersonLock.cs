using System;
using System.Data.SqlClient;
using RalraTra.DataLayer;
using RalraTra.Logging_Core;

namespace RalraTra.SQLDataAccess
{
    /// <summary>
    /// Person record locks kept in the PersonLock table, so that two users do not edit one person
    /// at once. A lock runs out after LockLifetime unless it is extended; one owner (user on a
    /// computer) may hold several locks on a person, another owner then gets none. A person read
    /// while no other owner held a lock has no lock (null) and may be written.
    /// </summary>
    internal class SqlPersonLock : SQLEntity, IPersonLockProvider
    {
        private static readonly TimeSpan LockLifetime = TimeSpan.FromMinutes(30);

        private readonly SqlCommandRunner _commandRunner;
        private readonly string _ownerId;

        public SqlPersonLock(ISqlAccessFactory sqlAccessFactory)
        {
            _commandRunner = new SqlCommandRunner(sqlAccessFactory.ConnectStr, LogManager.GetLogger(typeof(SqlPersonLock)));
            _ownerId = Environment.UserName + "@" + Environment.MachineName;
        }

        public PersonLock AcquireLock(int personId, PersonAccessType accessType)
        {
            return _commandRunner.RunWithRetries(() => AcquireLockInternal(personId, accessType));
        }

        public DateTime ExtendLock(PersonLock personLock)
        {
            if (personLock == null)
                return DateTime.MaxValue;
            if (!personLock.OwnsLock)
                return default(DateTime);
            return _commandRunner.RunWithRetries(() => ExtendLockInternal(personLock));
        }

        public void ReleaseLock(PersonLock personLock)
        {
            if (personLock == null || !personLock.OwnsLock)
                return;
            _commandRunner.RunWithRetries(() => ReleaseLockInternal(personLock.LockId));
        }

        public bool IsLocked(int personId)
        {
            return _commandRunner.RunWithRetries(() => IsLockedInternal(personId));
        }

        /// <summary>
        /// With None no lock is taken; the result then only tells of a lock another owner holds.
        /// </summary>
        private PersonLock AcquireLockInternal(int personId, PersonAccessType accessType)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var transaction = connection.BeginTransaction())
            {
                try
                {
                    PersonLock result = null;
                    using (var command = new SqlCommand("delete from PersonLock where Expires < @Now; select LockID, OwnerId, AccessType, Expires from PersonLock where PersonID = @PersonID and OwnerId <> @OwnerId", connection, transaction))
                    {
                        command.Parameters.AddWithValue("@Now", DateTime.UtcNow);
                        command.Parameters.AddWithValue("@PersonID", personId);
                        command.Parameters.AddWithValue("@OwnerId", _ownerId);
                        using (var reader = command.ExecuteReader())
                        {
                            if (reader != null && reader.Read())
                            {
                                result = new PersonLock((int)reader["LockID"], personId, (PersonAccessType)(int)reader["AccessType"],
                                    (string)reader["OwnerId"], false, (DateTime)reader["Expires"]);
                            }
                        }
                    }

                    if (result == null && accessType != PersonAccessType.None)
                    {
                        var expires = DateTime.UtcNow.Add(LockLifetime);
                        using (var command = new SqlCommand("insert into PersonLock (PersonID, OwnerId, AccessType, Expires) values (@PersonID, @OwnerId, @AccessType, @Expires); select LockID from PersonLock where LockID = scope_identity()", connection, transaction))
                        {
                            command.Parameters.AddWithValue("@PersonID", personId);
                            command.Parameters.AddWithValue("@OwnerId", _ownerId);
                            command.Parameters.AddWithValue("@AccessType", (int)accessType);
                            command.Parameters.AddWithValue("@Expires", expires);
                            int lockId = Convert.ToInt32(command.ExecuteScalar());
                            result = new PersonLock(lockId, personId, accessType, _ownerId, true, expires);
                        }
                    }
                    transaction.Commit();
                    return result;
                }
                catch
                {
                    transaction.Rollback();
                    throw;
                }
            }
        }

        private DateTime ExtendLockInternal(PersonLock personLock)
        {
            var expires = DateTime.UtcNow.Add(LockLifetime);
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("update PersonLock set Expires = @Expires where LockID = @LockID and Expires >= @Now", connection))
            {
                command.Parameters.AddWithValue("@Expires", expires);
                command.Parameters.AddWithValue("@LockID", personLock.LockId);
                command.Parameters.AddWithValue("@Now", DateTime.UtcNow);
                if (command.ExecuteNonQuery() != 1)
                    return default(DateTime);
            }
            personLock.Expires = expires;
            return expires;
        }

        private void ReleaseLockInternal(int lockId)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("delete from PersonLock where LockID = @LockID", connection))
            {
                command.Parameters.AddWithValue("@LockID", lockId);
                command.ExecuteNonQuery();
            }
        }

        private bool IsLockedInternal(int personId)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select count(*) from PersonLock where PersonID = @PersonID and Expires >= @Now", connection))
            {
                command.Parameters.AddWithValue("@PersonID", personId);
                command.Parameters.AddWithValue("@Now", DateTime.UtcNow);
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }
    }
}
