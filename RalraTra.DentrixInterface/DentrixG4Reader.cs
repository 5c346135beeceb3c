/*
 * Finds patients in a file of fixed-size records by walking it from the last record toward the
 * start. Each record goes to a check that returns a patient or null. Lookups by global id and by
 * full name stop at the first match. The first-and-last-name lookup instead walks the whole file
 * once to build a last-name, then first-name index, which later calls reuse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// Reads patients from the G4 patient file, record by record from its end.
    /// </summary>
    internal class DentrixG4Reader : IDentrixReader
    {
        private string _fileName;
        /// <summary>
        /// Opened on the first lookup and kept open for every later lookup.
        /// </summary>
        private Stream _fileStream;
        /// <summary>
        /// Stays null until a first-and-last-name lookup builds it, and is reset to null if
        /// building fails so that the next call tries again.
        /// </summary>
        private Dictionary<string, FirstNameList> _patientList;

        public DentrixG4Reader(string fileName)
        {
            _fileName = fileName;
        }

        public IDentrixPatientData GetPatient(string globalId)
        {
            return GetPatient(record => CheckPatientGlobalId(record, globalId));
        }

        public IDentrixPatientData GetPatient(IPersonNameData name)
        {
            return GetPatient(record => CheckPatientName(record, name));
        }

        public IEnumerable<IDentrixPatientData> GetPatient(string firstName, string lastName)
        {
            if (_patientList == null)
                ReadAllPatientData();

            FirstNameList firstNames;
            // An unknown last name gives an empty sequence rather than null.
            return _patientList.TryGetValue(lastName, out firstNames) ? firstNames.GetPatients(firstName) : Enumerable.Empty<IDentrixPatientData>();
        }

        /// <summary>
        /// The first patient, from the end of the file, that checkPatient gives back.
        /// </summary>
        private IDentrixPatientData GetPatient(Func<G4Record, IDentrixPatientData> checkPatient)
        {
            // The file is opened on first use and shared, as the practice program keeps it open.
            if (_fileStream == null)
                _fileStream = new FileStream(_fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

            // Offsets start one record before the end and step back by the record size. For a
            // 1000-byte file with 128-byte records they run 872, 744 ... 104, then -24 ends the
            // loop, so the leading 104 bytes are never read.
            for (long offset = G4Record.GetLastRecordOffset(_fileStream); offset >= 0; offset = G4Record.MoveBackOneRecord(offset))
            {
                IDentrixPatientData patient = checkPatient(new G4Record(_fileStream, offset));
                if (patient != null)
                    return patient;
            }
            return null;
        }

        private void ReadAllPatientData()
        {
            _patientList = new Dictionary<string, FirstNameList>(StringComparer.OrdinalIgnoreCase);
            try
            {
                // The callback always returns null, so the walk visits every record and only fills
                // the index.
                GetPatient(record =>
                {
                    InsertPatientData(record);
                    return null;
                });
            }
            catch
            {
                _patientList = null;
                throw;
            }
        }

        private void InsertPatientData(G4Record record)
        {
            // A zero internal id marks a free slot, which is left out of the index.
            if (record.IsNotAValidRecord)
                return;

            IDentrixPatientData patient = record.CreatePatientData();
            FirstNameList firstNames;
            if (!_patientList.TryGetValue(patient.LastName, out firstNames))
                _patientList.Add(patient.LastName, firstNames = new FirstNameList());
            firstNames.Add(patient);
        }

        private static IDentrixPatientData CheckPatientGlobalId(G4Record record, string globalId)
        {
            return !record.IsNotAValidRecord && record.IsGlobalId(globalId) ? record.CreatePatientData() : null;
        }

        private static IDentrixPatientData CheckPatientName(G4Record record, IPersonNameData name)
        {
            if (record.IsNotAValidRecord)
                return null;

            IDentrixPatientData patient = record.CreatePatientData();
            return patient.FirstName.CaseInsensitiveCompare(name.FirstName)
                && patient.LastName.CaseInsensitiveCompare(name.LastName)
                && patient.MiddleInitial.ToString().CaseInsensitiveCompare(name.MiddleInitial.ToString())
                ? patient : null;
        }
    }
}
