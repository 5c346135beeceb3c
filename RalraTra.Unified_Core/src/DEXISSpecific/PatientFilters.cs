/*
 * Helpers that filter and sort a list of items by name strings obtained through caller-supplied
 * delegates. `Select` maps a `FilterType` to one of four strategies. Two strategies use a
 * name-ordering search that positions around the filter text. The other two use case-insensitive
 * last-name prefix matching. The "NotHidden" variants fall back to the whole list sorted by full
 * name when nothing matches. The "Hidden" variants return an empty list for an empty filter.
 * Results are deferred LINQ queries, so the name delegates run again each time a result is
 * enumerated.
 */
namespace RalraTra.Unified_Core.DEXISSpecific
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Linq;

    #endregion

    public static class PatientFilters
    {
        #region Static Methods

        public static FilterMethod<T> Select<T>(FilterType filterTyp)
        {
            switch (filterTyp)
            {
                case FilterType.Sydavia:
                    return NotHiddenDexFilter;
                case FilterType.SydaviaHidden:
                    return HiddenDexFilter;
                case FilterType.DefaultHidden:
                    return HiddenLastNameFilter;
                // Any value other than the three listed ones, including `FilterType.Default` if
                // present, gets the last-name filter with fallback.
                default:
                    return NotHiddenLastNameFilter;
            }
        }

        public static IEnumerable<T> NotHiddenDexFilter<T>(IEnumerable<T> items, string filter, GetFullName<T> getFullName, GetLastName<T> getLName)
        {
            if (items == null || getFullName == null || getLName == null)
            {
                return new List<T>();
            }

            // Keeps the items whose full name sorts at or after the filter under culture-sensitive
            // comparison. A null filter keeps every item.
            var patients = items.Where(item => getFullName(item).CompareTo(filter) >= 0).OrderBy(item => getFullName(item));
            if (string.IsNullOrEmpty(filter))
            {
                return patients;
            }

            var dblFName = false;

            if (patients.Any())
            {
                // When the first item at or after the filter does not start with it (ignoring
                // case), the nearest preceding item is prepended. For example, with Adams, Baker
                // and Cole and filter "Bz", the result is Baker, Cole.
                if (getFullName(patients.First()).IndexOf(filter, System.StringComparison.CurrentCultureIgnoreCase) != 0)
                {
                    dblFName = true;
                }
            }
            else
            {
                // If nothing sorts at or after the filter, every item is returned in full-name
                // order.
                return Clone(items, getFullName);
            }

            if (dblFName)
            {
                var lowOrderBy = items.Where(item => getFullName(item).CompareTo(filter) < 0).OrderBy(item => getFullName(item));
                if (lowOrderBy.Any())
                {
                    return new List<T> { lowOrderBy.Last() }.Concat(patients);
                }
            }

            return patients;
        }

        public static IEnumerable<T> HiddenDexFilter<T>(IEnumerable<T> items, string filter, GetFullName<T> getFullName, GetLastName<T> getLName)
        {
            // An empty filter yields nothing instead of everything. A null filter still reaches
            // the name-ordering search.
            if (filter == string.Empty)
            {
                return new List<T>();
            }

            return NotHiddenDexFilter(items, filter, getFullName, getLName);
        }
        public static IEnumerable<T> HiddenLastNameFilter<T>(IEnumerable<T> items, string filter, GetFullName<T> getFullName, GetLastName<T> getLName)
        {
            if (filter == string.Empty || items == null || filter == null || getFullName == null || getLName == null)
            {
                return new List<T>();
            }

            // Matches names where the filter appears at index 0, so it is a prefix match, ignoring
            // case under the current culture.
            return items.Where(item => getLName(item).IndexOf(filter, System.StringComparison.CurrentCultureIgnoreCase) == 0).OrderBy(item => getFullName(item));
        }

        public static IEnumerable<T> NotHiddenLastNameFilter<T>(IEnumerable<T> items, string filter, GetFullName<T> getFullName, GetLastName<T> getLName)
        {
            if (items == null || getFullName == null || getLName == null)
            {
                return new List<T>();
            }

            var patients = HiddenLastNameFilter(items, filter, getFullName, getLName);
            // Because an empty filter makes the prefix filter return nothing, it also lands here
            // and yields the full sorted list.
            if (!patients.Any())
            {
                return Clone(items, getFullName);
            }

            return patients;
        }

        /// <summary>
        /// Returns a sorted view of the same items rather than copies.
        /// </summary>
        private static IEnumerable<T> Clone<T>(IEnumerable<T> items, GetFullName<T> getFullName)
        {
            return from item in items
                   orderby getFullName(item)
                   select item;
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Declared over `IList` while the filter methods accept `IEnumerable`, so the method
        /// groups returned by `Select` convert to it.
        /// </summary>
        public delegate IEnumerable<T> FilterMethod<T>(IList<T> items, string filter, GetFullName<T> getFullName, GetLastName<T> getLName);

        public delegate string GetFullName<T>(T item);
        public delegate string GetLastName<T>(T item);

        #endregion
    }
}
