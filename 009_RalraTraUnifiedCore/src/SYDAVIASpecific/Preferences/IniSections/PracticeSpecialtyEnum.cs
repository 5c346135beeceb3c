using RalraTra.Unified_Core.SYDAVIASpecific.Preferences.IniSections;
using RalraTra.Unified_Core.SYDAVIASpecific.Preferences;

namespace RalraTra.Unified_Core.SYDAVIASpecific.Preferences.IniSections {
    /// <summary>
    /// Explicit values; None is 0, the default.
    /// </summary>
    public enum PracticeSpecialtyEnum { None = 0, General = 1, Perio = 2, Endo = 3 }
}
