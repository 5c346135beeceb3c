using System.Diagnostics.CodeAnalysis;

[assembly: SuppressMessage("Style", "CC0091:Use static method", Justification = "Event handlers must be instance methods.")]
[assembly: SuppressMessage("Minor Code Smell", "S1118:Utility classes should not have public constructors", Justification = "<Pending>", Scope = "type", Target = "~T:RalraTra.Unified_Core.PatientBridge.SimpleFileLoader")]
[assembly: SuppressMessage("Suggestion", "S1168:Empty arrays and collections should be returned instead of null", Justification = "<Pending>", Scope = "member", Target = "~M:RalraTra.Unified_Core.PatientBridge.SimpleFileLoader.ReadAllLines(System.String)~System.Collections.Generic.IEnumerable{System.String}")]
