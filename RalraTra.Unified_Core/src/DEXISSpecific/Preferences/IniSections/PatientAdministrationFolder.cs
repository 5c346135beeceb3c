/*
 * Folder choices numbered from one, so the enum's default zero names no member.
 */
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections {
    public enum PatientAdministrationFolder { Comm = 1, Temp = 2, Recovery = 3, None = 4 };
}
