/*
 * Runs one fixed ODBC query against the practice database and turns each result row into a
 * DentrixPatientData. Every call opens a new connection built from the data source name, this
 * machine's host name and the account fields. It then binds the caller's parameters in array
 * order, reads all rows into a list, and closes reader, command and connection before returning.
 * GetFirstItem and GetList both go through RunCommand, so both read the full result. The query
 * must return the columns named in BuildPatient; text is trimmed, and database nulls become empty
 * strings or '\0'.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.Linq;
using System.Net;

namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// One query on the G5 practice database, through its ODBC data source, giving patients.
    /// </summary>
    internal class G5Record
    {
        // The commit holds neither the data source nor the account; the name is chosen here once
        // and looked up in the ODBC settings of this machine (odbc.ini). The account is left empty,
        // so the data source's own settings supply one where the database needs it.
        private const string DataSourceName = "Dentrix";
        private static string UserName = string.Empty;
        private static string Password = string.Empty;

        /// <summary>
        /// Set once by the constructor and reused unchanged by every call, so one instance always
        /// runs the same statement.
        /// </summary>
        private string _cmdText;

        public G5Record(string cmdText)
        {
            _cmdText = cmdText;
        }

        public IDentrixPatientData GetFirstItem(params OdbcNameAndValue[] parameters)
        {
            // FirstOrDefault runs over the finished list, so every matching row is still read;
            // null comes back when no row matched.
            return RunCommand(parameters).FirstOrDefault();
        }

        public IEnumerable<IDentrixPatientData> GetList(params OdbcNameAndValue[] parameters)
        {
            // The result is an already filled List, so the query runs now and not later when the
            // caller enumerates it.
            return RunCommand(parameters);
        }

        private List<IDentrixPatientData> RunCommand(params OdbcNameAndValue[] parameters)
        {
            var patients = new List<IDentrixPatientData>();
            // The using blocks close reader, command and connection even when reading a row
            // throws; failures from Open or ExecuteReader reach the caller unchanged.
            using (var connection = new OdbcConnection(BuildConnectionString()))
            {
                connection.Open();
                using (OdbcCommand command = CreateCommand(connection, parameters))
                using (OdbcDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        patients.Add(BuildPatient(reader));
                }
            }
            return patients;
        }

        private static string BuildConnectionString()
        {
            // Each part ends with ';', so the parts join into the form
            // "DSN=Dentrix;Server=<host>;UID=...;PWD=...;".
            return BuildParameter("DSN", DataSourceName) + BuildParameter("Server", GetHostName())
                + BuildParameter("UID", UserName) + BuildParameter("PWD", Password);
        }

        /// <summary>
        /// The database server is the machine this runs on.
        /// </summary>
        private static string GetHostName()
        {
            return Dns.GetHostName();
        }

        private static string BuildParameter(string name, object value)
        {
            // InvariantCulture keeps the text the same whatever the culture of this machine.
            return string.Format(CultureInfo.InvariantCulture, "{0}={1};", name, value);
        }

        private OdbcCommand CreateCommand(OdbcConnection connection, params OdbcNameAndValue[] parameters)
        {
            var command = new OdbcCommand(_cmdText, connection);
            // ODBC binds parameters by position, so the array order must match the order of the
            // placeholders in the query text.
            foreach (OdbcNameAndValue parameter in parameters)
                command.Parameters.Add(parameter.Name, parameter.Type).Value = parameter.Parameter ?? DBNull.Value;
            return command;
        }

        private static IDentrixPatientData BuildPatient(IDataRecord reader)
        {
            // Columns are looked up by name, so the query must select these names; a missing
            // column makes the reader throw IndexOutOfRangeException.
            return new DentrixPatientData
            {
                Id = ConvertToString(reader, "PatientId"),
                Uid = ConvertToString(reader, "PatientGuid"),
                FirstName = ConvertToString(reader, "FirstName"),
                MiddleInitial = ConvertToInitial(reader, "MiddleInitial"),
                LastName = ConvertToString(reader, "LastName"),
                Dob = ConvertToDate(reader, "BirthDate"),
                Ssn = ConvertToSsn(reader, "Ssn"),
                DentistId = ConvertToString(reader, "DentistId")
            };
        }

        private static string ConvertToString(IDataRecord reader, string paramName)
        {
            object value = reader[paramName];
            // Trimming strips padding from fixed-width columns: " Smith   " becomes "Smith".
            return value is DBNull ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
        }

        private static char ConvertToInitial(IDataRecord reader, string paramName)
        {
            string value = ConvertToString(reader, paramName);
            // '\0' stands for no initial; a stored "J." gives 'J'.
            return value.Length == 0 ? '\0' : value[0];
        }

        private static string ConvertToDate(IDataRecord reader, string paramName)
        {
            object value = reader[paramName];
            // Only the date part is kept: a stored 1980-03-07 14:30 becomes "1980-03-07".
            return value is DBNull ? string.Empty : Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A number loses its leading zeros in the database; they are put back.
        /// </summary>
        private static string ConvertToSsn(IDataRecord reader, string paramName)
        {
            object value = reader[paramName];
            if (value is DBNull)
                return string.Empty;
            // A text value is returned as stored, only trimmed and not padded.
            if (value is string)
                return ((string)value).Trim();
            // A numeric value is padded to nine digits: 12345678 becomes "012345678", and longer
            // numbers print in full.
            return Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString("000000000", CultureInfo.InvariantCulture);
        }
    }
}
