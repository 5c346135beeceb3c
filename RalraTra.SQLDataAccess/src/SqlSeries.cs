/*
 * Maps the Series table to SeriesData objects: it reads by study, id, UID or change date, and it
 * inserts, updates, deletes and stamps the modified date. Each public method wraps a private
 * worker in RunWithRetries, and each worker opens its own connection, so calls share no connection
 * or transaction. Reads go through the lazy iterators Select and GetModifiedSeriesInternal, and
 * BuildSeries turns them into objects row by row. Writes share AddParameters for the six data
 * columns, and the insert copies the new id and dates back onto the object passed in.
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
    /// Series of a study, the Series table. Each public call runs its worker through the retry
    /// runner; readers are drained inside the retry.
    /// </summary>
    internal class SqlSeries : SQLEntity, ISeriesAccess
    {
        /// <summary>
        /// AddSeriesInternal builds its values list from this string, so each name here must match
        /// a parameter that AddParameters adds. SeriesID, CreatedDate and ModifiedDate are left out
        /// and handled separately.
        /// </summary>
        private const string Columns = "StudyRecordID,Name,AcquisitionDate,UID,SeriesNum,DicomTags";
        private const string SelectAll = "select * from Series";

        private readonly ISqlAccessFactory _sqlAccessFactory;
        private readonly SqlCommandRunner _commandRunner;

        public SqlSeries(ISqlAccessFactory sqlAccessFactory)
        {
            _sqlAccessFactory = sqlAccessFactory;
            _commandRunner = new SqlCommandRunner(sqlAccessFactory.ConnectStr, LogManager.GetLogger(typeof(SqlSeries)));
        }

        public IEnumerable<SeriesData> GetAllSeries()
        {
            // ToArray makes the lazy Select run inside the retry, so the query and the reading
            // both happen under the runner and the connection is closed before the array is
            // returned. The key name is null, so the 0 is never used.
            return _commandRunner.RunWithRetries(() => Select(SelectAll, null, 0).ToArray());
        }

        public IEnumerable<IdAndModDate<string>> GetModifiedSeries(DateTime? newerThan)
        {
            return _commandRunner.RunWithRetries(() => GetModifiedSeriesInternal(newerThan).ToArray());
        }

        public IEnumerable<SeriesData> GetAllSeriesForStudy(int studyRecordId)
        {
            return _commandRunner.RunWithRetries(() => Select(SelectAll + " where StudyRecordID=@Key", "@Key", studyRecordId).ToArray());
        }

        public SeriesData GetSeriesByID(int id)
        {
            // FirstOrDefault stops after the first row and disposes the iterator, which closes the
            // connection. With no match the result is null.
            return _commandRunner.RunWithRetries(() => Select(SelectAll + " where SeriesID=@Key", "@Key", id).FirstOrDefault());
        }

        public SeriesData GetSeriesByUID(string uid)
        {
            return _commandRunner.RunWithRetries(() => Select(SelectAll + " where UID=@Key", "@Key", uid).FirstOrDefault());
        }

        public void AddSeries(SeriesData newSeries)
        {
            _commandRunner.RunWithRetries(() => AddSeriesInternal(newSeries));
        }

        public void UpdateSeries(SeriesData series)
        {
            _commandRunner.RunWithRetries(() => UpdateSeriesInternal(series));
        }

        public void DeleteSeries(int key)
        {
            _commandRunner.RunWithRetries(() => DeleteSeriesInternal(key));
        }

        public void UpdateModifiedDate(SeriesData series, DateTime? newModifiedDate)
        {
            _commandRunner.RunWithRetries(() => UpdateModifiedDateInternal(series, newModifiedDate));
        }

        /// <summary>
        /// Columns are read by name, so their order in select * does not matter, but each named
        /// column must exist. SeriesID and StudyRecordID are cast straight to int and throw on a
        /// database null; the other columns go through the DBNull converters.
        /// </summary>
        private SeriesData BuildSeries(IDataRecord dataRecord)
        {
            var series = SeriesData.CreateAll();
            series.ID = (int)dataRecord["SeriesID"];
            series.StudyRecordID = (int)dataRecord["StudyRecordID"];
            series.Name = ConvertFromDBNullValue<string>(dataRecord["Name"]);
            series.AcquisitionDate = ConvertFromDBNull2DateTime(dataRecord["AcquisitionDate"]);
            series.CreatedDate = ConvertFromDBNull2DateTime(dataRecord["CreatedDate"]);
            series.LastModifiedDate = ConvertFromDBNull2DateTime(dataRecord["ModifiedDate"]);
            series.UID = ConvertFromDBNullValue<string>(dataRecord["UID"]);
            series.SeriesNum = ConvertFromDBNullToInt(dataRecord["SeriesNum"]);
            series.DicomTags = DBSettings.Deserialize(ConvertFromDBNullValue<string>(dataRecord["DicomTags"]));
            series.DBFactory = _sqlAccessFactory;
            return series;
        }

        /// <summary>
        /// This is an iterator, so nothing runs, not even opening the connection, until it is
        /// enumerated, and the connection stays open until enumeration ends or the enumerator is
        /// disposed. Callers therefore finish enumerating inside RunWithRetries.
        /// </summary>
        private IEnumerable<SeriesData> Select(string query, string keyName, object key)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(query, connection))
            {
                if (keyName != null)
                    command.Parameters.AddWithValue(keyName, key ?? DBNull.Value);
                using (var reader = command.ExecuteReader())
                    while (reader != null && reader.Read())
                        yield return BuildSeries(reader);
            }
        }

        /// <summary>
        /// A null newerThan drops the filter and lists every series. The comparison is strict, and
        /// a null ModifiedDate never matches it. For example, with newerThan at 10:00 a row at
        /// 10:00:01 is returned but a row at exactly 10:00 is not.
        /// </summary>
        private IEnumerable<IdAndModDate<string>> GetModifiedSeriesInternal(DateTime? newerThan)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(newerThan.HasValue
                ? "select SeriesID,UID,ModifiedDate from Series where ModifiedDate>@ModifiedDate"
                : "select SeriesID,UID,ModifiedDate from Series", connection))
            {
                if (newerThan.HasValue)
                    command.Parameters.AddWithValue("@ModifiedDate", DbConvertNullableDateTime(newerThan));
                using (var reader = command.ExecuteReader())
                    while (reader != null && reader.Read())
                        yield return new IdAndModDate<string>((int)reader["SeriesID"],
                            ConvertFromDBNullValue<string>(reader["UID"]), ConvertFromDBNull2DateTime(reader["ModifiedDate"]));
            }
        }

        private void AddParameters(SqlCommand command, SeriesData series)
        {
            command.Parameters.AddWithValue("@StudyRecordID", series.StudyRecordID);
            command.Parameters.AddWithValue("@Name", DBConvertNullableParam(series.Name));
            command.Parameters.AddWithValue("@AcquisitionDate", DbConvertNullableDateTime(series.AcquisitionDate));
            command.Parameters.AddWithValue("@UID", DBConvertNullableParam(series.UID));
            command.Parameters.AddWithValue("@SeriesNum", series.SeriesNum);
            // DicomTags is stored as its serialized string; tags that are null reach
            // DBConvertNullableParam as null.
            command.Parameters.AddWithValue("@DicomTags", DBConvertNullableParam(series.DicomTags == null ? null : series.DicomTags.Serialize()));
        }

        /// <summary>
        /// A series without a created date takes the server's clock; id and dates are read back.
        /// </summary>
        private void AddSeriesInternal(SeriesData newSeries)
        {
            // Worked example: the result is
            // "@StudyRecordID,@Name,@AcquisitionDate,@UID,@SeriesNum,@DicomTags", one parameter
            // per column in the same order.
            string values = "@" + Columns.Replace(",", ",@");
            string query = newSeries.CreatedDate.HasValue
                ? "insert into Series (" + Columns + ",CreatedDate) values (" + values + ",@CreatedDate)"
                : "insert into Series (" + Columns + ") values (" + values + ")";
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(query + "; select SeriesID,CreatedDate,ModifiedDate from Series where SeriesID=scope_identity()", connection))
            {
                AddParameters(command, newSeries);
                if (newSeries.CreatedDate.HasValue)
                    command.Parameters.AddWithValue("@CreatedDate", DbConvertNullableDateTime(newSeries.CreatedDate));
                using (var reader = command.ExecuteReader())
                {
                    // If no row is read, the object keeps its old ID and dates and gets no
                    // DBFactory.
                    if (reader == null || !reader.Read())
                        return;
                    newSeries.ID = (int)reader["SeriesID"];
                    newSeries.CreatedDate = ConvertFromDBNull2DateTime(reader["CreatedDate"]);
                    newSeries.LastModifiedDate = ConvertFromDBNull2DateTime(reader["ModifiedDate"]);
                }
            }
            newSeries.DBFactory = _sqlAccessFactory;
        }

        private void UpdateSeriesInternal(SeriesData series)
        {
            // ModifiedDate is not set here and the object's LastModifiedDate is not refreshed;
            // UpdateModifiedDate does that. An unknown SeriesID changes no row and raises no
            // error.
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("update Series set StudyRecordID=@StudyRecordID,Name=@Name,AcquisitionDate=@AcquisitionDate,UID=@UID,SeriesNum=@SeriesNum,DicomTags=@DicomTags,CreatedDate=@CreatedDate where SeriesID=@SeriesID", connection))
            {
                AddParameters(command, series);
                command.Parameters.AddWithValue("@CreatedDate", DbConvertNullableDateTime(series.CreatedDate));
                command.Parameters.AddWithValue("@SeriesID", series.ID);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The count of affected rows is ignored, so deleting an id that does not exist does
        /// nothing and does not fail.
        /// </summary>
        private void DeleteSeriesInternal(int key)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("delete from Series where SeriesID=@SeriesID", connection))
            {
                command.Parameters.AddWithValue("@SeriesID", key);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Without a date, getutcdate() stamps the server's UTC time. The select in the same batch
        /// reads the stored value back, so the object matches the row. When no row has this id,
        /// ExecuteScalar gives null, which becomes DBNull.Value before conversion.
        /// </summary>
        private void UpdateModifiedDateInternal(SeriesData series, DateTime? newModifiedDate)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(newModifiedDate.HasValue
                ? "update Series set ModifiedDate=@ModifiedDate where SeriesID=@SeriesID; select ModifiedDate from Series where SeriesID=@SeriesID"
                : "update Series set ModifiedDate=getutcdate() where SeriesID=@SeriesID; select ModifiedDate from Series where SeriesID=@SeriesID", connection))
            {
                command.Parameters.AddWithValue("@SeriesID", series.ID);
                if (newModifiedDate.HasValue)
                    command.Parameters.AddWithValue("@ModifiedDate", DbConvertNullableDateTime(newModifiedDate));
                series.LastModifiedDate = ConvertFromDBNull2DateTime(command.ExecuteScalar() ?? DBNull.Value);
            }
        }
    }
}
