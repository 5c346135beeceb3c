/*
 * Three license states: none, full and trial.
 */
namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing
{

    public enum LicenseStatus { None, Full, Trial }
}
