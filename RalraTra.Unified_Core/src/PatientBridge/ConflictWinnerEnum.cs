/*
 * Conflict outcome: a draw, the datastore, or practice management.
 */
namespace RalraTra.Unified_Core.PatientBridge
{
    public enum ConflictWinnerEnum {
        Draw,
        Datastore,
        PracticeManagement
    }
}
