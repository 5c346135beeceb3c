using System;
using System.Linq;

namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// Finds a patient of the practice data: by its global id (uid) first, then by its name.
    /// </summary>
    public class DentrixPatientOps
    {
        private IDentrixReader _dentrixReader;

        internal DentrixPatientOps(IDentrixReader dentrixReader)
        {
            _dentrixReader = dentrixReader;
        }

        /// <summary>
        /// Success: the uid is found and the names match; SuccessPatientNotMatched: the uid is found
        /// under another name (renamed); SuccessUidNotFound: the uid is not found but the name is;
        /// PatientNotInDatabase: neither; Error: the practice data could not be read.
        /// </summary>
        public DentrixPatientResult FindPatient(IPatientSearchData searchData)
        {
            try
            {
                IDentrixPatientData patData = GetPatientByUid(searchData.Uid);
                if (patData == null)
                    return FindPatientByName(searchData);

                return new DentrixPatientResult
                {
                    PatientData = patData,
                    Result = DoNamesMatch(searchData, patData) ? FindResult.Success : FindResult.SuccessPatientNotMatched
                };
            }
            catch (Exception)
            {
                return new DentrixPatientResult { Result = FindResult.Error };
            }
        }

        private IDentrixPatientData GetPatientByUid(string uidString)
        {
            return string.IsNullOrEmpty(uidString) ? null : _dentrixReader.GetPatient(uidString);
        }

        private DentrixPatientResult FindPatientByName(IPatientSearchData searchData)
        {
            IDentrixPatientData patData = _dentrixReader.GetPatient((IPersonNameData)searchData) ?? FindPatientByFirstLastName(searchData);
            return new DentrixPatientResult
            {
                PatientData = patData,
                Result = patData == null ? FindResult.PatientNotInDatabase : FindResult.SuccessUidNotFound
            };
        }

        private static bool DoNamesMatch(IPatientSearchData searchData, IDentrixPatientData patData)
        {
            return searchData.FirstName.CaseInsensitiveCompare(patData.FirstName)
                && searchData.LastName.CaseInsensitiveCompare(patData.LastName)
                && searchData.MiddleInitial.ToString().CaseInsensitiveCompare(patData.MiddleInitial.ToString());
        }

        /// <summary>
        /// First and last name alone count only when they name exactly one patient.
        /// </summary>
        private IDentrixPatientData FindPatientByFirstLastName(IPersonNameData searchData)
        {
            var patients = _dentrixReader.GetPatient(searchData.FirstName, searchData.LastName).Take(2).ToList();
            return patients.Count == 1 ? patients[0] : null;
        }
    }
}
