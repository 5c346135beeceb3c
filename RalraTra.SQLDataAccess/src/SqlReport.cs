/*
 * Stores report records in the SQL Server Report table and pairs each row with a report file
 * managed by AssociatedFileManager, located by the image root, the Reports directory, the row's ID
 * and the rpt extension. Each public method wraps a private worker in the command runner's
 * RunWithRetries, and every worker opens its own connection. Workers that return lists are
 * iterators that yield rows while the reader is still open. Adding a report inserts the row,
 * copies the source file and only then commits. Deleting removes the row first and then the file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using RalraTra.DataLayer;

namespace RalraTra.SQLDataAccess
{
    internal class SqlReport : SQLEntity, IReportAccess
    {
        /// <summary>
        /// These two values, together with the image root and the report ID, locate the report file
        /// on build, add and delete, so changing either one makes existing files unreachable.
        /// </summary>
        private const string ReportsDir = "Reports";
        private const string ReportsExt = "rpt";

        private readonly SqlCommandRunner _commandRunner;
        private readonly ISqlAccessFactory _sqlAccessFactory;

        public SqlReport(ISqlAccessFactory sqlAccessFactory)
        {
            _sqlAccessFactory = sqlAccessFactory;
            // The connection string is read from the factory once, here, and the runner keeps it
            // for every later call.
            _commandRunner = new SqlCommandRunner(_sqlAccessFactory.ConnectStr, Logging_Core.LogManager.GetLogger(typeof(SqlReport)));
        }

        public IEnumerable<ReportData> GetAllReports()
        {
            // ToArray inside the delegate runs the whole query and reads every row within the
            // runner's call, instead of deferring that work until the caller enumerates.
            return _commandRunner.RunWithRetries(() => GetAllReportsInternal().ToArray());
        }

        public IEnumerable<ReportData> GetAllReportsForPatient(int patientID)
        {
            return _commandRunner.RunWithRetries(() => GetAllReportsForPatientInternal(patientID).ToArray());
        }

        public ReportData GetReportByID(int reportId)
        {
            return _commandRunner.RunWithRetries(() => GetReportByIDInternal(reportId));
        }

        public ReportData GetReportByGlobalID(Guid globalID)
        {
            return _commandRunner.RunWithRetries(() => GetReportByGlobalIDInternal(globalID));
        }

        public void AddReport(ReportData newReport)
        {
            _commandRunner.RunWithRetries(() => AddReportInternal(newReport));
        }

        public void UpdateModifiedDate(ReportData report, DateTime? newModifiedDate)
        {
            _commandRunner.RunWithRetries(() => UpdateModifiedDateInternal(report, newModifiedDate));
        }

        public void DeleteReport(int id)
        {
            _commandRunner.RunWithRetries(() => DeleteReportInternal(id));
        }

        public IEnumerable<IdAndModDate<Guid>> GetModifiedReports(DateTime? newerThan)
        {
            return _commandRunner.RunWithRetries(() => GetModifiedReportsInternal(newerThan));
        }

        protected IdAndModDate<Guid> BuildIdAndModDate(IDataRecord dataRecord)
        {
            // ReportID and GlobalID are cast directly, so those columns must hold non-null values;
            // only ModifiedDate may be DBNull, which the helper converts.
            return new IdAndModDate<Guid>((int) dataRecord["ReportID"], (Guid) dataRecord["GlobalID"],
                                          ConvertFromDBNull2DateTime(dataRecord["ModifiedDate"]));
        }

        protected ReportData BuildReport(IDataRecord dataRecord)
        {
            var report = ReportData.Create();

            report.ID = (int)dataRecord["ReportID"];
            report.PatientID = (int)dataRecord["PatientID"];
            report.GlobalID = (Guid)dataRecord["GlobalID"];
            report.Extension = ConvertFromDBNullValue<string>(dataRecord["Extension"]);
            report.LastModifiedDate = ConvertFromDBNull2DateTime(dataRecord["ModifiedDate"]);

            // The file manager is built from the row's ID rather than from any column, so the
            // file's existence is not checked when a report is loaded.
            report.Report = new AssociatedFileManager(_sqlAccessFactory.ImageRootDir, ReportsDir, report.ID, ReportsExt);
            report.DbFactory = _sqlAccessFactory;

            return report;
        }

        private IEnumerable<ReportData> GetAllReportsInternal()
        {
            // Nothing executes until the first MoveNext, and the connection, command and reader
            // stay open until enumeration ends or the enumerator is disposed.
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select * from report", connection))
            using (var reportIDsReader = command.ExecuteReader())
                while (reportIDsReader != null && reportIDsReader.Read())
                    yield return BuildReport(reportIDsReader);
        }

        private IEnumerable<ReportData> GetAllReportsForPatientInternal(int patientID)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select * from report where PatientID=@PatientID", connection))
            {
                command.Parameters.AddWithValue("PatientID", patientID);
                using (var reportIDsReader = command.ExecuteReader())
                    while (reportIDsReader != null && reportIDsReader.Read())
                        yield return BuildReport(reportIDsReader);
            }
        }

        private ReportData GetReportByIDInternal(int reportId)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select * from report where ReportID=@ReportID", connection))
            {
                command.Parameters.AddWithValue("ReportID", reportId);
                using (var reader = command.ExecuteReader())
                    if (reader != null && reader.Read())
                        return BuildReport(reader);
            }
            // Reached when no row matches, so callers get null rather than an exception; when
            // several rows match, only the first is built.
            return null;
        }

        private ReportData GetReportByGlobalIDInternal(Guid globalID)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select * from report where GlobalID=@GlobalID", connection))
            {
                command.Parameters.AddWithValue("GlobalID", globalID);
                using (var reader = command.ExecuteReader())
                    if (reader != null && reader.Read())
                        return BuildReport(reader);
            }
            return null;
        }

        private void AddReportInternal(ReportData newReport)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var tranroller = connection.BeginTransaction())
                try
                {
                    Guid globalID;
                    int id;
                    DateTime? modified;
                    // An empty GlobalID selects the insert that omits that column; the database
                    // supplies the value, and the trailing select reads it back.
                    var useGlobal = Guid.Empty != newReport.GlobalID;
                    // Each batch inserts the row and then selects it by scope_identity(),
                    // returning the generated ReportID, GlobalID and ModifiedDate from the same
                    // command and transaction.
                    using (var command = new SqlCommand(useGlobal ?
                             "insert into Report(PatientID,GlobalID,Extension)values(@PatientID,@GlobalID,@Extension);select ReportID,GlobalID,ModifiedDate from Report where ReportID=scope_identity()" :
                             "insert into Report(PatientID,Extension)values(@PatientID,@Extension);select ReportID,GlobalID,ModifiedDate from Report where ReportID=scope_identity()", connection, tranroller))
                    {
                        command.Parameters.AddWithValue("PatientID", newReport.PatientID);
                        // A null Extension is converted for the parameter, so the column is stored
                        // as NULL.
                        command.Parameters.AddWithValue("Extension", DBConvertNullableParam(newReport.Extension));
                        if(useGlobal)
                            command.Parameters.AddWithValue("GlobalID", newReport.GlobalID);
                        // If the select returns no row, the method returns before committing;
                        // disposing the uncommitted transaction rolls the insert back, and
                        // newReport keeps its old values.
                        using (var reader = command.ExecuteReader())
                            if (reader == null || !reader.Read())
                                return;
                            else
                            {
                                id = (int) reader["ReportID"];
                                globalID = (Guid) reader["GlobalID"];
                                modified = ConvertFromDBNull2DateTime(reader["ModifiedDate"]);
                            }
                    }


                    // The row is committed after the file copy, so an error in the copy rolls the
                    // row back and is rethrown.
                    newReport.ID = id;
                    newReport.GlobalID = globalID;
                    newReport.LastModifiedDate = modified;
                    newReport.DbFactory = _sqlAccessFactory;

                    // The target file is keyed by the newly generated ID, and the source is
                    // whatever newReport.Report points to; if the source is missing or null, the
                    // row is committed without a file.
                    var reportFile = new AssociatedFileManager(_sqlAccessFactory.ImageRootDir, ReportsDir, newReport.ID, ReportsExt);
                    if (null != newReport.Report && newReport.Report.Exists)
                        reportFile.CopyFromURI(newReport.Report.URI);

                    tranroller.Commit();
                    // This runs only after a successful commit, so Report is switched from the
                    // caller's source file to the stored copy only when the row exists.
                    newReport.Report = reportFile;
                }
                catch
                {
                    tranroller.Rollback();
                    throw;
                }
        }

        private void UpdateModifiedDateInternal(ReportData report, DateTime? newModifiedDate)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var tranroller = connection.BeginTransaction())
                try
                {
                    // When newModifiedDate is null, the server's getutcdate() is written instead.
                    // Because the batch then selects the stored value, report.LastModifiedDate
                    // always matches what the database holds, for example the server's current UTC
                    // time.
                    using (var command = new SqlCommand(newModifiedDate.HasValue ?
                        "update Report Set ModifiedDate=@ModifiedDate where ReportID= @ReportID;select ModifiedDate from Report where ReportID=@ReportID"
                       : "update Report Set ModifiedDate=getutcdate() where ReportID= @ReportID;select ModifiedDate from Report where ReportID=@ReportID", connection, tranroller))
                    {
                        command.Parameters.AddWithValue("ReportID", report.ID);
                        if (newModifiedDate.HasValue)
                            command.Parameters.AddWithValue("ModifiedDate", DbConvertNullableDateTime(newModifiedDate));
                        // The update produces no result set, so ExecuteScalar returns the
                        // ModifiedDate from the follow-up select.
                        report.LastModifiedDate = ConvertFromDBNull2DateTime(command.ExecuteScalar());
                    }
                    tranroller.Commit();
                }
                catch
                {
                    tranroller.Rollback();
                    throw;
                }
        }

        private void DeleteReportInternal(int id)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("delete from Report where ReportID=@ReportID", connection))
            {
                command.Parameters.AddWithValue("ReportID", id);
                // ExecuteScalar is used only to run the delete. No transaction is involved, so if
                // the file delete below throws, the row is already gone.
                command.ExecuteScalar();
                AssociatedFileManager.Delete(_sqlAccessFactory.ImageRootDir, ReportsDir, id, ReportsExt);
            }
        }

        /// <summary>
        /// A null newerThan returns every row. Otherwise the comparison is strict, so a row whose
        /// ModifiedDate equals newerThan is excluded, and rows with a NULL ModifiedDate never pass
        /// the filter.
        /// </summary>
        private IEnumerable<IdAndModDate<Guid>> GetModifiedReportsInternal(DateTime? newerThan)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(newerThan.HasValue ?
                        "select ReportID,GlobalID,ModifiedDate from Report where ModifiedDate>@ModifiedDate"
                       : "select ReportID,GlobalID,ModifiedDate from Report", connection))
            {
                if(newerThan.HasValue)
                    command.Parameters.AddWithValue("ModifiedDate", DbConvertNullableDateTime(newerThan));
                using (var reader = command.ExecuteReader())
                    while (reader != null && reader.Read())
                        yield return BuildIdAndModDate(reader);
            }
        }
    }
}
