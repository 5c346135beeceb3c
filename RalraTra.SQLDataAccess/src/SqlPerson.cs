/*
 * Reads and writes a person row and its four child tables (names, addresses, phone numbers, e-mail
 * addresses) in SQL Server through ADO.NET. The public and protected entry points that open their
 * own connection pass a private ...Internal method as a delegate to
 * SqlCommandRunner.RunWithRetries. Add and Update instead run on a connection and transaction
 * owned by the caller and leave commit or rollback to it. Child collections are written by
 * inserting one row per dictionary entry; updates delete every child row of the person first and
 * then reinsert the current collection. BuildPerson reads the person's columns from a record the
 * caller supplies and loads the children in one four-result batch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using RalraTra.DataLayer;
using RalraTra.Logging_Core;

namespace RalraTra.SQLDataAccess
{
    internal class SqlPerson : SQLEntity, IPersonAccess
    {
        protected readonly ISqlAccessFactory SqlAccessFactory;
        /// <summary>
        /// Built from the factory's connection string; it supplies the opened connections used by
        /// the ...Internal methods and runs them through RunWithRetries.
        /// </summary>
        private readonly SqlCommandRunner _commandRunner;

        public SqlPerson(ISqlAccessFactory sqlAccessFactory)
        {
            SqlAccessFactory = sqlAccessFactory;
            _commandRunner = new SqlCommandRunner(sqlAccessFactory.ConnectStr, LogManager.GetLogger(typeof(SqlPerson)));
        }

        public void Restore(PersonData person)
        {
            _commandRunner.RunWithRetries(() => RestoreInternal(person));
        }

        public void Remove(PersonData person)
        {
            _commandRunner.RunWithRetries(() => RemoveInternal(person));
        }

        public void UpdateModifiedDate(PersonData person, DateTime? newModifiedDate)
        {
            _commandRunner.RunWithRetries(() => UpdateModifiedDateInternal(person, newModifiedDate));
        }

        protected PersonData BuildPerson(IDataRecord dataRecord)
        {
            // Loads the child collections with a query of its own, so the dataRecord passed in
            // only needs the PersonID, SSN, Removed and ModifiedDate columns.
            return _commandRunner.RunWithRetries(() => BuildPersonInternal(dataRecord));
        }


        protected void Update(PersonData person, SqlConnection conn, SqlTransaction trans, IPersonLockProvider lockProvider)
        {
            // ExtendLock returning default(DateTime) counts as a failed lock, and the exception is
            // thrown before any statement runs, so nothing in the caller's transaction has changed
            // yet.
            if (default(DateTime) == lockProvider.ExtendLock(person.Lock))
                throw new Exception("Update failed!  Lock violation.");


            using (var sqlCmd = new SqlCommand("update person set SSN = @SSN where PersonID = @PersonID", conn, trans))
            {
                sqlCmd.Parameters.AddWithValue("@PersonID", person.Id);
                sqlCmd.Parameters.AddWithValue("@SSN", DBConvertNullableParam<string>(person.Ssn));
                sqlCmd.ExecuteScalar();
            }

            // Each child table is replaced wholesale: its rows for this person are deleted and the
            // current collection is reinserted, all inside the caller's transaction.
            UpdateNames(conn, trans, person.Id, person.Names);
            UpdateAddresses(conn, trans, person.Id, person.Addresses);
            UpdatePhoneNumbers(conn, trans, person.Id, person.PhoneNumbers);
            UpdateEmailAddresses(conn, trans, person.Id, person.EMailAddresses);
        }

        protected void Add(PersonData newPerson, SqlConnection conn, SqlTransaction trans)
        {
            // The insert and the select share one batch, so scope_identity() returns the PersonID
            // generated by this insert on this connection, and the new row's ModifiedDate is read
            // back with it.
            using (
                var sqlCmd =
                    new SqlCommand(
                        "insert into person (SSN,Removed) values (@SSN,@Removed); select PersonID,ModifiedDate from Person where PersonID=scope_identity()",
                        conn, trans))
            {
                sqlCmd.Parameters.AddWithValue("SSN", DBConvertNullableParam<string>(newPerson.Ssn));
                sqlCmd.Parameters.AddWithValue("Removed", newPerson.Removed);

                using (SqlDataReader reader = sqlCmd.ExecuteReader())
                {
                    // If no row comes back, the method returns without setting the Id or inserting
                    // any child rows.
                    if (reader == null || !reader.Read())
                    {
                        return;
                    }

                    newPerson.Id = (int)reader["PersonID"];

                    // Copied back to the object so it matches the value the database stored for
                    // the new row.
                    newPerson.ModifiedDate = ConvertFromDBNull2DateTime(reader["ModifiedDate"]);
                }
            }

            // The children are inserted only after the reader is disposed, because they need
            // newPerson.Id and run on the same connection.
            AddNames(conn, trans, newPerson.Id, newPerson.Names);

            AddAddresses(conn, trans, newPerson.Id, newPerson.Addresses);

            AddPhoneNumbers(conn, trans, newPerson.Id, newPerson.PhoneNumbers);

            AddEmailAddresses(conn, trans, newPerson.Id, newPerson.EMailAddresses);
        }

        protected void DeletePerson(int key)
        {
            _commandRunner.RunWithRetries(() => DeletePersonInternal(key));
        }

        /// <summary>
        /// The dictionary key supplies the name type, which is used as TypeID.
        /// </summary>
        private static void AddNames(SqlConnection connection, SqlTransaction transaction, int personId, IEnumerable<KeyValuePair<DBName.NameType, DBName>> names)
        {
            foreach (var name in names)
            {
                var validName = name.Value;
                AddName(connection, transaction, personId, name.Key, validName);
            }
        }

        private static void AddName(SqlConnection connection, SqlTransaction transaction, int personId, DBName.NameType nameType, DBName name)
        {
            // Null name parts are stored as empty strings, so these columns receive '' rather than
            // NULL.
            using (var sqlCmd = new SqlCommand("insert PersonName ( PersonID, TypeID, FamilyName, GivenName, MiddleName, Title, Suffix, Initials, Greeting ) values ( @PersonID, @TypeID, @FamilyName, @GivenName, @MiddleName, @Title, @Suffix, @Initials, @Greeting )", connection, transaction))
            {
                sqlCmd.Parameters.AddWithValue("@PersonID", personId);
                sqlCmd.Parameters.AddWithValue("@TypeID", nameType);
                sqlCmd.Parameters.AddWithValue("@FamilyName", name.LastName ?? string.Empty);
                sqlCmd.Parameters.AddWithValue("@GivenName", name.FirstName ?? string.Empty);
                sqlCmd.Parameters.AddWithValue("@MiddleName", name.MiddleName ?? string.Empty);
                sqlCmd.Parameters.AddWithValue("@Title", name.Title ?? string.Empty);
                sqlCmd.Parameters.AddWithValue("@Suffix", name.Suffix ?? string.Empty);
                sqlCmd.Parameters.AddWithValue("@Initials", name.Initials ?? string.Empty);
                sqlCmd.Parameters.AddWithValue("@Greeting", name.Greeting ?? string.Empty);
                sqlCmd.ExecuteNonQuery();
            }
        }

        private static void AddAddresses(SqlConnection connection, SqlTransaction transaction, int personId, IEnumerable<KeyValuePair<string, DBAddress>> addresses)
        {
            foreach (var address in addresses)
            {
                var validAddress = address.Value;
                AddAddress(connection, transaction, personId, address.Key, validAddress);
            }
        }

        private static void AddAddress(SqlConnection connection, SqlTransaction transaction, int personId, string location, DBAddress address)
        {
            // The Location column takes the dictionary key, not the Location property of the
            // DBAddress value.
            using (var sqlCmd = new SqlCommand("insert PersonAddresses ( PersonID, Location, Line1, Line2, Line3, City, PostalCode, StateProvinceCounty, Country ) values ( @PersonID, @Location, @Line1, @Line2, @Line3, @City, @PostalCode, @StateProvinceCounty, @Country )", connection, transaction))
            {
                sqlCmd.Parameters.AddWithValue("@PersonID", personId);
                sqlCmd.Parameters.AddWithValue("@Location", location ?? string.Empty);
                sqlCmd.Parameters.AddWithValue("@Line1", address.StreetAddressLine1 ?? string.Empty);
                sqlCmd.Parameters.AddWithValue("@Line2", address.StreetAddressLine2 ?? string.Empty);
                sqlCmd.Parameters.AddWithValue("@Line3", address.StreetAddressLine3 ?? string.Empty);
                sqlCmd.Parameters.AddWithValue("@City", address.City ?? string.Empty);
                sqlCmd.Parameters.AddWithValue("@PostalCode", address.Zip ?? string.Empty);
                sqlCmd.Parameters.AddWithValue("@StateProvinceCounty", address.State ?? string.Empty);
                sqlCmd.Parameters.AddWithValue("@Country", address.Country ?? string.Empty);
                sqlCmd.ExecuteNonQuery();
            }
        }

        private static void AddPhoneNumbers(SqlConnection connection, SqlTransaction transaction, int personId, IEnumerable<KeyValuePair<string, string>> phoneNumbers)
        {
            foreach (var phoneNumber in phoneNumbers)
            {
                AddPhoneNumber(connection, transaction, personId, phoneNumber);
            }
        }

        private static void AddPhoneNumber(SqlConnection connection, SqlTransaction transaction, int personId, KeyValuePair<string, string> entry)
        {
            using (var sqlCmd = new SqlCommand("insert PersonPhoneNumbers ( PersonID, Location, PhoneNumber )values ( @PersonID, @Location, @PhoneNumber )", connection, transaction))
            {
                sqlCmd.Parameters.AddWithValue("@PersonID", personId);
                // The key is written as given; only the phone number is turned into an empty
                // string when null.
                sqlCmd.Parameters.AddWithValue("@Location", entry.Key);
                sqlCmd.Parameters.AddWithValue("@PhoneNumber", entry.Value ?? string.Empty);
                sqlCmd.ExecuteNonQuery();
            }
        }

        private static void AddEmailAddresses(SqlConnection connection, SqlTransaction transaction, int personId, IEnumerable<KeyValuePair<string, string>> emailAddresses)
        {
            foreach (var emailAddress in emailAddresses)
            {
                AddEmailAddress(connection, transaction, personId, emailAddress);
            }
        }

        private static void AddEmailAddress(SqlConnection connection, SqlTransaction transaction, int personId, KeyValuePair<string, string> entry)
        {
            using (var sqlCmd = new SqlCommand("insert PersonEmailAddresses ( PersonID, Location, EmailAddress )values( @PersonID, @Location, @EmailAddress )", connection, transaction))
            {
                sqlCmd.Parameters.AddWithValue("@PersonID", personId);
                // As with phone numbers, only the value is turned into an empty string when null.
                sqlCmd.Parameters.AddWithValue("@Location", entry.Key);
                sqlCmd.Parameters.AddWithValue("@EmailAddress", entry.Value ?? string.Empty);
                sqlCmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads every remaining row of the reader's current result set and leaves the reader at
        /// its end, so the caller must call NextResult before reading the next set.
        /// </summary>
        private static IDictionary<DBName.NameType, DBName> GetNames(IDataReader reader)
        {
            var names = new Dictionary<DBName.NameType, DBName>();
            while (reader != null && reader.Read())
            {
                var name = new DBName
                {
                    TypeID = ((DBName.NameType)reader["TypeID"]),
                    FirstName = ConvertFromDBNullValue<string>(reader["GivenName"]).Trim(),
                    Greeting = ConvertFromDBNullValue<string>(reader["Greeting"]).Trim(),
                    Initials = ConvertFromDBNullValue<string>(reader["Initials"]).Trim(),
                    LastName = ConvertFromDBNullValue<string>(reader["FamilyName"]).Trim(),
                    MiddleName = ConvertFromDBNullValue<string>(reader["MiddleName"]).Trim(),
                    Suffix = ConvertFromDBNullValue<string>(reader["Suffix"]).Trim(),
                    Title = ConvertFromDBNullValue<string>(reader["Title"]).Trim(),
                };

                // Dictionary.Add throws ArgumentException if two rows have the same TypeID.
                names.Add(name.TypeID, name);
            }
            return names;
        }

        private static IDictionary<string, DBAddress> GetAddresses(IDataReader reader)
        {
            var addresses = new Dictionary<string, DBAddress>();
            while (reader != null && reader.Read())
            {
                var address = new DBAddress
                {
                    Location = ConvertFromDBNullValue<string>(reader["Location"]).Trim(),
                    City = ConvertFromDBNullValue<string>(reader["City"]).Trim(),
                    Country = ConvertFromDBNullValue<string>(reader["Country"]).Trim(),
                    State = ConvertFromDBNullValue<string>(reader["StateProvinceCounty"]).Trim(),
                    StreetAddressLine1 = ConvertFromDBNullValue<string>(reader["Line1"]),
                    StreetAddressLine2 = ConvertFromDBNullValue<string>(reader["Line2"]),
                    StreetAddressLine3 = ConvertFromDBNullValue<string>(reader["Line3"]),
                    Zip = ConvertFromDBNullValue<string>(reader["PostalCode"]).Trim()
                };
                
                // Keys use the trimmed Location, so two rows that differ only in surrounding
                // spaces collide and Add throws ArgumentException.
                addresses.Add(address.Location, address);
            }
            return addresses;
        }

        private static IDictionary<string, string> GetEmailAddresses(IDataReader reader)
        {
            var eMailAddresses = new Dictionary<string, string>();
            while (reader != null && reader.Read())
            {
                // Keyed by trimmed Location; a repeated Location throws ArgumentException.
                eMailAddresses.Add(ConvertFromDBNullValue<string>(reader["Location"]).Trim(),
                             ConvertFromDBNullValue<string>(reader["EmailAddress"]).Trim());
            }
            return eMailAddresses;
        }

        private static IDictionary<string, string> GetPhoneNumbers(IDataReader reader)
        {
            var phoneNumbers = new Dictionary<string, string>();
            while (reader != null && reader.Read())
            {
                // Keyed by trimmed Location; a repeated Location throws ArgumentException.
                phoneNumbers.Add(ConvertFromDBNullValue<string>(reader["Location"]).Trim(),
                                 ConvertFromDBNullValue<string>(reader["PhoneNumber"]).Trim());
            }
            return phoneNumbers;
        }

        private static void UpdateNames(SqlConnection connection, SqlTransaction transaction, int personId, IEnumerable<KeyValuePair<DBName.NameType, DBName>> names)
        {
            // Deleting first means entries removed from the collection disappear from the table;
            // an empty collection leaves the person with no name rows.
            using (var deleteCommand = new SqlCommand("delete from PersonName where PersonID = @PersonID", connection, transaction))
            {
                deleteCommand.Parameters.AddWithValue("@PersonID", personId);
                deleteCommand.ExecuteNonQuery();
            }

            foreach (var name in names)
            {
                AddName(connection, transaction, personId, name.Key, name.Value);
            }
        }

        private static void UpdateAddresses(SqlConnection connection, SqlTransaction transaction, int personId, IEnumerable<KeyValuePair<string, DBAddress>> addresses)
        {
            // Same delete-then-insert replacement as UpdateNames, for addresses.
            using (var deleteCommand = new SqlCommand("delete from PersonAddresses where PersonID = @PersonID", connection, transaction))
            {
                deleteCommand.Parameters.AddWithValue("@PersonID", personId);
                deleteCommand.ExecuteNonQuery();
            }

            foreach (var address in addresses)
            {
                AddAddress(connection, transaction, personId, address.Key, address.Value);
            }
        }

        private static void UpdatePhoneNumbers(SqlConnection connection, SqlTransaction transaction, int personId, IEnumerable<KeyValuePair<string, string>> phoneNumbers)
        {
            // Same delete-then-insert replacement as UpdateNames, for phone numbers.
            using (var deleteCommand = new SqlCommand("delete from PersonPhoneNumbers where PersonID = @PersonID", connection, transaction))
            {
                deleteCommand.Parameters.AddWithValue("@PersonID", personId);
                deleteCommand.ExecuteNonQuery();
            }

            foreach (var phoneNumber in phoneNumbers)
            {
                AddPhoneNumber(connection, transaction, personId, phoneNumber);
            }
        }

        private static void UpdateEmailAddresses(SqlConnection connection, SqlTransaction transaction, int personId, IEnumerable<KeyValuePair<string, string>> emailAddresses)
        {
            // Same delete-then-insert replacement as UpdateNames, for e-mail addresses.
            using (var deleteCommand = new SqlCommand("delete from PersonEmailAddresses where PersonID = @PersonID", connection, transaction))
            {
                deleteCommand.Parameters.AddWithValue("@PersonID", personId);
                deleteCommand.ExecuteNonQuery();
            }

            foreach (var emailAddress in emailAddresses)
            {
                AddEmailAddress(connection, transaction, personId, emailAddress);
            }
        }

        /// <summary>
        /// Clears the Removed flag on the person row; the row stays in place, unlike
        /// DeletePersonInternal.
        /// </summary>
        private void RestoreInternal(PersonData person)
        {
            using (var conn = _commandRunner.GetOpenedConnection())
            {
                using (var sqlCmd = new SqlCommand("update person set Removed = 0 where PersonID = @PersonID", conn))
                {
                    sqlCmd.Parameters.AddWithValue("@PersonID", person.Id);
                    sqlCmd.ExecuteScalar();
                    // The in-memory flag is set only after the statement completes without
                    // throwing; the number of affected rows is not checked.
                    person.Removed = false;
                }
            }
        }

        /// <summary>
        /// Sets the Removed flag while keeping the row and its children; RestoreInternal reverses
        /// it.
        /// </summary>
        private void RemoveInternal(PersonData person)
        {
            using (var conn = _commandRunner.GetOpenedConnection())
            {
                using (var sqlCmd = new SqlCommand("update person set Removed = 1 where PersonID = @PersonID", conn))
                {
                    sqlCmd.Parameters.AddWithValue("@PersonID", person.Id);
                    sqlCmd.ExecuteScalar();
                    person.Removed = true;
                }
            }
        }

        private void UpdateModifiedDateInternal(PersonData person, DateTime? newModifiedDate)
        {
            using (var conn = _commandRunner.GetOpenedConnection())
            {
                using (var trans = conn.BeginTransaction())
                {
                    try
                    {
                        using (
                            var sqlCmd =
                                new SqlCommand(
                                    newModifiedDate.HasValue
                                        ? "update Person Set ModifiedDate = @ModifiedDate where PersonID = @PersonID; select ModifiedDate from Person where PersonID = @PersonID"
                                        : "update Person Set ModifiedDate = getutcdate() where PersonID = @PersonID; select ModifiedDate from Person where PersonID = @PersonID",
                                    conn, trans))
                        {
                            sqlCmd.Parameters.AddWithValue("PersonID", person.Id);
                            if (newModifiedDate.HasValue)
                            {
                                sqlCmd.Parameters.AddWithValue("ModifiedDate", DbConvertNullableDateTime(newModifiedDate));
                            }
                            // The update yields no result set, so ExecuteScalar returns the first
                            // column of the select that follows it, which is the stored
                            // ModifiedDate.
                            person.ModifiedDate = ConvertFromDBNull2DateTime(sqlCmd.ExecuteScalar());
                        }
                        trans.Commit();
                    }
                    catch
                    {
                        // Any failure rolls the transaction back and rethrows the original
                        // exception, so the caller still sees the error.
                        trans.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the person for good, unlike RemoveInternal's flag, in one batch without a
        /// transaction.
        /// </summary>
        private void DeletePersonInternal(int key)
        {
            using (var conn = _commandRunner.GetOpenedConnection())
            {
                using (
                    var sqlCmd =
                        new SqlCommand(
                            "delete from PersonLock where PersonID = @PersonID; " +
                            "delete from PersonAddresses where PersonID = @PersonID; " +
                            "delete from PersonEmailAddresses where PersonID = @PersonID; " +
                            "delete from PersonName where PersonID = @PersonID; " +
                            "delete from PersonPhoneNumbers where PersonID = @PersonID; " +
                            "DELETE FROM Person WHERE PersonID = @PersonID",
                            conn))
                {
                    sqlCmd.Parameters.AddWithValue("@PersonID", key);
                    sqlCmd.ExecuteScalar();
                }
            }
        }

        private PersonData BuildPersonInternal(IDataRecord dataRecord)
        {
            // The scalar columns come from the caller's record, whose reader is still in use, so
            // the child rows are fetched on a separately opened connection.
            PersonData newPerson = PersonData.Create();
            newPerson.Id = (int)dataRecord["PersonID"];
            newPerson.Ssn = ConvertFromDBNullValue<string>(dataRecord["SSN"]);
            newPerson.Removed = (bool)dataRecord["Removed"];
            newPerson.ModifiedDate = ConvertFromDBNull2DateTime(dataRecord["ModifiedDate"]);

            // The cast throws InvalidCastException unless the factory also implements
            // IAccessFactory.
            newPerson.DbFactory = (IAccessFactory)SqlAccessFactory;

            using (var conn = _commandRunner.GetOpenedConnection())
            {
                using (
                    var sqlCmd =
                        new SqlCommand(
                            "select PersonID, TypeID, FamilyName, GivenName, MiddleName, Title, Suffix, Initials, Greeting from PersonName where PersonID = @PersonID;" +
                            "select PersonID, Location, Line1, Line2, Line3, City, PostalCode, StateProvinceCounty, Country from PersonAddresses where PersonID = @PersonID;" +
                            "select Location, PhoneNumber from PersonPhoneNumbers where PersonID = @PersonID;" +
                            "select Location, EmailAddress from PersonEmailAddresses where PersonID = @PersonID", conn))
                {
                    sqlCmd.Parameters.AddWithValue("@PersonID", newPerson.Id);

                    using (SqlDataReader reader = sqlCmd.ExecuteReader())
                    {
                        newPerson.Names = GetNames(reader);
                        if (reader != null)
                        {
                            // NextResult moves on to the next select's rows; each Get... method
                            // has already read its own set to the end.
                            reader.NextResult();
                            newPerson.Addresses = GetAddresses(reader);
                            reader.NextResult();
                            newPerson.PhoneNumbers = GetPhoneNumbers(reader);
                            reader.NextResult();
                            newPerson.EMailAddresses = GetEmailAddresses(reader);
                        }
                    }
                }
            }
            return newPerson;
        }
    }
}
