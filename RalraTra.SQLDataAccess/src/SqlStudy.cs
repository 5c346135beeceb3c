/*
 * Maps the Study table to StudyData objects: it reads by patient, referrer, provider, id, UID or
 * change date, and it inserts, updates, deletes and stamps the modified date. Each public method
 * wraps a private worker in RunWithRetries, and each worker opens and closes its own connection,
 * so nothing is shared between calls. Reads go through the lazy iterators Select and
 * GetModifiedStudiesInternal, and BuildStudy turns them into objects row by row. Writes share
 * AddParameters for the seven data columns, and AddStudyInternal writes the generated id and dates
 * back onto the caller's object.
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
    /// Studies (patient visits), the Study table. Each public call runs its worker through the
    /// retry runner; readers are drained inside the retry.
    /// </summary>
    internal class SqlStudy : SQLEntity, IStudyAccess
    {
        /// <summary>
        /// AddStudyInternal derives its parameter list from this string, so every name here needs a
        /// matching parameter in AddParameters. The key StudyRecordID and both dates are handled
        /// outside it.
        /// </summary>
        private const string Columns = "PatientID,ReferrerID,ProviderID,Name,UID,StudyID,DicomTags";
        private const string SelectAll = "select * from Study";

        private readonly ISqlAccessFactory _sqlAccessFactory;
        private readonly SqlCommandRunner _commandRunner;

        public SqlStudy(ISqlAccessFactory sqlAccessFactory)
        {
            _sqlAccessFactory = sqlAccessFactory;
            _commandRunner = new SqlCommandRunner(sqlAccessFactory.ConnectStr, LogManager.GetLogger(typeof(SqlStudy)));
        }

        public IEnumerable<StudyData> GetAllStudies()
        {
            // ToArray enumerates the lazy Select inside the retry, so a failure while reading rows
            // is retried too, and the connection is closed before the array is returned. Select
            // ignores the 0 because the key name is null.
            return _commandRunner.RunWithRetries(() => Select(SelectAll, null, 0).ToArray());
        }

        public IEnumerable<IdAndModDate<string>> GetModifiedStudies(DateTime? newerThan)
        {
            return _commandRunner.RunWithRetries(() => GetModifiedStudiesInternal(newerThan).ToArray());
        }

        public IEnumerable<StudyData> GetAllStudiesForPatient(int patientId)
        {
            return _commandRunner.RunWithRetries(() => Select(SelectAll + " where PatientID=@Key", "@Key", patientId).ToArray());
        }

        public IEnumerable<StudyData> GetStudiesByReferrerId(int referrerId)
        {
            // Referrer and provider lookups use the same Select with an int key. A study whose
            // ReferrerID or ProviderID is null matches neither lookup.
            return _commandRunner.RunWithRetries(() => Select(SelectAll + " where ReferrerID=@Key", "@Key", referrerId).ToArray());
        }

        public IEnumerable<StudyData> GetStudiesByProviderId(int providerId)
        {
            return _commandRunner.RunWithRetries(() => Select(SelectAll + " where ProviderID=@Key", "@Key", providerId).ToArray());
        }

        public StudyData GetStudyByID(int id)
        {
            // FirstOrDefault takes only the first row and disposes the iterator, which closes the
            // connection. With no match the result is null.
            return _commandRunner.RunWithRetries(() => Select(SelectAll + " where StudyRecordID=@Key", "@Key", id).FirstOrDefault());
        }

        public StudyData GetStudyByUID(string uid)
        {
            return _commandRunner.RunWithRetries(() => Select(SelectAll + " where UID=@Key", "@Key", uid).FirstOrDefault());
        }

        public void AddStudy(StudyData newStudy)
        {
            _commandRunner.RunWithRetries(() => AddStudyInternal(newStudy));
        }

        public void UpdateStudy(StudyData study)
        {
            _commandRunner.RunWithRetries(() => UpdateStudyInternal(study));
        }

        public void DeleteStudy(int key)
        {
            _commandRunner.RunWithRetries(() => DeleteStudyInternal(key));
        }

        public void UpdateModifiedDate(StudyData study, DateTime? newModifiedDate = null)
        {
            _commandRunner.RunWithRetries(() => UpdateModifiedDateInternal(study, newModifiedDate));
        }

        /// <summary>
        /// Columns are read by name from select *, so their order is free, but each named column
        /// must exist. StudyRecordID and PatientID are cast straight to int and throw on a database
        /// null, while ReferrerID and ProviderID become nullable ints.
        /// </summary>
        private StudyData BuildStudy(IDataRecord dataRecord)
        {
            var study = StudyData.CreateAll();
            study.ID = (int)dataRecord["StudyRecordID"];
            study.PatientID = (int)dataRecord["PatientID"];
            study.ReferrerID = ConvertFromDBNullToNInt(dataRecord["ReferrerID"]);
            study.ProviderID = ConvertFromDBNullToNInt(dataRecord["ProviderID"]);
            study.Name = ConvertFromDBNullValue<string>(dataRecord["Name"]);
            study.CreatedDate = ConvertFromDBNull2DateTime(dataRecord["CreatedDate"]);
            study.LastModifiedDate = ConvertFromDBNull2DateTime(dataRecord["ModifiedDate"]);
            study.UID = ConvertFromDBNullValue<string>(dataRecord["UID"]);
            study.StudyID = ConvertFromDBNullValue<string>(dataRecord["StudyID"]);
            study.DicomTags = DBSettings.Deserialize(ConvertFromDBNullValue<string>(dataRecord["DicomTags"]));
            study.DBFactory = _sqlAccessFactory;
            return study;
        }

        /// <summary>
        /// This is an iterator: the connection opens only when enumeration starts and closes when
        /// it ends or the enumerator is disposed. A result enumerated after RunWithRetries has
        /// returned would run outside the retry.
        /// </summary>
        private IEnumerable<StudyData> Select(string query, string keyName, object key)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(query, connection))
            {
                if (keyName != null)
                    command.Parameters.AddWithValue(keyName, key ?? DBNull.Value);
                using (var reader = command.ExecuteReader())
                    while (reader != null && reader.Read())
                        yield return BuildStudy(reader);
            }
        }

        /// <summary>
        /// A null newerThan drops the filter and lists every study. The filter is strict, and a
        /// null ModifiedDate never matches it. For example, with newerThan at 09:30:00 a row at
        /// 09:30:00 is left out and one at 09:30:01 is returned.
        /// </summary>
        private IEnumerable<IdAndModDate<string>> GetModifiedStudiesInternal(DateTime? newerThan)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(newerThan.HasValue
                ? "select StudyRecordID,UID,ModifiedDate from Study where ModifiedDate>@ModifiedDate"
                : "select StudyRecordID,UID,ModifiedDate from Study", connection))
            {
                if (newerThan.HasValue)
                    command.Parameters.AddWithValue("@ModifiedDate", DbConvertNullableDateTime(newerThan));
                using (var reader = command.ExecuteReader())
                    while (reader != null && reader.Read())
                        yield return new IdAndModDate<string>((int)reader["StudyRecordID"],
                            ConvertFromDBNullValue<string>(reader["UID"]), ConvertFromDBNull2DateTime(reader["ModifiedDate"]));
            }
        }

        private void AddParameters(SqlCommand command, StudyData study)
        {
            command.Parameters.AddWithValue("@PatientID", study.PatientID);
            // The nullable ids go through DBConvertNullableParam, so a study with no referrer or
            // provider can still be written.
            command.Parameters.AddWithValue("@ReferrerID", DBConvertNullableParam(study.ReferrerID));
            command.Parameters.AddWithValue("@ProviderID", DBConvertNullableParam(study.ProviderID));
            command.Parameters.AddWithValue("@Name", DBConvertNullableParam(study.Name));
            command.Parameters.AddWithValue("@UID", DBConvertNullableParam(study.UID));
            command.Parameters.AddWithValue("@StudyID", DBConvertNullableParam(study.StudyID));
            // The DicomTags object is stored as its serialized string; when it is null, null is
            // passed on.
            command.Parameters.AddWithValue("@DicomTags", DBConvertNullableParam(study.DicomTags == null ? null : study.DicomTags.Serialize()));
        }

        /// <summary>
        /// A study without a created date takes the server's clock; id and dates are read back.
        /// </summary>
        private void AddStudyInternal(StudyData newStudy)
        {
            // Worked example: the result is
            // "@PatientID,@ReferrerID,@ProviderID,@Name,@UID,@StudyID,@DicomTags", the same names
            // AddParameters adds, in column order.
            string values = "@" + Columns.Replace(",", ",@");
            string query = newStudy.CreatedDate.HasValue
                ? "insert into Study (" + Columns + ",CreatedDate) values (" + values + ",@CreatedDate)"
                : "insert into Study (" + Columns + ") values (" + values + ")";
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(query + "; select StudyRecordID,CreatedDate,ModifiedDate from Study where StudyRecordID=scope_identity()", connection))
            {
                AddParameters(command, newStudy);
                if (newStudy.CreatedDate.HasValue)
                    command.Parameters.AddWithValue("@CreatedDate", DbConvertNullableDateTime(newStudy.CreatedDate));
                using (var reader = command.ExecuteReader())
                {
                    // If no row is read, the object keeps its previous ID and dates and no
                    // DBFactory is attached.
                    if (reader == null || !reader.Read())
                        return;
                    newStudy.ID = (int)reader["StudyRecordID"];
                    newStudy.CreatedDate = ConvertFromDBNull2DateTime(reader["CreatedDate"]);
                    newStudy.LastModifiedDate = ConvertFromDBNull2DateTime(reader["ModifiedDate"]);
                }
            }
            newStudy.DBFactory = _sqlAccessFactory;
        }

        private void UpdateStudyInternal(StudyData study)
        {
            // CreatedDate is overwritten from the object, but ModifiedDate is not touched and the
            // object's LastModifiedDate stays as it was; UpdateModifiedDate does that. An unknown
            // StudyRecordID changes no row and raises no error.
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("update Study set PatientID=@PatientID,ReferrerID=@ReferrerID,ProviderID=@ProviderID,Name=@Name,UID=@UID,StudyID=@StudyID,DicomTags=@DicomTags,CreatedDate=@CreatedDate where StudyRecordID=@StudyRecordID", connection))
            {
                AddParameters(command, study);
                command.Parameters.AddWithValue("@CreatedDate", DbConvertNullableDateTime(study.CreatedDate));
                command.Parameters.AddWithValue("@StudyRecordID", study.ID);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The count of affected rows is ignored, so deleting an id that does not exist passes
        /// silently.
        /// </summary>
        private void DeleteStudyInternal(int key)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("delete from Study where StudyRecordID=@StudyRecordID", connection))
            {
                command.Parameters.AddWithValue("@StudyRecordID", key);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A null date, which is also the public method's default, stamps the server's UTC time
        /// through getutcdate(). The select in the same batch reads the stored value back onto the
        /// object. For an unknown id ExecuteScalar gives null, which is turned into DBNull.Value
        /// before conversion.
        /// </summary>
        private void UpdateModifiedDateInternal(StudyData study, DateTime? newModifiedDate)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(newModifiedDate.HasValue
                ? "update Study set ModifiedDate=@ModifiedDate where StudyRecordID=@StudyRecordID; select ModifiedDate from Study where StudyRecordID=@StudyRecordID"
                : "update Study set ModifiedDate=getutcdate() where StudyRecordID=@StudyRecordID; select ModifiedDate from Study where StudyRecordID=@StudyRecordID", connection))
            {
                command.Parameters.AddWithValue("@StudyRecordID", study.ID);
                if (newModifiedDate.HasValue)
                    command.Parameters.AddWithValue("@ModifiedDate", DbConvertNullableDateTime(newModifiedDate));
                study.LastModifiedDate = ConvertFromDBNull2DateTime(command.ExecuteScalar() ?? DBNull.Value);
            }
        }
    }
}
