/*
 * Ordinal comparison that ignores case; two nulls are equal, while null and any text are not.
 */
using System;

namespace RalraTra.DentrixInterface
{
    internal static class StringExtensions
    {
        public static bool CaseInsensitiveCompare(this string string1, string string2)
        {
            return string.Equals(string1, string2, StringComparison.OrdinalIgnoreCase);
        }
    }
}
