/*
 * Returns the lines of the file at a path.
 */
using System.Collections.Generic;

namespace RalraTra.Unified_Core.PatientBridge
{
    public interface IFileLoader {
        IEnumerable<string> ReadAllLines(string path);
    }
}
