/*
 * Supplies a single patient id as an int, nothing more.
 */
namespace RalraTra.Unified_Core.PatientBridge
{
    public interface IDebugPatientProvider {
        int GetPatientId();
    }
}
