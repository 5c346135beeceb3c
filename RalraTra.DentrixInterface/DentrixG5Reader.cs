/*
 * Looks patients up in the practice database with parameterized queries that compare names and the
 * global id in upper case, so matching ignores case. A full-name lookup queries by first and last
 * name and keeps the first row whose middle initial matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// Reads patients from the G5 practice database.
    /// </summary>
    internal class DentrixG5Reader : IDentrixReader
    {
        private const string SelectPatient =
            "SELECT PatientId, PatientGuid, FirstName, MiddleInitial, LastName, BirthDate, Ssn, DentistId FROM Patient ";

        public IDentrixPatientData GetPatient(string globalId)
        {
            return new G5Record(SelectPatient + "WHERE UPPER(PatientGuid) = UPPER(?)")
                .GetFirstItem(OdbcNameAndValue.VarChar("PatientGuid", globalId));
        }

        public IDentrixPatientData GetPatient(IPersonNameData name)
        {
            return GetPatient(name.FirstName, name.LastName)
                .FirstOrDefault(patient => patient.MiddleInitial.ToString().CaseInsensitiveCompare(name.MiddleInitial.ToString()));
        }

        public IEnumerable<IDentrixPatientData> GetPatient(string firstName, string lastName)
        {
            // The two values bind to the ? markers in order: first name, then last name.
            return new G5Record(SelectPatient + "WHERE UPPER(FirstName) = UPPER(?) AND UPPER(LastName) = UPPER(?)")
                .GetList(OdbcNameAndValue.VarChar("FirstName", firstName), OdbcNameAndValue.VarChar("LastName", lastName));
        }
    }
}
