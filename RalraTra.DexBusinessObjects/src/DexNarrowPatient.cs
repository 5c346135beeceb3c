/*
 * Wraps a NarrowPatientBo so the patient list can read names without the full record. Its static
 * helpers forward to NarrowPatientBo with DexLayer.DefaultFactory to fetch pages by start index
 * and count, or to find a patient's index by id, external id or full name. Every helper takes the
 * caller's includeHiddenPatients flag unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using RalraTra.BusinessObjects;

namespace RalraTra.DexBusinessObjects
{
    /// <summary>
    /// Provides the listed data of a patient without loading the whole record; the patient list
    /// pages through these.
    /// </summary>
    public class DexNarrowPatient
    {
        private readonly NarrowPatientBo _patient;

        public DexNarrowPatient(NarrowPatientBo patient)
        {
            _patient = patient;
        }

        public string FirstName
        {
            // A patient without a Name object gives null instead of throwing.
            get { return _patient.Name == null ? null : _patient.Name.FirstName; }
        }

        public string LastName
        {
            get { return _patient.Name == null ? null : _patient.Name.LastName; }
        }

        public static IEnumerable<DexNarrowPatient> GetPatientsInRange(bool includeHiddenPatients, int startIndex, int count)
        {
            // Select is deferred, so each wrapper is created only as the caller enumerates the
            // result.
            return NarrowPatientBo.GetPatientsInRange(DexLayer.DefaultFactory, includeHiddenPatients, startIndex, count).Select(p => new DexNarrowPatient(p));
        }

        public static int? GetPatientIndexById(bool includeHiddenPatients, int patientId)
        {
            return NarrowPatientBo.GetPatientIndexById(DexLayer.DefaultFactory, includeHiddenPatients, patientId);
        }

        public static int? GetPatientIndexByExternalId(bool includeHiddenPatients, string externalId)
        {
            return NarrowPatientBo.GetPatientIndexByExternalId(DexLayer.DefaultFactory, includeHiddenPatients, externalId);
        }

        public static int? GetPatientIndexByFullName(bool includeHiddenPatients, string fullName)
        {
            return NarrowPatientBo.GetPatientIndexByFullName(DexLayer.DefaultFactory, includeHiddenPatients, fullName);
        }
    }
}
