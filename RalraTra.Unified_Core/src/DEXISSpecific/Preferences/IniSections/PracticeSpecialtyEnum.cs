/*
 * Practice specialties with explicit values, None being zero and so the default.
 */
using RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections {
    public enum PracticeSpecialtyEnum { None = 0, General = 1, Perio = 2, Endo = 3 }
}
