/*
 * Three static string-to-int maps with no initializers, so each is null until assigned.
 */
using System.Collections.Generic;

namespace RalraTra.Unified_Core.Annotations
{
    internal class AnnotationTypeConverter
    {
        internal static Dictionary<string, int> PrimaryTypeMap;

        internal static Dictionary<string, int> SecondaryTypeMap;

        internal static Dictionary<string, int> TertiaryTypeMap;
    }
}
