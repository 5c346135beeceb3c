/*
 * Indexes the patients of one last name by first name, ignoring case. It keeps every patient of a
 * full name in the order added, so duplicates survive.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// The patients of one last name, by first name.
    /// </summary>
    internal class FirstNameList
    {
        private Dictionary<string, PatientList> _nameList = new Dictionary<string, PatientList>(StringComparer.OrdinalIgnoreCase);

        public void Add(IDentrixPatientData patient)
        {
            PatientList patients;
            // The first patient with a given first name creates its list, and "Ann" and "ANN"
            // share one.
            if (!_nameList.TryGetValue(patient.FirstName, out patients))
                _nameList.Add(patient.FirstName, patients = new PatientList());
            patients.Add(patient);
        }

        public IEnumerable<IDentrixPatientData> GetPatients(string firstName)
        {
            PatientList patients;
            // An unknown first name gives an empty sequence, and a known one gives the stored list
            // itself.
            return _nameList.TryGetValue(firstName, out patients) ? patients.Patients : Enumerable.Empty<IDentrixPatientData>();
        }
    }

    /// <summary>
    /// The patients of one first and last name.
    /// </summary>
    internal class PatientList
    {
        private List<IDentrixPatientData> _patients = new List<IDentrixPatientData>();

        public IEnumerable<IDentrixPatientData> Patients
        {
            get { return _patients; }
        }

        public void Add(IDentrixPatientData patient)
        {
            _patients.Add(patient);
        }
    }
}
