/*
 * Reads and writes referrers in SQL Server, where each referrer is a Referrer row joined to its
 * Person row by PersonID. Each public member hands a private worker to the command runner's
 * RunWithRetries. Enumerating workers are turned into arrays inside that call, so the reader and
 * connection are used up and disposed before the result is returned. Writes use one transaction
 * that saves the person through the base class and then the Referrer row, and roll back both on
 * any exception. Reads attach a person lock from the factory's lock provider, taken with the
 * requested access type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using RalraTra.DataLayer;
using RalraTra.Logging_Core;

namespace RalraTra.SQLDataAccess
{
	internal class SQLReferrer : SqlPerson, IReferrerAccess
	{
		/// <summary>
		/// Gives the workers opened connections and runs them with retries; it is built from the
		/// factory's connection string and a logger for this type.
		/// </summary>
		private readonly SqlCommandRunner _commandRunner;

		public SQLReferrer(ISqlAccessFactory sqlAccessFactory) : base(sqlAccessFactory)
		{
			_commandRunner = new SqlCommandRunner(sqlAccessFactory.ConnectStr, LogManager.GetLogger(typeof(SQLReferrer)));
		}

		#region Referrer Members

		public IEnumerable<ReferrerData> GetAllReferrers()
		{
			// ToArray makes the deferred iterator run inside the retry lambda. Without it, the
			// query and connection would only run when the caller enumerates, which is outside any
			// retry.
			return _commandRunner.RunWithRetries(() => GetAllReferrersIntenal().ToArray());
		}

		public ReferrerData GetReferrerByID(int id, PersonAccessType accessType)
		{
			return _commandRunner.RunWithRetries(() => GetReferrerByIDInternal(id, accessType));
		}
		public ReferrerData GetReferrerByExternalID(string externalId, PersonAccessType accessType)
		{
			return _commandRunner.RunWithRetries(() => GetReferrerByExternalIDInternal(externalId,accessType));
		}

		public void DeleteReferrer(int key)
		{
			// The lock check comes before DeletePerson and is not retried. A locked key throws
			// before anything is deleted.
			if (SqlAccessFactory.PersonLockProvder.IsLocked(key)) throw new Exception("Delete failed!  Lock violation.");
			DeletePerson(key);
		}

		public IEnumerable<IdAndModDate<string>> GetModifiedReferrers(DateTime? newerThan)
		{
			return _commandRunner.RunWithRetries(() => GetModifiedReferrersInternal(newerThan).ToArray());
		}

		public string GetNextExternalID()
		{
			// Passed as a method group because the worker takes no arguments.
			return _commandRunner.RunWithRetries(GetNextExternalIDInternal);
		}

		public void UpdateReferrer(ReferrerData referrer)
		{
			_commandRunner.RunWithRetries(() => UpdateReferrerInternal(referrer));
		}

		public void AddReferrer(ReferrerData newReferrer)
		{
			_commandRunner.RunWithRetries(() => AddReferrerInternal(newReferrer));
		}
		#endregion

		/// <summary>
		/// Reads only PersonID, ExternalID and ModifiedDate, so it fits the narrow column list
		/// selected by GetModifiedReferrersInternal. Null ExternalID and ModifiedDate values go
		/// through the base converters.
		/// </summary>
		protected IdAndModDate<string> BuildIdAndModDate(IDataRecord dataRecord)
		{
			var id = (int)dataRecord["PersonID"];
			var externalId = ConvertFromDBNullValue<string>(dataRecord["ExternalID"]);
			var modified = ConvertFromDBNull2DateTime(dataRecord["ModifiedDate"]);
			return new IdAndModDate<string>(id, externalId, modified);
		}

		/// <summary>
		/// Practice fields come from the Referrer columns, and person fields come from BuildPerson
		/// on the same joined record. A lock for the person's Id is then acquired with the given
		/// access type. GetAllReferrers passes None for every row.
		/// </summary>
		protected ReferrerData BuildReferrer(IDataRecord dataRecord, PersonAccessType accessType )
		{
			var referrer = ReferrerData.Create();
			referrer.PracticeData = PracticeData.Create();

			referrer.ExternalId = ConvertFromDBNullValue<string>(dataRecord["ExternalID"]);
			referrer.PracticeData.PracticeName = ConvertFromDBNullValue<string>(dataRecord["PracticeName"]);
			referrer.PracticeData.LicenseNum = ConvertFromDBNullValue<string>(dataRecord["LicenseNum"]);

			referrer.PracticeData.PersonData = BuildPerson(dataRecord);
			// Runs after BuildPerson so that PersonData.Id is already set when the lock is
			// requested.
			referrer.PracticeData.PersonData.Lock = SqlAccessFactory.PersonLockProvder.AcquireLock(referrer.PracticeData.PersonData.Id, accessType);

			return referrer;
		}

		private IEnumerable<ReferrerData> GetAllReferrersIntenal()
		{
			using (var connection = _commandRunner.GetOpenedConnection())
			{
				using (var selectCommand = new SqlCommand())
				{
					selectCommand.CommandText = "select * from Referrer, Person where Referrer.PersonID = Person.PersonID";
					selectCommand.Connection = connection;
					using (var selectReader = selectCommand.ExecuteReader())
					{
						if (selectReader != null)
							while (selectReader.Read())
								yield return BuildReferrer(selectReader, PersonAccessType.None);
					}
				}
			}
		}

		private ReferrerData GetReferrerByIDInternal(int id, PersonAccessType accessType)
		{
			using (var connection = _commandRunner.GetOpenedConnection())
			{
				using (var selectCommand = new SqlCommand())
				{
					selectCommand.CommandText = "select * from Referrer, Person where Referrer.PersonID = Person.PersonID and person.PersonID = @PersonID";
					selectCommand.Connection = connection;
					selectCommand.Parameters.AddWithValue("@PersonID", id);
					using (var selectReader = selectCommand.ExecuteReader())
					{
						// Only the first matching row is used. If no row matches, the method
						// returns null rather than throwing.
						if ((selectReader != null) && selectReader.Read())
						{
							return BuildReferrer(selectReader, accessType);
						}

						return null;
					}
				}
			}
		}
		private ReferrerData GetReferrerByExternalIDInternal(string externalId, PersonAccessType accessType)
		{
			using (var connection = _commandRunner.GetOpenedConnection())
			{
				using (var selectCommand = new SqlCommand())
				{
					selectCommand.CommandText = "select * from Referrer, Person where Referrer.PersonID = Person.PersonID and ExternalID = @ExternalID";
					selectCommand.Connection = connection;
					selectCommand.Parameters.AddWithValue("ExternalID", externalId);
					using (var selectReader = selectCommand.ExecuteReader())
					{
						if ((selectReader != null) && selectReader.Read())
						{
							return BuildReferrer(selectReader, accessType);
						}

						return null;
					}
				}
			}
		}
		private IEnumerable<IdAndModDate<string>> GetModifiedReferrersInternal(DateTime? newerThan)
		{
			using (var connection = _commandRunner.GetOpenedConnection())
			{
				// With no newerThan, every referrer is returned. With a value, only rows whose
				// ModifiedDate is strictly later are returned.
				using (var selectCommand = new SqlCommand(newerThan.HasValue ? @"select Person.PersonID,ExternalID,ModifiedDate from Referrer,Person where Referrer.PersonID=Person.PersonID and ModifiedDate>@ModifiedDate" : @"select Person.PersonID,ExternalID,ModifiedDate from Referrer,Person where Referrer.PersonID=Person.PersonID", connection))
				{
					if (newerThan.HasValue) selectCommand.Parameters.AddWithValue("ModifiedDate", DbConvertNullableDateTime(newerThan));
					using (var selectReader = selectCommand.ExecuteReader())
					{
						if (selectReader != null)
							while (selectReader.Read())
								yield return BuildIdAndModDate(selectReader);
					}
				}
			}
		}
		private string GetNextExternalIDInternal()
		{
			using (var connection = _commandRunner.GetOpenedConnection())
			{
				// Appending '.0e0' lets only plain digit strings pass isnumeric ("1.5" becomes
				// "1.5.0e0"), and len<19 keeps the cast within bigint. For IDs "7", "12" and "AB",
				// "AB" is skipped, the max is 12 and the result is 13. With no numeric IDs, isnull
				// gives 0 and the result is 1.
				using (var command = new SqlCommand(@"select isnull(max(cast(externalid as bigint)), 0) + 1 from referrer where len(externalid)<19 and isnumeric(externalid+'.0e0')=1", connection))
				{
					// The scalar is the bigint result, and ToString returns it as decimal text.
					return command.ExecuteScalar().ToString();
				}
			}
		}
		private void UpdateReferrerInternal(ReferrerData referrer)
		{
			using (var connection = _commandRunner.GetOpenedConnection())
			{
				using (var transaction = connection.BeginTransaction())
				{
					try
					{
						// The person row is updated first, inside the same transaction and with
						// the lock provider passed along, so a later failure also undoes it.
						Update(referrer.PracticeData.PersonData, connection, transaction, SqlAccessFactory.PersonLockProvder);

						var updateReferrer = new SqlCommand("update Referrer Set PracticeName = @PracticeName, LicenseNum = @LicenseNum, ExternalID = @ExternalID where PersonID = @PersonID", connection, transaction);
						updateReferrer.Parameters.AddWithValue("@PersonID", referrer.PracticeData.PersonData.Id);
						updateReferrer.Parameters.AddWithValue("@ExternalID", DBConvertNullableParam(referrer.ExternalId));
						updateReferrer.Parameters.AddWithValue("@PracticeName", DBConvertNullableParam(referrer.PracticeData.PracticeName));
						updateReferrer.Parameters.AddWithValue("@LicenseNum", DBConvertNullableParam(referrer.PracticeData.LicenseNum));
						// No row count is checked, so an update that matches no Referrer row
						// completes without error.
						updateReferrer.ExecuteScalar();

						transaction.Commit();
					}
					catch
					{
						// The rollback undoes the person update as well as any Referrer change,
						// and the exception is then rethrown to the retry runner.
						transaction.Rollback();
						throw;
					}
				}

			}
		}
		private void AddReferrerInternal(ReferrerData newReferrer)
		{
			using (var connection = _commandRunner.GetOpenedConnection())
			{
				using (var transaction = connection.BeginTransaction())
				{
					try
					{
						// The Referrer insert below reads PersonData.Id after Add, within the same
						// transaction.
						Add(newReferrer.PracticeData.PersonData, connection, transaction);

						SqlCommand insertReferrer = new SqlCommand("insert into Referrer (PersonID, ExternalID, PracticeName, LicenseNum) values (@PersonID, @ExternalID, @PracticeName, @LicenseNum)", connection, transaction);
						insertReferrer.Parameters.AddWithValue("@PersonID", newReferrer.PracticeData.PersonData.Id);
						insertReferrer.Parameters.AddWithValue("@ExternalID", DBConvertNullableParam(newReferrer.ExternalId));
						insertReferrer.Parameters.AddWithValue("@PracticeName", DBConvertNullableParam(newReferrer.PracticeData.PracticeName));
						insertReferrer.Parameters.AddWithValue("@LicenseNum", DBConvertNullableParam(newReferrer.PracticeData.LicenseNum));
						insertReferrer.ExecuteScalar();

						transaction.Commit();

						// Runs only after the commit succeeds. The object's current lock is
						// swapped for a ReadWrite lock on the new Id, and DbFactory is set, so the
						// caller holds a writable, bound referrer.
						SqlAccessFactory.PersonLockProvder.ReleaseLock(newReferrer.PracticeData.PersonData.Lock);
						newReferrer.PracticeData.PersonData.Lock = SqlAccessFactory.PersonLockProvder.AcquireLock(newReferrer.PracticeData.PersonData.Id, PersonAccessType.ReadWrite);
						newReferrer.PracticeData.PersonData.DbFactory = SqlAccessFactory;
					}
					catch
					{
						transaction.Rollback();
						throw;
					}
				}
			}
		}
	}
}
