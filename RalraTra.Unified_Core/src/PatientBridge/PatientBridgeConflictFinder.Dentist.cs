using RalraTra.DexBusinessObjects;

namespace RalraTra.Unified_Core.PatientBridge
{
    public partial class PatientBridgeConflictFinder
    {
        /// <summary>
        /// Same rules as for the other fields, for the patient's provider or referrer: the same
        /// record on both sides, or none on either, gives Draw.
        /// </summary>
        private static ConflictWinnerEnum IsDentistConflict(DexPerson patientDentist, DexPerson bridgeDentist)
        {
            if (patientDentist == null && bridgeDentist == null) return ConflictWinnerEnum.Draw;
            if (patientDentist == null) return ConflictWinnerEnum.PracticeManagement;
            if (bridgeDentist == null) return ConflictWinnerEnum.Datastore;
            return patientDentist.ID == bridgeDentist.ID ? ConflictWinnerEnum.Draw : ConflictWinnerEnum.Datastore;
        }
    }
}
