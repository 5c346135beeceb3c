/*
 * Reads and writes patients in SQL Server for IPatientAccess. Most public calls hand a private
 * database method to SqlCommandRunner.RunWithRetries. Queries that yield rows are turned into
 * arrays inside that delegate, so each attempt opens, reads and closes its own connection. Full
 * records come from a join of Patient and Person and are built by BuildPatient on top of the base
 * class's BuildPerson, taking a lock from the factory's lock provider. The narrow list is a
 * lighter, ordered query used for paging and for finding a patient's position. Adds and updates
 * write the person row and the patient row in one transaction.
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
    /// <summary>
    /// Patients: a Person row with its names, addresses, phones and e-mails, and a Patient row
    /// with the patient's own fields; the patient picture lies under Patients/. The patient list
    /// is ordered by family name, given name, then id.
    /// </summary>
    internal class SqlPatient : SqlPerson, IPatientAccess
    {
        /// <summary>
        /// The folder under the image root that holds patient pictures, one file per patient id.
        /// </summary>
        private const string PatientsDir = "Patients";
        /// <summary>
        /// Callers append their filters as " and ...". This query has no order by clause.
        /// </summary>
        private const string SelectPatients = "select * from Patient, Person where Patient.PersonID = Person.PersonID";
        /// <summary>
        /// The left join keeps patients with no name row of the requested type; their name fields
        /// then read as null. Removed persons are always left out.
        /// </summary>
        private const string NarrowSelect =
            "select Patient.PersonID, Patient.ExternalID, Patient.Hidden, PersonName.FamilyName, PersonName.GivenName, PersonName.MiddleName, " +
            "PersonName.Title, PersonName.Suffix, PersonName.Initials, PersonName.Greeting " +
            "from Patient inner join Person on Patient.PersonID = Person.PersonID " +
            "left join PersonName on PersonName.PersonID = Patient.PersonID and PersonName.TypeID = @TypeID " +
            "where Person.Removed = 0";
        /// <summary>
        /// PersonID is the last sort key, which gives equal names a fixed order. That keeps indexes
        /// from FindIndex in line with pages from GetNarrowPatientsInRange.
        /// </summary>
        private const string NarrowOrder = " order by PersonName.FamilyName, PersonName.GivenName, Patient.PersonID";

        private readonly SqlCommandRunner _commandRunner;

        public SqlPatient(ISqlAccessFactory sqlAccessFactory) : base(sqlAccessFactory)
        {
            // One runner per instance, built from the factory's connection string.
            _commandRunner = new SqlCommandRunner(sqlAccessFactory.ConnectStr, LogManager.GetLogger(typeof(SqlPatient)));
        }

        #region IPatientAccess
        public IEnumerable<PatientData> GetAllPatients()
        {
            // ToArray has to run inside the lambda. SelectPatientList is an iterator, so without
            // it the query would only run after RunWithRetries had returned, outside the retry
            // handling.
            return _commandRunner.RunWithRetries(() => SelectPatientList(SelectPatients, null, null).ToArray());
        }

        public IEnumerable<PatientData> GetAllNonRemovedPatients()
        {
            // Filters on Removed only, so hidden patients are included.
            return _commandRunner.RunWithRetries(() => SelectPatientList(SelectPatients + " and Person.Removed = 0", null, null).ToArray());
        }

        public IEnumerable<PatientData> GetAllNonHiddenPatients()
        {
            // Filters on Hidden only, so removed patients are still included.
            return _commandRunner.RunWithRetries(() => SelectPatientList(SelectPatients + " and Patient.Hidden = 0", null, null).ToArray());
        }

        public IEnumerable<LockedPersonData> GetAllLockedPatients()
        {
            return _commandRunner.RunWithRetries(() => GetAllLockedPatientsInternal().ToArray());
        }

        public IEnumerable<IdAndModDate<string>> GetModifiedPatients(DateTime? newerThan)
        {
            return _commandRunner.RunWithRetries(() => GetModifiedPatientsInternal(newerThan).ToArray());
        }

        public IEnumerable<PatientData> GetPatientsByReferrerID(int referrerId)
        {
            // The referrer id goes in as the @Key parameter, never as text in the query.
            return _commandRunner.RunWithRetries(() => SelectPatientList(SelectPatients + " and Patient.DefaultReferrerID = @Key", "@Key", referrerId).ToArray());
        }

        public IEnumerable<PatientData> GetPatientsByProviderID(int providerId)
        {
            return _commandRunner.RunWithRetries(() => SelectPatientList(SelectPatients + " and Patient.DefaultProviderID = @Key", "@Key", providerId).ToArray());
        }

        public PatientData GetPatientByID(int id, PersonAccessType accessType)
        {
            // The first matching row is built with a lock of the given access type, and null comes
            // back when no row matches.
            return _commandRunner.RunWithRetries(() => SelectPatient(SelectPatients + " and Person.PersonID = @Key", "@Key", id, accessType));
        }

        public PatientData GetPatientByExternalID(string externalId, PersonAccessType accessType)
        {
            // A null external id is sent as DBNull. An "=" comparison with NULL matches no row in
            // SQL, so the result is then null.
            return _commandRunner.RunWithRetries(() => SelectPatient(SelectPatients + " and Patient.ExternalID = @Key", "@Key", externalId, accessType));
        }

        public void AddPatient(PatientData newPatient)
        {
            // A retry repeats the whole transaction, and a failed attempt has already been rolled
            // back before the next one starts.
            _commandRunner.RunWithRetries(() => AddPatientInternal(newPatient, PersonAccessType.ReadWrite));
        }

        /// <summary>Adds the patient without keeping a lock on it.</summary>
        public void AddPatientReadOnly(PatientData newPatient)
        {
            _commandRunner.RunWithRetries(() => AddPatientInternal(newPatient, PersonAccessType.None));
        }

        public void UpdatePatient(PatientData patient)
        {
            _commandRunner.RunWithRetries(() => UpdatePatientInternal(patient));
        }

        /// <summary>
        /// Refused while the patient is locked; removes the patient's reports with their files, the
        /// patient row, the person and the patient picture.
        /// </summary>
        public void DeletePatient(int key)
        {
            // The lock is checked before anything is removed.
            if (SqlAccessFactory.PersonLockProvder.IsLocked(key))
                throw new Exception("Delete failed!  Lock violation.");
            // Each report is removed through the report access in its own call, outside any
            // transaction shared with the later steps. If a later step fails, the reports stay
            // deleted.
            foreach (var report in SqlAccessFactory.ReportAccess.GetAllReportsForPatient(key))
                SqlAccessFactory.ReportAccess.DeleteReport(report.ID);
            // The Patient row goes before DeletePerson removes the Person row it joins to.
            _commandRunner.RunWithRetries(() => DeletePatientRowInternal(key));
            DeletePerson(key);
            AssociatedImgFileManager.Delete(SqlAccessFactory.ImageRootDir, PatientsDir, key);
        }

        /// <summary>Patients not removed; hidden ones only when asked for.</summary>
        public int GetPatientCount(bool includeHidden)
        {
            return _commandRunner.RunWithRetries(() => GetPatientCountInternal(includeHidden));
        }

        public string GetNextExternalID()
        {
            // The method group converts to the Func<string> overload.
            return _commandRunner.RunWithRetries(GetNextExternalIDInternal);
        }

        public IEnumerable<INarrowPatientData> GetAllNonRemovedNarrowPatients(DBName.NameType nameType)
        {
            // Passes true for includeHidden, so hidden patients are listed too; removed ones are
            // still left out by NarrowSelect.
            return _commandRunner.RunWithRetries(() => SelectNarrowPatients(true, nameType).ToArray());
        }

        public IEnumerable<INarrowPatientData> GetNarrowPatientsInRange(bool includeHidden, int startIndex, int count)
        {
            // Paging happens in memory over the ordered query. For example, startIndex 20 and
            // count 10 read rows 0 to 29 and return rows 20 to 29; once Take stops, the reader is
            // closed.
            return _commandRunner.RunWithRetries(() => SelectNarrowPatients(includeHidden, DBName.NameType.PUBLIC).Skip(startIndex).Take(count).ToArray());
        }

        public int? GetNarrowPatientIndexById(bool includeHidden, int id)
        {
            // The index is a position in the same order that GetNarrowPatientsInRange uses for the
            // same includeHidden, so a caller can pass it as startIndex.
            return FindIndex(includeHidden, p => p.Id == id);
        }

        /// <summary>The first patient whose external id starts with the text, ignoring case.</summary>
        public int? GetNarrowPatientIndexByExternalId(bool includeHidden, string externalId)
        {
            // A null search text becomes an empty prefix, which matches the first patient that has
            // any external id.
            return FindIndex(includeHidden, p => p.ExternalId != null && p.ExternalId.StartsWith(externalId ?? string.Empty, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The first patient whose family name followed by given name, without blanks, starts with
        /// the text, ignoring case.
        /// </summary>
        public int? GetNarrowPatientIndexByFullName(bool includeHidden, string fullName)
        {
            string wanted = fullName ?? string.Empty;
            // Spaces are removed from the names but not from the search text. Family "Van Dyke"
            // and given "Ann" give "VanDykeAnn", which "vandy" matches and "van d" does not.
            return FindIndex(includeHidden, p => ((p.Name.LastName ?? string.Empty) + (p.Name.FirstName ?? string.Empty)).Replace(" ", string.Empty)
                .StartsWith(wanted, StringComparison.OrdinalIgnoreCase));
        }
        #endregion

        #region Building
        /// <summary>
        /// Reads the Patient columns of a SelectPatients row; BuildPerson reads the Person columns
        /// from the same record.
        /// </summary>
        private PatientData BuildPatient(IDataRecord dataRecord, PersonAccessType accessType)
        {
            var patient = PatientData.Create();
            patient.ExternalId = ConvertFromDBNullValue<string>(dataRecord["ExternalID"]);
            // Hidden is cast directly, so the column must hold a non-null bit.
            patient.Hidden = (bool)dataRecord["Hidden"];
            var dateOfBirth = ConvertFromDBNullNullableValue<DateTime>(dataRecord["DateOfBirth"]);
            // A null birth date stays null rather than turning into a default date.
            patient.DateOfBirth = dateOfBirth.HasValue ? new DBDate(dateOfBirth.Value) : (DBDate?)null;
            patient.Sex = ConvertFromDBNullNullableValue<bool>(dataRecord["Sex"]);
            patient.Comments = ConvertFromDBNullValue<string>(dataRecord["Comments"]);
            patient.DefaultReferrerId = ConvertFromDBNullToNInt(dataRecord["DefaultReferrerID"]);
            patient.DefaultProviderId = ConvertFromDBNullToNInt(dataRecord["DefaultProviderID"]);
            patient.InsuredName = new DBName
            {
                Title = ConvertFromDBNullValue<string>(dataRecord["InsuredTitle"]),
                FirstName = ConvertFromDBNullValue<string>(dataRecord["InsuredGivenName"]),
                MiddleName = ConvertFromDBNullValue<string>(dataRecord["InsuredMiddleName"]),
                LastName = ConvertFromDBNullValue<string>(dataRecord["InsuredFamilyName"]),
                Suffix = ConvertFromDBNullValue<string>(dataRecord["InsuredSuffix"])
            };
            patient.InsuredRelationship = (Relationship)ConvertFromDBNullToInt(dataRecord["InsuredRelationship"]);
            patient.InsuredId = ConvertFromDBNullValue<string>(dataRecord["InsuredID"]);
            patient.PayorId = ConvertFromDBNullValue<string>(dataRecord["PayorID"]);
            patient.PayorName = ConvertFromDBNullValue<string>(dataRecord["PayorName"]);
            // Settings are kept as a serialized string and rebuilt here; AddPatientParameters
            // writes them back with Serialize.
            patient.Settings = DBSettings.Deserialize(ConvertFromDBNullValue<string>(dataRecord["Settings"]));
            patient.PersonData = BuildPerson(dataRecord);
            // Built after BuildPerson because the picture file is named by the person id.
            patient.PatientImage = new AssociatedImgFileManager(SqlAccessFactory.ImageRootDir, PatientsDir, patient.PersonData.Id);
            // The list queries pass PersonAccessType.None, and single-patient reads pass the
            // caller's access type.
            patient.PersonData.Lock = SqlAccessFactory.PersonLockProvder.AcquireLock(patient.PersonData.Id, accessType);
            return patient;
        }

        /// <summary>
        /// Fills every parameter used by both the insert and the update, so the two statements must
        /// keep the same parameter names.
        /// </summary>
        private static void AddPatientParameters(SqlCommand command, PatientData patient)
        {
            // An empty DBName stands in for a null insured name, so the field reads below cannot
            // throw.
            var insured = patient.InsuredName ?? new DBName();
            command.Parameters.AddWithValue("@PersonID", patient.PersonData.Id);
            command.Parameters.AddWithValue("@ExternalID", DBConvertNullableParam(patient.ExternalId));
            command.Parameters.AddWithValue("@Hidden", patient.Hidden);
            // Only the date part is stored; the time is midnight.
            command.Parameters.AddWithValue("@DateOfBirth", patient.DateOfBirth.HasValue
                ? (object)new DateTime(patient.DateOfBirth.Value.Year, patient.DateOfBirth.Value.Month, patient.DateOfBirth.Value.Day)
                : DBNull.Value);
            command.Parameters.AddWithValue("@Sex", DBConvertNullableParam(patient.Sex));
            command.Parameters.AddWithValue("@Comments", DBConvertNullableParam(patient.Comments));
            command.Parameters.AddWithValue("@DefaultReferrerID", DBConvertNullableParam(patient.DefaultReferrerId));
            command.Parameters.AddWithValue("@DefaultProviderID", DBConvertNullableParam(patient.DefaultProviderId));
            command.Parameters.AddWithValue("@InsuredTitle", DBConvertNullableParam(insured.Title));
            command.Parameters.AddWithValue("@InsuredGivenName", DBConvertNullableParam(insured.FirstName));
            command.Parameters.AddWithValue("@InsuredMiddleName", DBConvertNullableParam(insured.MiddleName));
            command.Parameters.AddWithValue("@InsuredFamilyName", DBConvertNullableParam(insured.LastName));
            command.Parameters.AddWithValue("@InsuredSuffix", DBConvertNullableParam(insured.Suffix));
            // The relationship is stored as its integer value and cast back to Relationship in
            // BuildPatient.
            command.Parameters.AddWithValue("@InsuredRelationship", (int)patient.InsuredRelationship);
            command.Parameters.AddWithValue("@InsuredID", DBConvertNullableParam(patient.InsuredId));
            command.Parameters.AddWithValue("@PayorID", DBConvertNullableParam(patient.PayorId));
            command.Parameters.AddWithValue("@PayorName", DBConvertNullableParam(patient.PayorName));
            // Null settings are written as DBNull instead of being serialized.
            command.Parameters.AddWithValue("@Settings", DBConvertNullableParam(patient.Settings == null ? null : patient.Settings.Serialize()));
        }

        /// <summary>
        /// Static, so the factory is passed in for the image root.
        /// </summary>
        private static INarrowPatientData BuildNarrowPatient(IDataRecord dataRecord, ISqlAccessFactory factory)
        {
            // PersonID comes from Patient through the inner join, so it is never null.
            int id = (int)dataRecord["PersonID"];
            return new NarrowPatient
            {
                Id = id,
                ExternalId = ConvertFromDBNullValue<string>(dataRecord["ExternalID"]),
                Hidden = (bool)dataRecord["Hidden"],
                Name = new DBName
                {
                    TypeID = DBName.NameType.PUBLIC,
                    LastName = ConvertFromDBNullValue<string>(dataRecord["FamilyName"]),
                    FirstName = ConvertFromDBNullValue<string>(dataRecord["GivenName"]),
                    MiddleName = ConvertFromDBNullValue<string>(dataRecord["MiddleName"]),
                    Title = ConvertFromDBNullValue<string>(dataRecord["Title"]),
                    Suffix = ConvertFromDBNullValue<string>(dataRecord["Suffix"]),
                    Initials = ConvertFromDBNullValue<string>(dataRecord["Initials"]),
                    Greeting = ConvertFromDBNullValue<string>(dataRecord["Greeting"])
                },
                PatientImage = new AssociatedImgFileManager(factory.ImageRootDir, PatientsDir, id)
            };
        }

        /// <summary>
        /// A plain holder for one narrow list row.
        /// </summary>
        private class NarrowPatient : INarrowPatientData
        {
            public int Id { get; set; }
            public string ExternalId { get; set; }
            public bool Hidden { get; set; }
            public DBName Name { get; set; }
            public IAssociatedImage PatientImage { get; set; }
        }
        #endregion

        #region Database calls
        /// <summary>
        /// Nothing runs until the result is enumerated. The connection, command and reader close
        /// when the enumeration ends or the enumerator is disposed.
        /// </summary>
        private IEnumerable<PatientData> SelectPatientList(string query, string keyName, object key)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(query, connection))
            {
                // The parameter is added only when a key name is given, so unfiltered queries run
                // with none.
                if (keyName != null)
                    command.Parameters.AddWithValue(keyName, key ?? DBNull.Value);
                using (var reader = command.ExecuteReader())
                    while (reader != null && reader.Read())
                        yield return BuildPatient(reader, PersonAccessType.None);
            }
        }

        private PatientData SelectPatient(string query, string keyName, object key, PersonAccessType accessType)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(query, connection))
            {
                command.Parameters.AddWithValue(keyName, key ?? DBNull.Value);
                // Only the first row is read; any further matches are ignored.
                using (var reader = command.ExecuteReader())
                    if (reader != null && reader.Read())
                        return BuildPatient(reader, accessType);
            }
            return null;
        }

        private IEnumerable<LockedPersonData> GetAllLockedPatientsInternal()
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select PersonLock.PersonID, OwnerId, Expires from PersonLock, Patient where PersonLock.PersonID = Patient.PersonID and Expires >= @Now", connection))
            {
                // Locks expiring at or after the current UTC time count as held.
                command.Parameters.AddWithValue("@Now", DateTime.UtcNow);
                using (var reader = command.ExecuteReader())
                    while (reader != null && reader.Read())
                        yield return new LockedPersonData
                        {
                            Id = (int)reader["PersonID"],
                            OwnerId = ConvertFromDBNullValue<string>(reader["OwnerId"]),
                            Expires = DateTime.SpecifyKind((DateTime)reader["Expires"], DateTimeKind.Utc)
                        };
            }
        }

        private IEnumerable<IdAndModDate<string>> GetModifiedPatientsInternal(DateTime? newerThan)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(newerThan.HasValue
                ? "select Person.PersonID,ExternalID,ModifiedDate from Patient,Person where Patient.PersonID=Person.PersonID and ModifiedDate>@ModifiedDate"
                : "select Person.PersonID,ExternalID,ModifiedDate from Patient,Person where Patient.PersonID=Person.PersonID", connection))
            {
                // The comparison is strict, so a patient modified exactly at newerThan is left
                // out. Without a value, every patient is returned, removed ones included.
                if (newerThan.HasValue)
                    command.Parameters.AddWithValue("@ModifiedDate", DbConvertNullableDateTime(newerThan));
                using (var reader = command.ExecuteReader())
                    while (reader != null && reader.Read())
                        yield return new IdAndModDate<string>((int)reader["PersonID"],
                            ConvertFromDBNullValue<string>(reader["ExternalID"]), ConvertFromDBNull2DateTime(reader["ModifiedDate"]));
            }
        }

        /// <summary>
        /// The person and patient rows go in one transaction; after the commit the record holds a
        /// lock of the given kind (none for None) and points at its stored copy of the picture.
        /// </summary>
        private void AddPatientInternal(PatientData newPatient, PersonAccessType accessType)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var transaction = connection.BeginTransaction())
            {
                try
                {
                    // Add runs first because the Patient insert takes @PersonID from
                    // newPatient.PersonData.Id.
                    Add(newPatient.PersonData, connection, transaction);

                    using (var command = new SqlCommand("insert into Patient (PersonID, ExternalID, Hidden, DateOfBirth, Sex, Comments, DefaultReferrerID, DefaultProviderID, " +
                        "InsuredTitle, InsuredGivenName, InsuredMiddleName, InsuredFamilyName, InsuredSuffix, InsuredRelationship, InsuredID, PayorID, PayorName, Settings) values " +
                        "(@PersonID, @ExternalID, @Hidden, @DateOfBirth, @Sex, @Comments, @DefaultReferrerID, @DefaultProviderID, " +
                        "@InsuredTitle, @InsuredGivenName, @InsuredMiddleName, @InsuredFamilyName, @InsuredSuffix, @InsuredRelationship, @InsuredID, @PayorID, @PayorName, @Settings)",
                        connection, transaction))
                    {
                        AddPatientParameters(command, newPatient);
                        command.ExecuteNonQuery();
                    }

                    // The caller's picture is copied into Patients/<id>, and the record then
                    // points at that stored copy. A failed copy also rolls back both rows.
                    var image = new AssociatedImgFileManager(SqlAccessFactory.ImageRootDir, PatientsDir, newPatient.PersonData.Id);
                    if (newPatient.PatientImage != null && newPatient.PatientImage.Exists)
                        image.CopyFromURI(newPatient.PatientImage.GetURI());
                    newPatient.PatientImage = image;

                    transaction.Commit();
                }
                catch
                {
                    transaction.Rollback();
                    throw;
                }
            }

            // After the commit, the lock the record holds is released and replaced with one of the
            // requested kind.
            SqlAccessFactory.PersonLockProvder.ReleaseLock(newPatient.PersonData.Lock);
            newPatient.PersonData.Lock = SqlAccessFactory.PersonLockProvder.AcquireLock(newPatient.PersonData.Id, accessType);
            newPatient.PersonData.DbFactory = SqlAccessFactory;
        }

        private void UpdatePatientInternal(PatientData patient)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var transaction = connection.BeginTransaction())
            {
                try
                {
                    // The person row is updated in the same transaction, with the lock provider
                    // passed to Update.
                    Update(patient.PersonData, connection, transaction, SqlAccessFactory.PersonLockProvder);

                    using (var command = new SqlCommand("update Patient set ExternalID = @ExternalID, Hidden = @Hidden, DateOfBirth = @DateOfBirth, Sex = @Sex, " +
                        "Comments = @Comments, DefaultReferrerID = @DefaultReferrerID, DefaultProviderID = @DefaultProviderID, InsuredTitle = @InsuredTitle, " +
                        "InsuredGivenName = @InsuredGivenName, InsuredMiddleName = @InsuredMiddleName, InsuredFamilyName = @InsuredFamilyName, InsuredSuffix = @InsuredSuffix, " +
                        "InsuredRelationship = @InsuredRelationship, InsuredID = @InsuredID, PayorID = @PayorID, PayorName = @PayorName, Settings = @Settings " +
                        "where PersonID = @PersonID", connection, transaction))
                    {
                        // The same parameter set as the insert; here @PersonID selects the row to
                        // change.
                        AddPatientParameters(command, patient);
                        command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
                catch
                {
                    transaction.Rollback();
                    throw;
                }
            }
        }

        private void DeletePatientRowInternal(int key)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("delete from Patient where PersonID = @PersonID", connection))
            {
                command.Parameters.AddWithValue("@PersonID", key);
                // A single statement on its own connection, with no transaction.
                command.ExecuteNonQuery();
            }
        }

        private int GetPatientCountInternal(bool includeHidden)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(includeHidden
                ? "select count(*) from Patient, Person where Patient.PersonID = Person.PersonID and Person.Removed = 0"
                : "select count(*) from Patient, Person where Patient.PersonID = Person.PersonID and Person.Removed = 0 and Patient.Hidden = 0", connection))
            {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        private string GetNextExternalIDInternal()
        {
            // One past the largest numeric external id, or 1 when there is none.
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select isnull(max(cast(externalid as bigint)), 0) + 1 from patient where len(externalid)<19 and isnumeric(externalid+'.0e0')=1", connection))
            {
                // The scalar is a bigint, so the result is plain digits, such as "1" when no
                // numeric id exists.
                return command.ExecuteScalar().ToString();
            }
        }

        private IEnumerable<INarrowPatientData> SelectNarrowPatients(bool includeHidden, DBName.NameType nameType)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(NarrowSelect + (includeHidden ? string.Empty : " and Patient.Hidden = 0") + NarrowOrder, connection))
            {
                // The name type chooses which PersonName rows the left join picks.
                command.Parameters.AddWithValue("@TypeID", (int)nameType);
                using (var reader = command.ExecuteReader())
                    while (reader != null && reader.Read())
                        yield return BuildNarrowPatient(reader, SqlAccessFactory);
            }
        }

        /// <summary>
        /// The whole scan runs inside one retry. It returns the first zero-based position that
        /// matches, or null when none does.
        /// </summary>
        private int? FindIndex(bool includeHidden, Func<INarrowPatientData, bool> match)
        {
            return _commandRunner.RunWithRetries(() =>
            {
                int index = 0;
                foreach (var patient in SelectNarrowPatients(includeHidden, DBName.NameType.PUBLIC))
                {
                    // Returning here stops the enumeration and closes the reader. With three rows
                    // and a match on the third, the result is 2.
                    if (match(patient))
                        return (int?)index;
                    index++;
                }
                return null;
            });
        }
        #endregion
    }
}
