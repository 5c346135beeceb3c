/*
 * Resolves conflict entries for one patient, with the patient bridge commands passed alongside.
 */
using System.Collections.Generic;
using RalraTra.DexBusinessObjects;

namespace RalraTra.Unified_Core.PatientBridge
{
    public interface IPatientConflictResolver {
        void ResolveConflicts(IEnumerable<PatientBridgeConflictEntry> conflicts, DexPatient patient, PatientBridgeCommands patientBridge);
    }
}
